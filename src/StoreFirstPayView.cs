/*
 * Shows the three first-pay rewards and switches between a claim button and an advert text.
 * FirstPayRefreshData fills the reward slots from award data, taking each icon from a local table
 * or a URL, and sets the button state. A claim first snapshots the sprites now shown into the
 * model through setImage, once only, and then dispatches the claim command on the context
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;

using ObdaVel.Payment;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Http;

using LitJson;

public class StoreFirstPayView : EventView {

	[Inject(ContextKeys.CONTEXT_DISPATCHER)]
	public IEventDispatcher m_globalDispathcer { get; set; }

	[Inject]
	public IFirstPayModel m_model { get; set; }

	public GameObject m_firstPayBtn;
	public GameObject[] m_firstPayReward;
	public GameObject[] m_firstPayRewardNum;
	public GameObject m_advText;

	// 点击领取按钮
	public void OnClikReceiveBtn(){
		setImage ();
		m_globalDispathcer.Dispatch (FirstPayEvent.CMD_CONFIRM_GET_FIRST_PAY_AWARD);
	}
		
	public void FirstPayRefreshData(List<FirstPayAwards> awards, int btn)
	{	
		// Reads exactly three awards; a list with fewer throws, and any extra entries are ignored.
		for (int i = 0; i < 3; i++) {
			FirstPayAwards award = awards[i];
			UpdateSingleFirstPayAward (i, award);
		}
		UpdateFirstPayBtn (btn);
	}

	// 更新单个奖励
	public void UpdateSingleFirstPayAward(int num, FirstPayAwards award){
		//获取读奖励的go
		GameObject go = m_firstPayReward[num];
		if (null == go) {
			Gaple.TFDebugLog.Error ("transform go is null");
			return;
		}
		
		//先尝试读取奖励icon路径
		CommonRewardType type = award.type;
		int num1 = award.num;
		string url = award.url;
		Sprite sp = null;
		// The sprite table is looked up on this view's own object, not on the slot.
		FirstPay.RewardImage reward = base.transform.GetComponent<FirstPay.RewardImage>();
		if (null == reward) {
			Gaple.TFDebugLog.Error("RewardImage is null!");
			return;
		}

		// With a URL the image is loaded through ImageHelper under a per-slot cache key, for slot
		// 1 "FirstPayAward_1", so the slots keep separate cache entries.
		if (null == url || System.String.Empty == url) {
			//若url为空，读取本地配置的奖励icon
			sp = reward.GetImageByType (type);
			go.GetComponent<Image> ().sprite = sp;
		} else {
			sp = reward.default_icon;
			string key = string.Format("FirstPayAward_{0}",num);
			Image img = go.GetComponent<Image> ();
			ObdaVel.ImageHelper.Instance.updateSpriteImage(img,0,url,string.Empty,key,"CacheFirstPayAward");
		}

		//更新奖励数量
		m_firstPayRewardNum[num].GetComponent<Text>().text = award.GetNum();
	}

	// 更新显示的按钮
	public void UpdateFirstPayBtn(int btn){
		// 0 shows the advert text, 1 shows the claim button, and 2 hides both and logs that the
		// reward was already taken; any other value is logged and leaves both as they were.
		switch (btn) {
		case 0:
			m_advText.SetActive (true);
			m_firstPayBtn.SetActive (false);
			break;
		case 1:
			m_advText.SetActive (false);
			m_firstPayBtn.SetActive (true);
			break;
		case 2:
			Gaple.TFDebugLog.Error ("Error first pay has been got !");
			m_advText.SetActive (false);
			m_firstPayBtn.SetActive (false);
			break;
		default:
			Gaple.TFDebugLog.Error ("Error first pay model btn value:", btn);
			break;
		}
	}
	
	//更新首冲图片
	public void setImage(){ 
		// A snapshot already stored is kept, so only the first claim records one.
		if (m_model.GetRewardImage () != null) {
			return;
		}
		List<FirstPayAwards> goods = m_model.GetReward ().goods;

		// Needs exactly three goods; with any other count, or with a missing slot object below,
		// nothing is saved.
		if (goods.Count == 3) {
			List<RewardInfo> rewardInfo = new List<RewardInfo>();
			for (int i = 0; i < 3; i++) {
				//保存打开firstPay窗口时的奖品图片为静态信息
				GameObject texture = m_firstPayReward [i];
				if (texture == null) {
					Gaple.TFDebugLog.Error ("gameObject ", i + 1, " is null !");
					return;
				}
				RewardInfo reward = new RewardInfo ();
				reward.m_type = goods [i].type;
				reward.rewardNum = goods[i].GetNum();
				Image sprite =  texture.GetComponent<Image> ();
				// Takes whatever sprite the slot displays at this moment, so the stored image
				// matches what the player saw.
				reward.spr = sprite.sprite;
				//保存三个奖品的图片
				rewardInfo.Add (reward);
			}
			m_model.SetRewardImage (rewardInfo);
		} else {
			Gaple.TFDebugLog.Error ("Error first pay rewards' number !");
			return;
		}
	}
}
