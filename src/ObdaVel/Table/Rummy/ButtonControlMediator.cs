/*
 * Wires ButtonControlView to the context's events. OnRegister adds and OnRemove removes one
 * listener set through a single method taking a flag, so the two stay in step. Most handlers unbox
 * evt.data to the type the view expects and forward it. The drop click and the activity tip first
 * consult table state, and the discount handler reads the payment model. The bankrupt countdown is
 * started by one event, shortened on return to foreground, and its remaining value is
 * re-dispatched when the save event arrives.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using ObdaVel.Main;
using ObdaVel.Payment;

namespace ObdaVel.Table.Rummy
{
    public class ButtonControlMediator : EventMediator
    {
        public ButtonControlMediator()
        {

        }

        [Inject]
        public ButtonControlView m_view { get; set; }

        [Inject]
        public Gaple.Table.ITableState tableState { get; set; }

        [Inject]
        public IPaymentModel m_storeModel { get; set; }

        [Inject]
        public IActivityCenterModel m_activityModel { get; set; }

        #region implemented abstract members of EventMediator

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
        /// The same calls run with true and with false, so every listener added here is also
        /// removed on OnRemove.
        /// </summary>
        private void updateListener(bool toAdd)
        {
            // The drop click arrives on the view's own dispatcher; all other listeners use the
            // context dispatcher.
            m_view.dispatcher.UpdateListener(toAdd, ButtonControlView.CLICK_DROP_BTN, _viewClickDropBtnCallBack);

            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_MENU_BTN, _eventShowMenuBtn);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_CHANGE_ROOM_BTN, _eventShowChangeRoomBtn);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_DROP_BTN, _eventShowDropBtn);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, _eventShowDeclareBtn);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, _eventEnableCollatingBtnCallBack);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_VISIBLE_DROP_BTN, _eventEnableDropBtnCallBack);
            dispatcher.UpdateListener(toAdd, TableCtrlEvent.EVENT_CLEAR_BUTTON_VIEWS, _clearView);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_UPDATE_CHEST_BOX_ANI_STATE, _eventUpdateChestBoxAniStateCallBack);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN, _eventShowCollatingBtn);
            dispatcher.UpdateListener(toAdd, StoreEvent.Event_Update_Discount, _showStoreDiscount);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP, _showActivityPlayGameProgressTipCallBack);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, _eventShowBankruptDiscountBtnCallBack);
            dispatcher.UpdateListener(toAdd, MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _eventUpdateSwitchBackgroundTimeCallBack);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, _eventShowDiscardBtn);
            dispatcher.UpdateListener(toAdd, MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN, _eventSaveBankruptCountDownBtn);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_AUTO_CLICK_DECLARE_BTN, _eventAutoClickDeclareBtnCallBack);
            dispatcher.UpdateListener(toAdd, ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, _eventShowGroupBtnCallback);
        }

        private void _eventShowGroupBtnCallback(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isShow = (bool)evt.data;
            m_view.ShowGroupBtn(isShow);
        }

        private void _eventAutoClickDeclareBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            m_view.OnClickDeclareBtn();
        }

        /// <summary>
        /// Forwards only a positive remaining time; -1 (never started) and 0 are not dispatched.
        /// </summary>
        private void _eventSaveBankruptCountDownBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            int countDown = m_view.GetCurBankruptCountDown();
            if(countDown > 0)
            {
                dispatcher.Dispatch(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, countDown);
            }
        }

        private void _eventShowDiscardBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isShow = (bool)evt.data;
            m_view.ShowDiscardBtn(isShow);
        }

        private void _eventUpdateSwitchBackgroundTimeCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The data must be a boxed long; Convert.ToInt32 throws OverflowException if the value
            // is outside int range.
            long switchBackgroundTime = (long)evt.data;
            
            m_view.UpdateBankruptDiscountCountDown(Convert.ToInt32(switchBackgroundTime));
        }

        private void _eventShowBankruptDiscountBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Data is an object[] holding {bool show, int seconds}; the countdown starts even when
            // show is false.
            object[] tmpData = evt.data as object[];
            bool bShow = (bool)tmpData[0];
            int countDownTime = (int)tmpData[1];
            m_view.ShowBankruptIcon(bShow);
            m_view.BankruptDiscountCountDown(countDownTime);
        }

        private void _showActivityPlayGameProgressTipCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool showProgressTip = (bool)evt.data;
            // Tips show between rounds (UNREADY or READY), or in any round when the event's flag
            // forces them. A null list from the model shows nothing.
            if (tableState.RoundState == Gaple.Table.RoundStateType.UNREADY || 
                tableState.RoundState == Gaple.Table.RoundStateType.READY ||
                showProgressTip)
            {
                List<ActivityCenterPlayPokerProgressData> activityProgressDatas = m_activityModel.GetActPlayPokerProgressDatas();
                if (activityProgressDatas == null)
                    return;

                m_view.ShowActivityPlayGameProgressTip(activityProgressDatas);
            }
        }

        private void _showStoreDiscount()
        {
            // Stays -1 when there is no model, which makes the view hide the badge.
            int nDiscount = -1;
            if (m_storeModel != null)
            {
                nDiscount = m_storeModel.GetMaxDiscount();
            }

            m_view.UpdateStoreDiscount(nDiscount);
        }

        private void _eventShowCollatingBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isShow = (bool)evt.data;
            m_view.ShowCollatingBtn(isShow);
        }

        private void _eventUpdateChestBoxAniStateCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isOpen = (bool)evt.data;
            m_view.UpdateChestBoxAniState(isOpen);
        }

        /// <summary>
        /// Runs only for clicks made in drop mode; the change-room mode never reaches here.
        /// </summary>
        private void _viewClickDropBtnCallBack()
        {
            bool isMyselfPlaying = tableState.IsMyselfPlaying;
            if (isMyselfPlaying)
            {
                //离开对局确认框
                dispatcher.Dispatch(ButtonCtrlEvent.CMD_SHOW_DROP_POP);
            }
            else
            {
                //弃局
                dispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DROP);
            }
        }

        private void _eventEnableDropBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isEnable = (bool)evt.data;
            m_view.EnableDropBtn(isEnable);
        }

        private void _clearView()
        {
            m_view.ClearView();
        }

        private void _eventEnableCollatingBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isEnbale = (bool)evt.data;
            m_view.EnableCollatBtnClickEvent(isEnbale);
        }
        
        private void _eventShowDeclareBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Data is an object[]; the second element, the own-win flag, is optional and defaults
            // to false.
            object[] tmpData = evt.data as object[];
            bool isShow = (bool)tmpData[0];
            bool isMyWin = false;
            if (tmpData.Length > 1)
            {
                isMyWin = (bool)tmpData[1];
            }

            m_view.ShowDeclareBtn(isShow, isMyWin);
        }

        private void _eventShowDropBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Requires a boxed long; a boxed int here throws InvalidCastException on unboxing.
            long chips = (long)evt.data;
            m_view.ShowDropBtn(chips);
        }

        private void _eventShowChangeRoomBtn()
        {
            m_view.ShowChangeRoomBtn();
        }
        private void _eventShowMenuBtn()
        {
            m_view.ShowMenuBtn(true);
        }
        #endregion
    }
    
}
