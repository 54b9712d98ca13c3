/*
 * Connects the discount panel view to the payment and discount models through global events. Each
 * handler pulls data from a model and pushes it into the view: showing the info for one merchant
 * type, rebuilding the merchant list, switching merchant after an item click, and starting,
 * shortening or finishing the countdown. Listeners are added in OnRegister and removed in OnRemove
 * through one shared method, so both sets match. Four of the six handlers do nothing while the
 * view component is disabled.
 */
namespace ObdaVel.Main
{
    using System.Collections.Generic;
    using Gaple;
    using Lobby;
    using Payment;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    
    public class BankruptDiscountMediator : EventMediator
    {
        [Inject]
        public BankruptDiscountView m_view { get; set; }

        [Inject]
        public IPaymentModel m_payModel { get; set; }

        [Inject]
        public IBankrupDiscountModel m_model { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            updateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            updateListener(false);
        }

        /// <summary>
        /// toAdd true adds the listeners and false removes them, so a new event needs only one line
        /// here to be both added and removed.
        /// </summary>
        private void updateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, BankruptDiscountEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_INFO, new EventCallback(_eventShowBankruptDiscountInfoCallBack));
            dispatcher.UpdateListener(toAdd, BankruptDiscountEvent.EVENT_UPDATE_MERCHANT_INFO, new EmptyCallback(_eventGetPayMerchantInfoCallBack));
            dispatcher.UpdateListener(toAdd, BankruptDiscountEvent.EVENT_CLICK_MERCHANT_ITEM, new EventCallback(_eventClickMerchantItemCallBack));

            dispatcher.UpdateListener(toAdd, MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, new EventCallback(_eventUpdateSwitchBackgroundTimeCallBack));
            dispatcher.UpdateListener(toAdd, BankruptDiscountEvent.EVENT_FINISH_BANKRUPT_DISCOUNT, new EmptyCallback(_eventFinishBankruptDiscountCallBack));

            dispatcher.UpdateListener(toAdd, BankruptDiscountEvent.EVENT_START_BANKRUPT_DISCOUNT_COUNTDOWN, new EmptyCallback(_eventStartBankruptDiscountCountDownCallBack));
        }

        private void _eventStartBankruptDiscountCountDownCallBack()
        {
            if (!m_view.enabled)
            {
                return;
            }

            // The countdown starts from the model's m_outTime; a negative value makes the view
            // clear its countdown text instead of starting a timer.
            int downTime = m_model.GetCurOutTime();
            m_view.CountDown(downTime);
        }

        private void _eventFinishBankruptDiscountCallBack()
        {
            if (!m_view.enabled)
            {
                return;
            }

            // The timer is removed before closing, so it no longer ticks on the closed panel.
            m_view.UnRegistCountDown();
            m_view.ClosePanel();
        }

        private void _eventUpdateSwitchBackgroundTimeCallBack(IEvent evt)
        {
            // evt.data has to be a boxed long, since unboxing any other type throws;
            // Convert.ToInt32 throws if the value is outside the int range.
            long deltaTime = (long)evt.data;
            m_view.UpdateCountDown(System.Convert.ToInt32(deltaTime));
        }
        
        private void _eventClickMerchantItemCallBack(IEvent evt)
        {
            MerchantData data = evt.data as MerchantData;
            // The header icon changes before the lookup, so it switches even when no discount info
            // exists for the merchant and the method returns early with the chooser still open.
            m_view.UpdateMerchantIcon(data);
            BankrupDiscountMerchantInfo info = m_model.GetBankruptDiscountDataByMerchantType(data.m_payMerchant);
            if (info == null)
            {
                TFDebugLog.Error("BankruptDiscountMediator:_showBankruptDiscountBtnInfoCallBack,info is null!");
                return;
            }
            // On success the buttons are refilled, the row highlights are cleared and the chooser
            // closes.
            m_view.UpdatePanelInfo(info);
            m_view.ResetMerchantIconState();
            m_view.ShowMerchantChoosePanel(false);
        }

        private void _eventShowBankruptDiscountInfoCallBack(IEvent evt)
        {
            if (!m_view.enabled)
            {
                return;
            }

            BankrupDiscountData data = m_model.GetBankruptDiscountData();
            if (data == null)
            {
                TFDebugLog.Error("BankruptDiscountMediator:_eventShowBankruptDiscountInfoCallBack,data is null!");
                return;
            }
            // The full data is stored in the view before the per-merchant lookup, so it is kept
            // even if that lookup fails.
            m_view.StorePanelInfo(data);
            
            // evt.data has to be a boxed StoreMerchantType; the view sends Google Play when it
            // opens.
            StoreMerchantType merchantType = (StoreMerchantType)evt.data;
            BankrupDiscountMerchantInfo info = m_model.GetBankruptDiscountDataByMerchantType(merchantType);
            if (info == null)
            {
                TFDebugLog.Error("BankruptDiscountMediator:_showBankruptDiscountBtnInfoCallBack,info is null!");
                return;
            }
            m_view.UpdatePanelInfo(info);
            // The header icon comes from the payment model's merchant list, not from the discount
            // data.
            MerchantData merChantData = m_payModel.GetMerchantDataByType(merchantType);

            m_view.UpdateMerchantIcon(merChantData);
        }

        void _eventGetPayMerchantInfoCallBack()
        {
            if (m_payModel == null)
            {
                TFDebugLog.Error("BankruptDiscountMediator:_getPayMerchantInfoCallBack,m_payModel is null!");
                return;
            }

            if (!m_view.enabled)
            {
                return;
            }
            // A null list leaves the chooser rows as they are.
            List<MerchantData> info = m_payModel.GetMerchantDatas();
            if(info == null)
            {
                return ;
            }
            m_view.UpdateMerChantItemInfo(info);
        }
    }
}
