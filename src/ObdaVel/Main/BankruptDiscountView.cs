/*
 * Displays the bankruptcy discount panel, with a merchant header icon, a collapsible merchant
 * chooser, a row of purchase buttons and a countdown. On Start, OnEnter closes the chooser,
 * defaults to Google Play and dispatches three global events in turn (merchant list, discount
 * info, countdown start), which the mediator answers by calling back into this view. The countdown
 * registers a keyed timer whose ticks show and decrement countDownTime. When it ends, or when a
 * finish event arrives, the panel is closed through the dialog pool, and OnDestroy unregisters the
 * timer.
 */
namespace ObdaVel.Main
{
    using System.Collections.Generic;
    using DG.Tweening;
    using Gaple;
    using Lobby;
    using Payment;
    using Public;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using UnityEngine.UI;

    public class BankruptDiscountView : EventView
    {
        /// <summary>
        /// Matched by imgId to pick the header sprite, and handed to each chooser row so the row
        /// can build its own sprite map.
        /// </summary>
        public List<StoreMerchantIconInfo> m_arrMerchantIconInfo;
        
        public Image imgMerchantIcon;

        /// <summary>
        /// Their count has to equal the buttons per merchant in the data, or UpdatePanelInfo fills
        /// none of them.
        /// </summary>
        public GameObject[] m_goArrButton_PayItem;

        private BankrupDiscountData m_data;

        public Text m_textTip;

        public Text m_textCountDown;

        public GameObject m_goPayMerchantChoose;

        public RectTransform m_rectPayMerchantBg;

        public Transform tfContent;
        
        private StoreMerchantType merchantType;

        public GameObject m_goArrowExtent;

        public GameObject m_goArrowFold;

        internal const string SHOW_BANKRUPT_DISCOUNT_INFO = "SHOW_BANKRUPT_DISCOUNT_INFO";
        /// <summary>
        /// -1 means no countdown; CountDown sets it, each tick decrements it, and UpdateCountDown
        /// subtracts background time from it.
        /// </summary>
        private int countDownTime = -1;
        /// <summary>
        /// The same key is used to register and unregister, so the timer can be removed without
        /// keeping a reference to it.
        /// </summary>
        private string m_bankruptCountDownKey = "BankruptDiscount";

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }
        
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        protected override void Start()
        {
            base.Start();
            // Dispatching the requests from Start means the injected dispatcher is already set
            // when OnEnter runs.
            OnEnter();
        }

        public void OnEnter()
        {
            ShowMerchantChoosePanel(false);

            merchantType = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
            // These three dispatches ask for the merchant rows, the button info for the default
            // merchant, and the countdown start.
            m_globalDispatcher.Dispatch(BankruptDiscountEvent.EVENT_UPDATE_MERCHANT_INFO);
            m_globalDispatcher.Dispatch(BankruptDiscountEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_INFO, merchantType);
            m_globalDispatcher.Dispatch(BankruptDiscountEvent.EVENT_START_BANKRUPT_DISCOUNT_COUNTDOWN);
        }

        public void OnClickMerchantSelectBtn(GameObject go)
        {
            if (null == m_goPayMerchantChoose)
            {
                TFDebugLog.Error("BankruptDiscountView:ShowMerchantChoosePanel,m_goPayMerchantChoose is null!");
                return;
            }

            // Toggles the chooser based on whether it is shown now.
            ShowMerchantChoosePanel(!m_goPayMerchantChoose.activeSelf);
        }

        public void ShowMerchantChoosePanel(bool bShow)
        {
            if (null == m_goPayMerchantChoose)
            {
                TFDebugLog.Error("BankruptDiscountView:ShowMerchantChoosePanel,m_goPayMerchantChoose is null!");
                return;
            }

            m_goPayMerchantChoose.SetActive(bShow);

            // With an arrow missing, the method returns after the chooser is shown but before the
            // background is resized.
            if (null == m_goArrowExtent || null == m_goArrowFold)
            {
                TFDebugLog.Error("BankruptDiscountView:ShowMerchantChoosePanel,m_goArrowExtent || m_goArrowFold  is null!");
                return;
            }

            m_goArrowExtent.SetActive(!bShow);
            m_goArrowFold.SetActive(bShow);

            // The first row's size stands in for every row when the background height is computed.
            if (bShow && tfContent.childCount > 0)
            {
                RectTransform rectIcon = tfContent.GetChild(0).GetComponent<RectTransform>();
                if (null != rectIcon)
                {
                    ResizeMerchantIconBg(tfContent.childCount, rectIcon.sizeDelta);
                }
            }
        }

