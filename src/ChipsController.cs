/*
 * Moves chip objects along paths taken from DOTweenPath components on its children. Awake copies
 * each path's waypoints, duration, delay, type and mode into parallel lists, removes the
 * DOTweenPath, and shifts the waypoints so the path ends at recChipsPlayer. LetTheChipsFly later
 * places each child at sendChipsPlayer and runs a DOPath tween over the stored data. When a tween
 * completes, it lights a glow on the chip loaded under that child. recChipsPlayer must already be
 * assigned when Awake runs, because the shift reads its position there.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
public class ChipsController : MonoBehaviour
{
    public Transform sendChipsPlayer;
    public Transform recChipsPlayer;

    private float currentAspectRatio;
    private const float standardAspectRatio = 1.775f;
    private const float error = 0.0025f;

    /// <summary>
    /// Parallel lists: index k in each one refers to the k-th child that had a DOTweenPath.
    /// </summary>
    private List<DOTweenPath> oldDoTweenPathList = new List<DOTweenPath>();
    public List<float> m_DurationList = new List<float>();
    public List<float> m_delayList = new List<float>();

    List<Sequence> sequenceList = new List<Sequence>();

    List<Vector3[]> wayPointsList = new List<Vector3[]>();

    List<PathType> m_PathTypeList = new List<PathType>();

    List<PathMode> m_PathModeList = new List<PathMode>();

    List<Transform> m_PathChildList = new List<Transform>();

    void Awake()
    {
        // Children without a DOTweenPath are skipped, so list indices differ from child indices
        // whenever such children exist.
        for (int i = 0; i < this.transform.childCount; i++)
        {

            DOTweenPath oldDoTweenPath = new DOTweenPath();

            oldDoTweenPath = this.transform.GetChild(i).GetComponent<DOTweenPath>();

            if (null == oldDoTweenPath)
            {
                continue;
            }

            oldDoTweenPathList.Add(oldDoTweenPath);
            m_PathChildList.Add(this.transform.GetChild(i));


            GetDoTweenPathArgument(oldDoTweenPath);


            Destroy(this.transform.GetChild(i).GetComponent<DOTweenPath>());

            // Every stored path is walked again on each call. Paths already adjusted end exactly
            // at recChipsPlayer, so their offset is zero and they stay unchanged.
            wayPointsAdjust();

        }
    }



    private void GetDoTweenPathArgument(DOTweenPath oldDoTweenPath)
    {
        wayPointsList.Add(oldDoTweenPath.wps.ToArray());

        m_DurationList.Add(oldDoTweenPath.duration);
        m_delayList.Add(oldDoTweenPath.delay);
        m_PathTypeList.Add(oldDoTweenPath.pathType);
        m_PathModeList.Add(oldDoTweenPath.pathMode);

    }
    /// <summary>
    /// 计算WayPointList 位置
    /// </summary>
    private void wayPointsAdjust()
    {
        float tempArgument_X = 0;
        float tempArgument_Y = 0;
        for (int j = 0; j < wayPointsList.Count; j++)
        {
            // The offset is the receiver position minus the path's last point, applied to x and y
            // of every other point; z is left alone. Example: last point (2,3) and receiver (5,1)
            // give an offset of (3,-2), so (0,0) becomes (3,-2). The last point is then replaced
            // by the full receiver position.
            tempArgument_Y = recChipsPlayer.position.y - wayPointsList[j][wayPointsList[j].Length - 1].y;

            tempArgument_X = recChipsPlayer.position.x - wayPointsList[j][wayPointsList[j].Length - 1].x;

            for (int i = 0; i < wayPointsList[j].Length - 1; i++)
            {
                wayPointsList[j][i].x += tempArgument_X;
                wayPointsList[j][i].y += tempArgument_Y;

                oldDoTweenPathList[j].wps[i] = wayPointsList[j][i];

            }
            wayPointsList[j][wayPointsList[j].Length - 1] = recChipsPlayer.position;
        }
    }

    /// <summary>
    /// 让对象在path上飞行
    /// </summary>
    public void LetTheChipsFly()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform childTransform = this.transform.GetChild(i);
            // IndexOf maps the child back to its entry in the parallel lists.
            int pathIndex = m_PathChildList.IndexOf(childTransform);
            if (pathIndex < 0)
            {
                continue;
            }
            // The chip is loaded as a child of childTransform; PlayEffect later looks for its glow
            // node.
            var chip = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.ChipsModelName, PrefabName.ChipsModelPath, ResourceType.NotSure, true, childTransform, false);

            this.transform.GetChild(i).gameObject.SetActive(true);

            // The start point is set by copying sendChipsPlayer's localPosition into the child's
            // local space.
            childTransform.localPosition = sendChipsPlayer.localPosition;

            childTransform.GetComponent<DOTweenAnimation>().DORestart(false);
            // The path index is the child's position among children that had a DOTweenPath.
            // Resolution 10 sets the curve smoothness.
            Tweener newTween2 = this.transform.GetChild(i).DOPath(wayPointsList[pathIndex], m_DurationList[pathIndex], m_PathTypeList[pathIndex], m_PathModeList[pathIndex], 10).OnComplete(() => PlayEffect(chip));
            // Each path keeps the delay read from its original DOTweenPath.
            newTween2.SetDelay(m_delayList[pathIndex]);

        }

    }

    /// <summary>
    /// Chip_FakeBase_Anm需要播放的东西
    /// </summary>
    /// <param name="chip"></param>
    public void PlayEffect(GameObject chip)
    {
        // Expects a direct child named Touxiang_Glow under the loaded chip.
        GameObject go = chip.transform.Find("Touxiang_Glow").gameObject;
        go.SetActive(true);

    }
}
