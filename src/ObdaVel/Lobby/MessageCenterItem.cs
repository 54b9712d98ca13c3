/*
 * One row of the message-center list. Refresh copies a MessageCenterData into the row's icon,
 * title, time and content. It also chooses which badges and claim controls are visible from the
 * read state and the attachment state, and lays the row out for normal or delete mode.
 * ShowDeleteType and HideDeleteType switch delete mode by enabling or disabling the delete button
 * and playing its appear or disappear animation. The claim button asks MessageCenterHttpService
 * for the award. The delete button plays a removal animation, then requests deletion and
 * dispatches Event_Update_Del_After with the message id. It asks for confirmation first when the
 * message has an attachment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using Gaple;
using Gaple.Table;
using ObdaVel;
using ObdaVel.Http;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace ObdaVel.Lobby
{
    public class MessageCenterItem : EventView, IMessageItem
    {
        public GameObject m_redPoint;  // 小红点
        public GameObject m_newIcon;     // 新消息标志
        public GameObject m_iconImage;  //Icon图片
        public GameObject m_titleText; // 标题
        public GameObject m_contentText;  // 详细内容
        public GameObject m_timeText;    // 时间
        public GameObject m_confirmBtn;    // 确认按钮
        public GameObject m_receivedImage;  //已领取图片
        public GameObject m_deleteBtn;        // 删除按钮

        /// <summary>
        /// Sprites assigned in the inspector. _InitMsgIcons maps them to message icon ids 1 to 7.
        /// </summary>
        public Sprite systemIcon;
        public Sprite friendIcon;
        public Sprite rewardIcon;
        public Sprite giftIcon;
        public Sprite payIcon;
        public Sprite updateIcon;
        public Sprite warningIcon;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_dispather { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IMessageCenterModel m_model { get; set; }

        /// <summary>
        /// The message last passed to Refresh. The button callbacks read its id and attachment
        /// state.
        /// </summary>
        public MessageCenterData m_data { get; set; }

        /// <summary>
        /// Built on the first Refresh that has an icon image. An id outside 1 to 7, or an id mapped
        /// to an unassigned sprite, leaves the image as it was.
        /// </summary>
        private Dictionary<int, Sprite> m_arrMsgIcons = null;

        /// <summary>
        /// Set by ShowDeleteType and HideDeleteType. Refresh lays the row out from its own bIsDel
        /// argument, not from this flag.
        /// </summary>
        bool m_bIsDel = false;

        public void Refresh(MessageCenterData data, bool bIsDel)
        {
            if (null == data)
            {
                return;
            }
            m_data = data;
            // 设置icon
            if (null != m_iconImage)
            {
                Image currentMsgImage = m_iconImage.GetComponent<Image>();
                int nMsgIcon = data.m_nMsgIcon;
                // 初始化类型集合
                if (null == m_arrMsgIcons)
                {
                    _InitMsgIcons();
                }
                if (null != currentMsgImage && null != m_arrMsgIcons && m_arrMsgIcons.ContainsKey(nMsgIcon) && null != m_arrMsgIcons[nMsgIcon])
                {
                    currentMsgImage.sprite = m_arrMsgIcons[nMsgIcon];
                    currentMsgImage.SetNativeSize();
                }
            }

            // 需要领取奖励的话，则标示红点
            if (null != m_redPoint && null != m_newIcon)
            {
                // An unclaimed attachment (status 1) takes priority over the new icon. For
                // example, attachment 1 with msg_status 1 shows only the red point, and attachment
                // 0 with msg_status 1 shows only the new icon.
                bool bRedPoint = (1 == data.m_nMsgAwardStatus);
                bool bNew = (1 == data.m_nMsgStatus);
                m_redPoint.SetActive(bRedPoint);
                m_newIcon.SetActive(!bRedPoint && bNew);
            }

            if (null != m_titleText)
            {
                Text titleText = m_titleText.transform.GetComponent<Text>();
                if (null != titleText)
                {
                    titleText.text = data.m_cMsgTitle;
                }
            }

            if (null != m_timeText)
            {
                Text timeText = m_timeText.transform.GetComponent<Text>();
                if (null != timeText)
                {
                    timeText.text = data.m_cMsgTime;
                }
            }

            if (null != m_contentText)
            {
                Text contentText = m_contentText.transform.GetComponent<Text>();
                if (null != contentText)
                {
                    contentText.text = data.m_cMsgContent;
                }
            }
            
            // 当有奖励且没领取时
            if (null != m_confirmBtn)
            {
                var receiveBtn = m_confirmBtn.GetComponent<Button>();
                // Find runs before the status checks, so the confirm button must have a
                // Text_Highlight child.
                var receiveText = m_confirmBtn.transform.Find("Text_Highlight").GetComponent<Text>();
                // Status 1 shows the enabled Receive button and hides the received image.
                if (data.m_nMsgAwardStatus == 1 && receiveBtn != null && receiveText != null)
                {
                    m_confirmBtn.SetActive(true);
                    m_receivedImage.SetActive(false);
                    receiveBtn.enabled = true;
                    receiveText.text = "Receive";
                }
                // 当奖励已领取时
                if (data.m_nMsgAwardStatus == 0 && receiveBtn != null && receiveText != null)
                {
                    m_newIcon.SetActive(false);
                    m_confirmBtn.SetActive(false);
                    m_receivedImage.SetActive(true);
                }
            }
            
            // Re-enabled on every refresh, which undoes the disabling done during an earlier
            // removal.
            Button btn = m_deleteBtn.GetComponent<Button>();
            if (null != btn)
            {
                btn.enabled = true;
            }
            resetRect(bIsDel);
        }

        /// <summary>
        /// Moves the row to the list's current X offset stored in the model. It then sets the
        /// background's left edge and the delete button's position to one of two fixed values, and
        /// shows the button at full alpha only in delete mode.
        /// </summary>
        void resetRect(bool bIsDel)
        {
            if (m_model != null)
            {
                var selfPosition = base.transform.GetComponent<RectTransform>().anchoredPosition3D;
                base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(m_model.listAnchoredPositionX, selfPosition.y, selfPosition.z);
            }

            // Expects the row's first child to be its background.
            Transform backOriginal = base.transform.GetChild(0);
            RectTransform backRect = backOriginal.GetComponent<RectTransform>();
            {
                Vector2 _anchoredPosition = backRect.offsetMin;
                float _RightNum = bIsDel ? 58 : 0;
                backRect.offsetMin = new Vector2(_RightNum, _anchoredPosition.y);
            }

            {
                RectTransform btnRect = m_deleteBtn.GetComponent<RectTransform>();
                Vector2 _anchoredPosition = btnRect.anchoredPosition;
                float _rightNum = bIsDel ? -461 : -485.3f;
                btnRect.anchoredPosition = new Vector2(_rightNum, _anchoredPosition.y);
            }
            
            float fAlpha = bIsDel ? 1 : 0;
            m_deleteBtn.GetComponent<CanvasGroup>().alpha = fAlpha;
            m_deleteBtn.SetActive(bIsDel);
        }

        void _InitMsgIcons()
        {
            m_arrMsgIcons = new Dictionary<int, Sprite>();
            m_arrMsgIcons[1] = systemIcon;
            m_arrMsgIcons[2] = friendIcon;
            m_arrMsgIcons[3] = rewardIcon;
            m_arrMsgIcons[4] = giftIcon;
            m_arrMsgIcons[5] = payIcon;
            m_arrMsgIcons[6] = updateIcon;
            m_arrMsgIcons[7] = warningIcon;
        }

        /// <summary>
        /// button参数
        /// </summary>
        public void ShowDeleteType()
        {
            m_bIsDel = true;
            if (null != m_deleteBtn)
            {
                Button btn = m_deleteBtn.GetComponent<Button>();
                if (null != btn)
                {
                    btn.enabled = true;
                }
            }
            _PlayDelAnim();
        }

        void _PlayDelAnim()
        {
            Animation anim = gameObject.GetComponent<Animation>();
            // The Animation component is optional; without one the state still changes but nothing
            // moves on screen.
            if (anim == null) { return; }
            anim.Play("MessageList_AppearDeleteBtn");
        }

        /// <summary>
        /// button参数
        /// </summary>
        public void HideDeleteType()
        {
            m_bIsDel = false;
            if (null != m_deleteBtn)
            {
                Button btn = m_deleteBtn.GetComponent<Button>();
                if (null != btn)
                {
                    btn.enabled = false;
                }
            }
            _PlayHideDelAnim();
        }

        public bool IsDeleteType()
        {
            return m_bIsDel;
        }

        void _PlayHideDelAnim()
        {
            Animation anim = gameObject.GetComponent<Animation>();
            if (anim == null) { return; }
            anim.Play("MessageList_DisappearDeleteBtn");
        }

        #region 点击事件回调
        /// <summary>
        /// 确认奖励邮件
        /// </summary>
        /// <param name="go"></param>
        public void OnConfirmBtnCallback(GameObject go)
        {
            // Sends only the message id. The row changes once the proxy has handled the reply and
            // the view refreshes.
            MessageCenterHttpService.Instance.RequestAwardData(m_data.m_cMsgId);
        }

        /// <summary>
        /// 删除邮件
        /// </summary>
        /// <param name="go"></param>
        public void OnDeleteBtnCallback(GameObject go)
        {
            // 先查看是否拥有邮件附件
            bool bHasAward = m_data.m_nMsgAwardStatus >= 1 ? true : false;
            // Any status of 1 or higher counts, so a message whose attachment is already claimed
            // (status 2) also asks for confirmation.
            if (true == bHasAward)
            {
                ObdaVel.UI.CommonPopUp.PopParam tipsParam = new ObdaVel.UI.CommonPopUp.PopParam();
                tipsParam.content = Language.Instance.getStringWithKey("MessageCenter.HasAward");
                tipsParam.bCloseView = true;
                tipsParam.leftBtnText = Language.Instance.getStringWithKey("MessageCenter.CloseDlg");
                tipsParam.rightBtnText = Language.Instance.getStringWithKey("MessageCenter.ConfirmDeleteItem");
                // Runs only when the player confirms. It plays the removal clip, waits for the
                // clip's length, then sends the delete request and notifies listeners.
                tipsParam.RightDelegate = delegate (GameObject rightBtn)
                {
                    // Stays 0 when there is no Animation component, so the sequence has no wait.
                    float removeTime = 0;
                    Animation removeAnim = GetComponent<Animation>();
                    if(null != removeAnim)
                    {
                        removeTime = removeAnim.GetClip("MessageList_RemoveBuddy").length;
                    }
                    removeAnim.Play("MessageList_RemoveBuddy");
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.AppendInterval(removeTime).AppendCallback(delegate ()
                    {
                        MessageCenterHttpService.Instance.RequestDeleteMsg(m_data.m_cMsgId);
                        m_dispather.Dispatch(MessageCenterEvent.Event_Update_Del_After, m_data.m_cMsgId);
                    });
                };
                ObdaVel.UI.CommonPopUp.CommonPopHelper.Instance.ShowCommonPopUp(tipsParam);
            }
            else
            {
                // 做一个延迟
                float removeTime = 0;
                Animation removeAnim = GetComponent<Animation>();
                if (null != removeAnim)
                {
                    removeTime = removeAnim.GetClip("MessageList_RemoveBuddy").length;
                }
                removeAnim.Play("MessageList_RemoveBuddy");

                // Disabled during the wait so a second tap cannot queue another delete. Refresh
                // enables it again.
                Button btn = m_deleteBtn.GetComponent<Button>();
                if (null != btn)
                {
                    btn.enabled = false;
                }

                Sequence mySequence = DOTween.Sequence();
                // On this path the event is dispatched before the request, the reverse of the
                // order used in the confirmed path.
                mySequence.AppendInterval(removeTime).AppendCallback(delegate ()
                {
                    m_dispather.Dispatch(MessageCenterEvent.Event_Update_Del_After, m_data.m_cMsgId);
                    MessageCenterHttpService.Instance.RequestDeleteMsg(m_data.m_cMsgId);
                });
            }
            return;
        }
        #endregion
    }
}
