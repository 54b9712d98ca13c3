/*
 * Copies DOTween path settings from child objects, then replays them so each flying child ends at
 * the receiving player. GetDoPathInfo must run first: it fills parallel lists, one entry per child
 * that had a DOTweenPath, and removes those components. StartFly shifts every stored path to end
 * at recPlayer, places the children whose name matches at sendPlayer, and starts DOPath tweens
 * with the recorded settings.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class FlyObjectAdjust : MonoBehaviour {

	public Transform sendPlayer;
	public Transform recPlayer;

	public Transform recPlayertop;
	public Transform recPlayerleft;
	public Transform recPlayerright;
	public Transform recPlayerbottom;
	private const float standardAspectRatio = 1.775f;
	private const float error = 0.0025f;

	//fly物件DoPath資訊
	private List<DOTweenPath> oldDoTweenPathList = new List<DOTweenPath>();
	/// <summary>
	/// Entry k of this list and of the waypoint, delay, type, mode and child lists all describe the
	/// same child.
	/// </summary>
	public List<float> m_DurationList = new List<float>();
	private List<Sequence> sequenceList = new List<Sequence>();
	private List<Vector3[]> wayPointsList = new List<Vector3[]>();
	private List<float> m_delayList = new List<float>();
	private List<PathType> m_PathTypeList = new List<PathType>();
	private List<PathMode> m_PathModeList = new List<PathMode>();
	private List<Transform> m_PathChildList = new List<Transform>();

	/// <summary>
	/// Records each child's path and then removes its DOTweenPath. StartFly reads these lists by
	/// the child's position among the children that had a DOTweenPath.
	/// </summary>
	public void GetDoPathInfo(){
		for (int i = 0; i < transform.childCount; i++) {
			DOTweenPath oldDoTweenPath = new DOTweenPath ();
			oldDoTweenPath = transform.GetChild (i).GetComponent<DOTweenPath> ();
			if (null == oldDoTweenPath) {
				continue;
			}
			
			oldDoTweenPathList.Add (oldDoTweenPath);
			m_PathChildList.Add (transform.GetChild (i));

			GetDoTweenPathArgument (oldDoTweenPath);

			// The values are already copied, so later tweens are built only from the stored lists.
			Destroy(transform.GetChild (i).GetComponent<DOTweenPath>());
            
		}
	}

	private void GetDoTweenPathArgument(DOTweenPath oldDoTweenPath){
		wayPointsList.Add(oldDoTweenPath.wps.ToArray());
		m_DurationList.Add (oldDoTweenPath.duration);
		m_delayList.Add (oldDoTweenPath.delay);
		m_PathTypeList.Add (oldDoTweenPath.pathType);
		m_PathModeList.Add (oldDoTweenPath.pathMode);
    }

	/// <summary>
	/// Moves every waypoint except the last by the gap between the path's last point and recPlayer,
	/// then sets the last point to recPlayer. For example, if the last point is (2,1) and recPlayer
	/// is at (5,3), the gap is (3,2), so a point at (0,0) moves to (3,2). The path keeps its shape
	/// and ends on the receiver.
	/// </summary>
	private void wayPointsAdjust () {
		if (null == recPlayer) {
			return;
		}

		float diffY = 0.0f;
		float diffX = 0.0f;
		for (int i = 0; i < wayPointsList.Count; i++) {
			diffY = recPlayer.position.y - wayPointsList [i] [wayPointsList [i].Length - 1].y;
			diffX = recPlayer.position.x - wayPointsList [i] [wayPointsList [i].Length - 1].x;
			for (int j = 0; j < wayPointsList [i].Length - 1; j++) {
				wayPointsList [i] [j].x += diffX;
				wayPointsList [i] [j].y += diffY;

				oldDoTweenPathList [i].wps [j] = wayPointsList [i] [j];
			}

			wayPointsList [i] [wayPointsList [i].Length - 1] = recPlayer.position;
		}
	}


	public float StartFly (string Aniname) {

		wayPointsAdjust ();

		float maxDuration = 0.1f;
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).name.Equals (Aniname)) {
				// A child with no recorded path gets -1 here and is skipped.
				int pathIndex = m_PathChildList.IndexOf (transform.GetChild (i));
				if (pathIndex < 0) {
					continue;
				}
				AudioManager.Instance.SoundPlay(AudioType.Table_AddFriend, 1);
				Transform textAni = transform.GetChild (i);
				textAni.gameObject.SetActive (true);
				// Both positions are local, so the start point matches the sender only if both
				// share the same parent space.
				textAni.localPosition = sendPlayer.localPosition;

				textAni.GetComponent<DOTweenAnimation>().DORestart (false);
			
				Tweener tweenText = transform.GetChild(i).DOPath(wayPointsList[pathIndex], m_DurationList[pathIndex], m_PathTypeList[pathIndex], m_PathModeList[pathIndex]).SetDelay(m_delayList[pathIndex]);
				// Each matching child overwrites this value, so the result comes from the last
				// match, or stays 0.1 when nothing matches.
				maxDuration = m_delayList[pathIndex] + tweenText.Duration ();
			}
		}

		return maxDuration;
    }
}
