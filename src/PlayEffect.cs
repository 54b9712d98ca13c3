/*
 * Plays a one-shot card-drop effect from the object it is attached to. Levels two to four spawn a
 * pooled effect object from the DropPokerEffectPool under tfTarget. They then start a coroutine
 * that returns the object to the pool after 2.5 seconds and afterwards removes this component, so
 * each instance serves a single effect. Level one only calls the sound method and starts no timer,
 * so it does not remove the component.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// 作用
/// 　脚本挂载节点。作为一次性的音效播放器
/// </summary>
public class PlayEffect : MonoBehaviour
{
	private GameObject goLuoPaiEffectGXJ;
	private GameObject goLuoPaiEffectGLL;
	private GameObject goLuoPaiEffectEnd_Single;
	private GameObject goLuoPaiEffectEnd_Quartet;
	private GameObject goEF_Single = null;
	private GameObject goEF_Double = null;
	private GameObject goEF_Triple = null;
	private GameObject goEF_Quartet = null;
	private GameObject goEffect = null;

	public Vector3 v3TargetPosition = Vector3.zero;
	/// <summary>
	/// Parent for spawned effects; it must be set before a level two to four method runs.
	/// </summary>
	public Transform tfTarget = null;

	void Start()
	{
		GameObject goTable = GameObject.Find("Room1_PokerTable2");
	}


	public void PlayLevelOne()
	{
		PlayCardDropAudioEffect(0);
	}


	public void PlayLevelTwo()
	{
		goEffect = PoolManager.Pools["DropPokerEffectPool"].Spawn("EF_Luopai_Gxj", tfTarget).gameObject;
		// Pooled instances can arrive with an earlier transform, so position, rotation and scale
		// are reset relative to tfTarget, placing the effect 0.1 units above it.
		goEffect.transform.localPosition = new Vector3(0, 0.1f, 0);
		goEffect.transform.localEulerAngles = Vector3.zero;
		goEffect.transform.localScale = Vector3.one;

		PlayCardDropAudioEffect(1);
		StartCoroutine(Clear(goEffect));
	}


	public void PlayLevelThree()
	{
		goEffect = PoolManager.Pools["DropPokerEffectPool"].Spawn("EF_Luopai_Gll", tfTarget).gameObject;
		goEffect.transform.localPosition = new Vector3(0, 0.1f, 0);
		goEffect.transform.localEulerAngles = Vector3.zero;
		goEffect.transform.localScale = Vector3.one;

		PlayCardDropAudioEffect(2);
		StartCoroutine(Clear(goEffect));
	}


	public void PlayLevelFour()
	{
		goEffect = PoolManager.Pools["DropPokerEffectPool"].Spawn("EF_Luopai_End_Quartet", tfTarget).gameObject;
		goEffect.transform.localPosition = new Vector3(0, 0.1f, 0);
		goEffect.transform.localEulerAngles = Vector3.zero;
		goEffect.transform.localScale = Vector3.one;

		PlayCardDropAudioEffect(3);
		StartCoroutine(Clear(goEffect));
	}


	IEnumerator Clear(GameObject go)
	{
		yield return Yielders.GetWaitForSeconds(2.5f);

		if (null != go)
		{
			// After despawning, the object is moved under the pool's own transform so it no longer
			// follows tfTarget.
			PoolManager.Pools["DropPokerEffectPool"].Despawn(go.transform);
			go.transform.SetParent(PoolManager.Pools["DropPokerEffectPool"].transform);
		}

		// Destroys only this component, not its GameObject.
		Object.Destroy(this);
	}
	
		
	/// <summary>
	/// 播放牌落下来的声音
	/// </summary>
	/// <param name="theLevel">音效提示：0为落一张；1为落一坨；2为落一句话；3为落一炸</param>
	private void PlayCardDropAudioEffect(int theLevel)
	{
		
	}
}
