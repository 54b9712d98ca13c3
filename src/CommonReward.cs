/*
 * Builds a row of reward boxes from a RewardInfo list and reveals them one by one. Each icon comes
 * from the entry's sprite, then the per-type map, then a default. Box objects are pooled in
 * m_arrBoxPools, which maps each box to an in-use flag. A build runs in this order: _clearBoxPools
 * marks every box free, _getBox claims a free box or loads a new one under GiftHorLayoutGroup, and
 * _destroyNotUseBox hides the boxes left unclaimed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CommonReward : MonoBehaviour
{
	public Sprite m_defaultIcon;
	public GameObject GiftHorLayoutGroup;

	Dictionary<CommonRewardType, Sprite> m_arrIcons;
	/// <summary>
	/// Built lazily on first read from the four serialized sprites. Later edits to those fields are
	/// not picked up unless the setter replaces the map.
	/// </summary>
	public Dictionary<CommonRewardType, Sprite> ArrIcons
	{
		get 
		{
			if (m_arrIcons == null)
			{
				m_arrIcons = new Dictionary<CommonRewardType, Sprite>();
				m_arrIcons[CommonRewardType.Chip] = m_goldIcon;
				m_arrIcons[CommonRewardType.Prop] = m_propIcon;
				m_arrIcons[CommonRewardType.Gift] = m_giftIcon;
				m_arrIcons[CommonRewardType.Card] = m_cardIcon;
			}
			return m_arrIcons; 
		}
		set { m_arrIcons = value; }
	}
	public Sprite m_goldIcon;
	public Sprite m_propIcon;
	public Sprite m_giftIcon;
	public Sprite m_cardIcon;

	private List<GameObject> _arrBoxs = new List<GameObject>();
	public GameObject goConfirmBtn;

	//添加GameObject對象池；
	private Dictionary<GameObject, bool> m_arrBoxPools = new Dictionary<GameObject, bool>();

	private void OnEnable()
	{
		_RecoverConfirmBtnColor();
        AudioManager.Instance.SoundPlay(AudioType.Common_OpenAwardPop, 1f); //邀赛界面_领取奖励音效    //开启该界面，播放的音效
	}

	/// <summary>
	/// Stops at the first missing child or component, so any colors after that point keep their
	/// previous values.
	/// </summary>
	private void _RecoverConfirmBtnColor()
	{
		if (null == goConfirmBtn)
		{
			return;
		}
		Transform tfHighLightIcon = goConfirmBtn.transform.Find("Image_Highlight");
		if (null == tfHighLightIcon)
		{
			return;
		}
		Image imgHightlight = tfHighLightIcon.GetComponent<Image>();
		if (null == imgHightlight)
		{
			return;
		}
		imgHightlight.color = Color.white;

		Transform tfHighLightText = goConfirmBtn.transform.Find("Text_Highlight");
		if (null == tfHighLightText)
		{
			return;
		}
		GradientColor colorGradient = tfHighLightText.GetComponent<GradientColor>();
		if (null == colorGradient)
		{
			return;
		}
		colorGradient.firstColor = new Color(252f/255f, 1f, 227f/255f);
		colorGradient.secondColor = new Color(0.4196f, 236f/255f, 110f/255f);
		Outline outlineHighlightText = tfHighLightText.GetComponent<Outline>();
		if (null == outlineHighlightText)
		{
			return;
		}
		outlineHighlightText.effectColor = new Color(17f/255f, 53f/255f, 0f, 140f/255f);
	}

	/// <summary>
	/// Boxes are claimed in input order. The pool is reset first so that boxes from a previous call
	/// can be reused.
	/// </summary>
	public void CreatRewardBox(List<RewardInfo> rewardInfoList)
	{
		_clearBoxPools();

		List<ReAwardBoxInfo> arrAwardBoxInfo = new List<ReAwardBoxInfo>();

		for (int i = 0; i < rewardInfoList.Count; i++)
		{
			RewardInfo reardInfo = rewardInfoList[i];

			// A null entry takes no box.
			if (reardInfo != null)
			{
				GameObject goTemp = _getBox(reardInfo.isFinishSign);
				Sprite spIcon = null;
				CommonRewardType type = reardInfo.m_type;
				Sprite iconSpr = reardInfo.spr;
				string strNum = reardInfo.rewardNum;
				// Icon priority is the entry's own sprite, then the sprite mapped for its type,
				// then m_defaultIcon when the type is unmapped or maps to null.
				if (null == iconSpr)
				{
					if (!ArrIcons.ContainsKey(type) || null == ArrIcons[type])
					{
						spIcon = m_defaultIcon;
					}
					else
					{
						spIcon = ArrIcons[type];
					}
				}
				else
				{
					spIcon = iconSpr;
				}

				ReAwardBoxInfo reAwardBoxInfo = goTemp.GetComponent<ReAwardBoxInfo>();
				// Kept hidden until its staggered reveal below.
				reAwardBoxInfo.ShowBox(false);
				reAwardBoxInfo.ShowAwardContent(spIcon, strNum, reardInfo.url, reardInfo.isFinishSign);

				arrAwardBoxInfo.Add(reAwardBoxInfo);
			}
		}
		// Any pooled box this call did not claim is hidden but kept in the pool, so a shorter list
		// shrinks the row.
		_destroyNotUseBox();
		// Reveals start at 0.25 s and follow 0.5 s apart, so three boxes appear at 0.25, 0.75 and
		// 1.25 s.
		float interval = 0.25f;
		for (int i = 0; i < arrAwardBoxInfo.Count; i++)
		{
			StartCoroutine(_showAwardBox(arrAwardBoxInfo, i, interval));
			interval += 0.5f;
		}
	}
	private IEnumerator _showAwardBox(List<ReAwardBoxInfo> arrAwardBoxInfo, int index, float interval)
	{
		yield return Yielders.GetWaitForSeconds(interval);
		arrAwardBoxInfo[index].ShowBox(true);
	}

	private void _clearBoxPools()
	{
		if (m_arrBoxPools == null || m_arrBoxPools.Count <= 0)
		{
			return;
		}
		List<GameObject> arrKeys = new List<GameObject>(m_arrBoxPools.Keys);
		for (int i = 0; i < arrKeys.Count; ++i)
		{
			m_arrBoxPools[arrKeys[i]] = false;
		}
	}

	private void _destroyNotUseBox()
	{
		if (m_arrBoxPools == null || m_arrBoxPools.Count <= 0)
		{
			return;
		}
		foreach (var item in m_arrBoxPools)
		{
			if (!item.Value)
			{
				GameObject go = (GameObject)item.Key;
				go.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Reuses the first free box in dictionary enumeration order, which Dictionary does not
	/// guarantee. Otherwise it loads a new box under GiftHorLayoutGroup and registers it as in use,
	/// and it returns null when no group is set.
	/// </summary>
	private GameObject _getBox(bool isFinishSignIn = false)
	{
		foreach (var item in m_arrBoxPools)
		{
			if (!item.Value)
			{   
				GameObject go = (GameObject)item.Key;
				m_arrBoxPools[item.Key] = true;
				go.SetActive(true);

				return go;
			}
		}
		
		if (null == GiftHorLayoutGroup)
		{
			return null;
		}
		GameObject goNew = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.CommonReAwardBox, PrefabName.Common, ResourceType.NotSure, false, GiftHorLayoutGroup.transform);
		m_arrBoxPools.Add(goNew, true);
		return goNew;
	}

	/// <summary>
	/// Hides the panel and removes it from the panel stacks through CommonPanelManager.OnDestroy
	/// without destroying the GameObject, so it can be shown again.
	/// </summary>
	public void OnConfirmBtnCallback()
	{
		this.gameObject.SetActive(false);
		CommonPanelManager panelManager = this.GetComponent<CommonPanelManager>();
		if (null != panelManager)
		{
			panelManager.OnDestroy();
		}
	}
}