        public void UpdateMerchantIcon(MerchantData data)
        {
            if (null == imgMerchantIcon)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerchantIcon,imgMerchantIcon is null!");
                return;
            }

            if (m_arrMerchantIconInfo == null)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerchantIcon,m_arrMerchantIconInfo is null!");
                return;
            }

            // There is no break, so when several entries share an imgId the last one wins, and
            // with no match the sprite stays unchanged.
            for (int i = 0; i < m_arrMerchantIconInfo.Count; i++)
            {
                if (m_arrMerchantIconInfo[i].imgId == data.m_image_id)
                {
                    imgMerchantIcon.sprite = m_arrMerchantIconInfo[i].sprHighlightIcon;
                }
            }
        }

        public void ResetMerchantIconState()
        {
            if (null == tfContent)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerChantInfo,tfContent is null!");
                return;
            }

            for (int i = 0; i < tfContent.childCount; i++)
            {
                Transform obj = tfContent.GetChild(i);
                BankruptMerchantItem item = obj.GetComponent<BankruptMerchantItem>();
                if (null == item)
                {
                    continue;
                }
                item.Reset();
            }
        }

        public void UpdateMerChantItemInfo(List<MerchantData> merchantData)
        {
            if (merchantData == null)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerChantInfo,merchantData is null!");
                return;
            }

            if (null == tfContent)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerChantInfo,tfContent is null!");
                return;
            }

            // With the same count the rows are reused and only their highlights are reset, so they
            // keep the MerchantData they were given earlier.
            if (merchantData.Count == tfContent.childCount)
            {
                for (int i = 0; i < tfContent.childCount; i++)
                {
                    Transform obj = tfContent.GetChild(i);
                    BankruptMerchantItem item = obj.GetComponent<BankruptMerchantItem>();
                    if (null == item)
                    {
                        continue;
                    }
                    item.Reset();
                }
            }
            else
            {
                // With a different count every row is unloaded and one prefab is loaded per
                // merchant, and each row gets its list index, which hides the separator line on
                // row 0.
                for (int i = 0; i < tfContent.childCount; i++)
                {
                    LoadResourcePrefabHelper.Instance().UnLoadPrfab(tfContent.GetChild(i).gameObject);
                }
                for (int i = 0; i < merchantData.Count; i++)
                {
                    GameObject obj = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.BankruptMerchantItem_Name, PrefabName.BankruptDiscount_Path, ResourceType.NotSure, false, tfContent, false);
                    if (null == obj)
                    {
                        continue;
                    }

                    BankruptMerchantItem item = obj.GetComponent<BankruptMerchantItem>();
                    if (null == item)
                    {
                        continue;
                    }

                    item.SetMerchantData(merchantData[i], i);
                    item.SetMerchanlIconInfo(m_arrMerchantIconInfo);
                }
            }
        }

        public void ResizeMerchantIconBg(int itemCount, Vector2 itemSizeDelta)
        {
            if (null == m_rectPayMerchantBg)
            {
                TFDebugLog.Error("BankruptDiscountView:ResizeMerchantIconBg,m_rectPayMerchantBg is null!");
                return;
            }

            if (null == tfContent)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdateMerChantInfo,tfContent is null!");
                return;
            }

            VerticalLayoutGroup vertical = tfContent.GetComponent<VerticalLayoutGroup>();
            if (null == vertical)
            {
                return;
            }

            // The content is hidden and the background collapsed to zero height before the tween,
            // so rows reappear only when the resize finishes.
            ShowContent(false);
            m_rectPayMerchantBg.sizeDelta = new Vector2(m_rectPayMerchantBg.sizeDelta.x, 0); 
            Vector2 newSizeDelta = m_rectPayMerchantBg.sizeDelta;

            // For example, 3 rows of height 100 with bottom padding 10 and spacing 5 give
            // 300+10+10+9=329, which is under the 439 cap; 5 such rows give 539, capped at 439.
            float height1 = itemSizeDelta.y * itemCount + vertical.padding.bottom + (itemCount - 1) * vertical.spacing + 9;

            float height2 = 439;
            newSizeDelta.y = height1 > height2 ? height2 : height1;
            // Tweens to the target height over 0.1 and shows the content again on completion.
            m_rectPayMerchantBg.DOSizeDelta(newSizeDelta, 0.1f).SetEase(Ease.Linear).OnComplete(()=> {
                ShowContent(true);
            });
        }

        public void ShowContent(bool bShow)
        {
            if (null == tfContent)
            {
                TFDebugLog.Error("BankruptDiscountView:ShowContent,tfContent is null!");
                return;
            }
            tfContent.gameObject.SetActive(bShow);
        }

        public void StorePanelInfo(BankrupDiscountData data)
        {
            if (data == null)
            {
                TFDebugLog.Error("BankruptDiscountView:UpdatePanelInfo,data is null!");
                return;
            }
                
            // The stored data is kept only by this assignment.
            m_data = data;
        }
        public void UpdatePanelInfo(BankrupDiscountMerchantInfo m_merchantBtnsInfo)
        {
            if (m_merchantBtnsInfo == null)
            {
                TFDebugLog.Error("BankruptDiscountView:_updatePurchaseBtnInfo,m_merchantBtnsInfo is null!");
                return;
            }
                
            if (null != m_textTip)
            {
                string outPanelTip = Language.Instance.getStringWithKey("BankruptDiscount.DiscountTip");
                // The "{0}%-{1}%" range in the localized tip is wrapped in red rich-text, so left
                // 10 and right 50 show a red "10%-50%"; a tip without that exact text stays
                // uncolored.
                outPanelTip = outPanelTip.Replace("{0}%-{1}%", "<color=#FF0000FF>{0}%-{1}%</color>");
                m_textTip.text = string.Format(outPanelTip, m_merchantBtnsInfo.m_leftDiscount, m_merchantBtnsInfo.m_rightDiscount);
                // The buttons are refreshed only inside this block, so they are not updated at all
                // when m_textTip is unassigned.
                if (m_merchantBtnsInfo.m_merchantBtnsInfo.Count != m_goArrButton_PayItem.Length)
                {
                    TFDebugLog.Error("BankruptDiscountView:UpdatePanelInfo,m_merchantBtnsInfo is error!");
                    return;
                }
                for (int i = 0; i < m_goArrButton_PayItem.Length; i++)
                {
                    BankruptBtnInfo erlPayInfo = m_goArrButton_PayItem[i].GetComponent<BankruptBtnInfo>();
                    // A button without the component ends the loop, so later buttons keep their
                    // old info.
                    if (null == erlPayInfo)
                    {
                        return;
                    }
                    erlPayInfo.UpdateMerchantPayBtnInfo(m_merchantBtnsInfo.m_merchantBtnsInfo[i]);
                }
            }
        }

        public void UpdateCountDown(int deltaTime)
        {
            // Background time is subtracted and clamped at zero: 120 remaining with 30 elapsed
            // gives 90, and 200 elapsed gives 0.
            int remainTime = countDownTime - deltaTime > 0 ? countDownTime - deltaTime : 0;
            CountDown(remainTime);
        }

        public void CountDown(int totalCountDowmTime)
        {
            countDownTime = totalCountDowmTime;
            // A negative time clears the text and registers no timer.
            if (countDownTime < 0)
            {
                m_textCountDown.text = string.Empty;
                return;
            }

            TimerManager.Instance.Register(m_bankruptCountDownKey, countDownTime, 1, new CountdownTimer.IntervalCallbackDelegate(_countDownIntervalCallback), new CountdownTimer.EndCallbackDelegate(_countDownEndCallback));
        }

        private void _countDownIntervalCallback(int i)
        {
            if (null == m_textCountDown)
            {
                TFDebugLog.Error("BankruptDiscountView:_CountDownIntervalCallback,m_textCountDown is null!");
                return;
            }
            // Shows the current value before decrementing it, so 90 is displayed and 89 is stored;
            // the value stops falling at 0.
            m_textCountDown.text = FormatUtility.GetHourMinuteSecondString(countDownTime);
            if (countDownTime >= 1)
            {
                countDownTime--;
            }
        }

        private void _countDownEndCallback()
        {
            // The panel closes itself when the timer ends.
            ClosePanel();
        }

        public void ClosePanel()
        {
            m_manager.CloseView(PoolViewType.Bankrupt_Discount_View);
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregistering here keeps the timer from calling back into a destroyed view.
            UnRegistCountDown();
        }

        public void UnRegistCountDown()
        {
            TimerManager.Instance.UnRegister(m_bankruptCountDownKey);
        }
    }
}
