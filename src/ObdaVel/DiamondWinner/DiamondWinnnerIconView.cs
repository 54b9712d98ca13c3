/*
 * Table-side diamond-winner icon that shows the icon, the current count and a floating "+N" when
 * diamonds are added, and opens the main panel when clicked. On start it hides the icon and the
 * add text. It then dispatches one event on its own dispatcher to request the icon URL and one on
 * the context dispatcher to request the count; the mediator answers both by calling back into this
 * view.
 */
using DG.Tweening;
using Gaple;
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;
using ContextKeys = strange.extensions.context.api.ContextKeys;
namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnnerIconView : EventView
    {
        public Image m_imgIcon = null;
        public Text m_textNum = null;
        public Text m_textAddNum = null;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        /// <summary>
        /// Local event name the mediator listens for before loading the icon.
        /// </summary>
        internal const string REFRESH_DIAMOND_ICON = "REFRESH_DIAMOND_ICON";

        #region UNITY_YUNG

        protected override void Start()
        {
            base.Start();
            _showIcon(false);
            this.ShowAddNumText(false);
            // Both requests go out after hiding, so the icon and count only appear once the
            // mediator calls back.
            dispatcher.Dispatch(REFRESH_DIAMOND_ICON);
            m_globalDispatcher.Dispatch(DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM);
        }

        #endregion

        //Click the button to open diamondwinner panel
        public void OnClickDiamondWinnerBtn()
        {
            // Only dispatches the open request; opening the panel is left to whatever handles this
            // event.
            m_globalDispatcher.Dispatch(DiamondWinnerEvent.EVENT_OPEN_DIAMOND_WINNER_VIEW);
        }

        public void UpdateDiamondWinnerIcon(string url)
        {
            if (m_imgIcon != null)
            {
                // Passes "Cache_Winner" in the slot where the main panel passes an empty string;
                // the icon is shown only if loading succeeds.
                ImageHelper.Instance.updateSpriteImage(m_imgIcon, 0, url,
                string.Empty, url,
                "Cache_Winner", (Image img, bool ret) =>
                {
                    if (ret)
                    {
                        ImageHelper.adaptImageSize(m_imgIcon);
                    }
                    _showIcon(ret);
                });
            }
        }

        void _showIcon(bool bShow)
        {
            if (null == m_imgIcon)
            {
                TFDebugLog.Error("DiamondWinnnerIconView:_showIcon,m_imgIcon is null!");
                return;
            }
            this.m_imgIcon.gameObject.SetActive(bShow);
        }

        //update diamond number add Format
        public void UpdateDiamondNum(string num)
        {
            if (num == null)
            {
                return;
            }
            if (null != m_textNum)
            {
                // Null is ignored and empty shows 0; any other text is parsed as an unsigned
                // number and shown abbreviated, so it must be a non-negative integer string.
                if (string.IsNullOrEmpty(num))
                {
                    m_textNum.text = "0";
                }
                else
                {
                    m_textNum.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(num));
                }
            }
        }

        public void ShowAddNumAni(int addNum)
        {
            if (addNum <= 0)
            {
                return;
            }

            if (null == m_textAddNum)
            {
                TFDebugLog.Error("ButtonControlView:ShowAddNumAni,m_textAddNum is null!");
                return;
            }
            m_textAddNum.text = string.Format("+{0}", addNum);
            this.ShowAddNumText(true);
            // The text stays visible for the animation's length, after which a DOTween sequence
            // hides it again.
            float aniTime = CommonTool.PlayAnimation(m_textAddNum.transform, string.Empty);

            Sequence action = DOTween.Sequence();
            action.AppendInterval(aniTime).AppendCallback(() =>
            {
                this.ShowAddNumText(false);
            });
        }

        public void ShowAddNumText(bool bShow)
        {
            if (null == m_textAddNum)
            {
                return;
            }
            m_textAddNum.gameObject.SetActive(bShow);
        }

    }
}
