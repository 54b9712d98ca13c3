/*
 * Renders one activity stage row. Refresh stores the task data and restores the button colours,
 * then fills the description, up to two reward slots and the progress bar with its "finish /
 * target" label. It then decides whether the claim button, the confirmation button or the finished
 * icon is visible. Reward slots are filled by _UpdateAward using the lazily built icon table. A
 * click sends the stored button code, nActId and step id on the cross-context dispatcher, so
 * Refresh and the nActId setter must run before OnBtnCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using ObdaVel.Main;
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    public class ActivityStageItem : EventView,IActivityStageItem
	{
		public GameObject m_firstAward;		// 第一个领奖对象
		public GameObject m_secondAward; 	// 第二个领奖对象
		public GameObject m_explainText;	// 活动说明文字
		public GameObject m_progress;		// 进度条
		public GameObject m_getAwardBtn;	// 领取奖品按钮
        public GameObject m_confirmBtn;     // 本轮已领取按钮
        public GameObject m_finishedIcon;   // 本场活动已完成图标

        public Sprite m_ChipIcon;
        public Sprite m_PropIcon;
        public Sprite m_GiftIcon;



        /// <summary>
        /// Injected with the cross-context dispatcher, so the event sent by OnBtnCallback reaches
        /// listeners outside this view's own context.
        /// </summary>
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher m_crossDispatcher{ get; set; }

		private ActivityTaskData m_data;			// 数据对象
		private int m_nActId;                       // 活动ID
		public int nActId
		{
			get {
				return m_nActId;
			}
			set {
				m_nActId = value;
			}

		}

        private Dictionary<CommonRewardType, Sprite> m_arrAwardIcons;		// 奖励货币
        /// <summary>
        /// Built on first read from the three inspector sprites, so those sprites must be assigned
        /// before any reward is drawn. A table passed to the setter replaces it and is not rebuilt
        /// from the sprites.
        /// </summary>
        public Dictionary<CommonRewardType, Sprite> ArrAwardIcons
        {
            get
            {
                if(null == m_arrAwardIcons)
                {
                    m_arrAwardIcons = new Dictionary<CommonRewardType, Sprite>();
                    m_arrAwardIcons[CommonRewardType.Chip] = m_ChipIcon;
                    m_arrAwardIcons[CommonRewardType.Prop] = m_PropIcon;
                    m_arrAwardIcons[CommonRewardType.Gift] = m_GiftIcon;
                }
                return m_arrAwardIcons;
            }
            set
            {
                m_arrAwardIcons = value;
            }
        }

        public void Refresh(ActivityTaskData data)
		{
			if (null == data) {
				return;
			}
			// Kept for OnBtnCallback, which reads the button code and step id from it.
			this.m_data = data;

            // 恢复领取按钮颜色
            _RecoverConfirmBtnColor();

            // 刷新说明
            if (null != this.m_explainText)
			{
				Text text = this.m_explainText.GetComponent<Text> ();
				text.text = data.stepdesc;
			}

			// 刷新第一个奖励
			if(null != this.m_firstAward && data.rewardDatas.Count > 0)
			{
				// Only the first reward is drawn here, and only when rewardDatas has at least one
				// entry.
				this._UpdateAward (this.m_firstAward, data.rewardDatas [0]);
			}
			if(null != this.m_secondAward)
			{
				// 取出第二个奖品数据
				bool isActive = data.rewardDatas.Count > 1;
				// 显示第二个，根据数据决定是否显示
				this.m_secondAward.SetActive (isActive);
				// The second slot is hidden unless there are at least two rewards; with a single
				// reward m_secondAward is left inactive.
				if(isActive)
				{
					this._UpdateAward (this.m_secondAward, data.rewardDatas [1]);
				}
			}

			// 刷新进度条
			if(null != this.m_progress)
			{
				Slider slider = this.m_progress.GetComponent<Slider> ();
				if(null != slider)
				{
					// Fraction of the target reached: finish 3 with target 5 gives 0.6, and the
					// label below reads "3 / 5".
					slider.value = (float)data.finish / (float)data.target;
				}

                //刷新文本
                Text text = this.m_progress.transform.GetChild(1).GetChild(1).GetComponent<Text>();
                // The label is found by position, as the second child of the progress object's
                // second child.
                if (null != text)
                {
                    text.text = data.finish + " / " + data.target;
                }
			}

			// 根据按钮类型刷新按钮
			if(null != this.m_getAwardBtn)
            {
                // 已领取
                if (data.btnCode == (int)BtnCode.Received)
                {
                    // Received state: both buttons are hidden and only the finished icon is shown.
                    this.m_getAwardBtn.SetActive(false);
                    m_confirmBtn.SetActive(false);
                    this.m_finishedIcon.SetActive(true);
                }
				// 已完成
				else if(data.finish == data.target)
				{
					// Claimable state, reached only when finish equals target exactly; a finish
					// above target falls through to the else branch.
					this.m_getAwardBtn.SetActive (true);
                    m_confirmBtn.SetActive(false);
                    this.m_finishedIcon.SetActive(false);
                    Text btnText = this.m_getAwardBtn.transform.GetChild(1).GetComponent<Text>();
                    if (null != btnText)
                    {
                        btnText.text = data.btn3desc;
                    }
                }else
				{
					// In progress: the confirmation button replaces the claim button, and the
					// claim button's label is still set to btn3desc.
					this.m_getAwardBtn.SetActive (false);
                    m_confirmBtn.SetActive(true);
                    this.m_finishedIcon.SetActive(false);
                    Text btnText = this.m_getAwardBtn.transform.GetChild(1).GetComponent<Text>();
                    if (null != btnText)
                    {
                        btnText.text = data.btn3desc;
                    }
                }
            }
        }



        private void _RecoverConfirmBtnColor()
        {
            if (null != m_getAwardBtn)
            {
                Gaple.Table.CommonTool.RecoverOrangeBtn(m_getAwardBtn);
            }

            if (null != m_confirmBtn)
            {
                Gaple.Table.CommonTool.RecoverGreenBtn(m_confirmBtn);
            }
        }

        private delegate void UpdateAwardCallback(GameObject Award, ActRewardData actRewardData);

		// 更新奖励
		void _UpdateAward(GameObject Award , ActRewardData actRewardData)
		{
			if(Award == null)
			{
				return;
			}

			// 更新奖励图标
			GameObject iconBodyItem =Award.transform.GetChild(1).gameObject;			// 奖品图标
			if(iconBodyItem != null)
			{
                Image image = iconBodyItem.GetComponent<Image>();
				// A reward type missing from ArrAwardIcons keeps whatever sprite the slot already
				// had.
				if(null != image && ArrAwardIcons.ContainsKey(actRewardData.reward_type))
				{
                    image.sprite = ArrAwardIcons[actRewardData.reward_type];
                }
			}

			// 更新奖励数量
			string num = actRewardData.reward_desc;
			// Chip amounts are parsed from reward_desc with Convert.ToUInt64, which throws on
			// non-numeric text, and then reformatted. Other reward types show reward_desc
			// unchanged.
			if(CommonRewardType.Chip == actRewardData.reward_type)
			{
                ulong actRewardChip = Convert.ToUInt64(actRewardData.reward_desc);
                num = FormatUtility.GetFormatOmitChipsNum(actRewardChip, true, 2);
            }

            Transform tfScrollView = Award.transform.GetChild(0);
            // A slot without a number container keeps its old amount text, although its icon has
            // already been updated by this point.
            if (null == tfScrollView || tfScrollView.childCount <= 0)
            {
                return;
            }

            Transform tfNumText = tfScrollView.GetChild(0);
			if(null != tfNumText)
			{
                Text num_txt = tfNumText.gameObject.GetComponent<Text>();
				if(null != num_txt)
				{
					num_txt.text = num;
				}
			}
		}

		// 按钮点击回调
		public void OnBtnCallback(GameObject go)
		{
			ActivityBtnParams activityBtnParams = new ActivityBtnParams ();
			// Uses m_data from the last Refresh; what happens next depends on the listener for
			// CMD_Award_Btn_Callback.
			activityBtnParams.m_nBtnCode = (BtnCode)this.m_data.btnCode;
			activityBtnParams.m_nActId = m_nActId;
			activityBtnParams.m_nStepId = m_data.step_id;

			this.m_crossDispatcher.Dispatch(ActivityCenterEvent.CMD_Award_Btn_Callback , activityBtnParams);
		}
	}
}
