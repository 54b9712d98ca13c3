/*
 * Connects the Rummy guidance button view to the rest of the table. It subscribes to table, store,
 * activity, bankrupt-discount and app-lifecycle events on the context dispatcher and turns each
 * one into a call on the injected view. It also turns the view's drop-button click into a table
 * command. Subscriptions are added when the mediator registers and removed with the same handlers
 * when it is removed. The only state it changes is the view's; the table, store and activity
 * models are read at the moment an event arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObdaVel.Table;
using strange.extensions.context.api;


namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceButtonControlMediator : strange.extensions.mediation.impl.EventMediator
    {
        [Inject]
        public RummyGuidanceButtonControlView m_view { get; set; }
        [Inject]
        public Gaple.Table.ITableState tableState { get; set; }
        [Inject]
        public ObdaVel.Payment.IPaymentModel m_storeModel { get; set; }
        [Inject]
        public IActivityCenterModel m_activityModel { get; set; }
        public override void OnRegister()
        {
            base.OnRegister();
            // Passing true here and false in OnRemove drives one shared list, so the handlers
            // removed always match the handlers added.
            updateListener(true);
        }
        public override void OnRemove()
        {
            base.OnRemove();
            updateListener(false);
        }
        private void updateListener(bool toAdd)
        {
			// This subscription is on the view's own dispatcher rather than the context
			// dispatcher, so it only hears the click that OnClickDropRoom raises when the button
			// is in drop mode.
			m_view.dispatcher.UpdateListener(toAdd, ButtonControlView.CLICK_DROP_BTN, _viewClickDropBtnCallBack);

			dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_MENU_BTN, _eventShowMenuBtn);
			dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_CHANGE_ROOM_BTN, _eventShowChangeRoomBtn);
			dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_DROP_BTN, _eventShowDropBtn);
			dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, _eventShowDeclareBtn);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, _eventEnableCollatingBtnCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_VISIBLE_DROP_BTN, _eventEnableDropBtnCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_BUTTON_VIEWS, _clearView);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_UPDATE_CHEST_BOX_ANI_STATE, _eventUpdateChestBoxAniStateCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN, _eventShowCollatingBtn);
            // Answers the view's own Event_Update_Discount request at Start, and any later
            // discount update, by pushing the store's maximum discount into the view.
            dispatcher.UpdateListener(toAdd, ObdaVel.Payment.StoreEvent.Event_Update_Discount, _showStoreDiscount);

            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP, _showActivityPlayGameProgressTipCallBack);

            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, _eventShowBankruptDiscountBtnCallBack);
            // The foreground event carries the time spent in the background, which shortens the
            // bankrupt discount countdown.
            dispatcher.UpdateListener(toAdd, ObdaVel.Main.MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _eventUpdateSwitchBackgroundTimeCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, _eventShowDiscardBtn);
            dispatcher.UpdateListener(toAdd, ObdaVel.Main.MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN, _eventSaveBankruptCountDownBtn);

            // Routes an automatic declare through the same path as a user click on the declare
            // button.
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_AUTO_CLICK_DECLARE_BTN, _eventAutoClickDeclareBtnCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, _eventShowGroupBtnCallback);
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
        private void _eventSaveBankruptCountDownBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The view reports -1 until a countdown has started, and a countdown stops at 0, so
            // only a running countdown is saved. For example, 90 seconds left dispatches 90, while
            // -1 or 0 dispatches nothing.
            int countDown = m_view.GetCurBankruptCountDown();
            if (countDown > 0)
            {
                dispatcher.Dispatch(ObdaVel.Main.BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, countDown);
            }
        }

        private void _eventShowDiscardBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool bShow = (bool)evt.data;
            m_view.ShowDiscardBtn(bShow);
        }

        private void _eventUpdateSwitchBackgroundTimeCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The payload must be a boxed long, and Convert.ToInt32 throws OverflowException
            // outside the int range. The view ignores the value when no countdown is running.
            long deltaTime = (long)evt.data;
            m_view.UpdateBankruptDiscountCountDown(Convert.ToInt32(deltaTime));
        }


        private void _eventShowBankruptDiscountBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The payload is an object array: element 0 is a boxed bool for the icon and element 1
            // is a boxed int of countdown seconds. Both must be present with exactly these types,
            // or indexing or unboxing throws.
            object[] param = evt.data as object[];
            bool isShow = (bool)param[0];
            int countDownTime = (int)param[1];
            m_view.ShowBankruptIcon(isShow);
            m_view.BankruptDiscountCountDown(countDownTime);
        }

        private void _showActivityPlayGameProgressTipCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool isShow = (bool)evt.data;

            // The tip is shown between rounds (UNREADY or READY), or whenever the payload forces
            // it with true. During a running round, a false payload does nothing.
            if (tableState.RoundState == Gaple.Table.RoundStateType.UNREADY ||
               tableState.RoundState == Gaple.Table.RoundStateType.READY ||
               isShow == true)
            {
                List<ActivityCenterPlayPokerProgressData> tempList = m_activityModel.GetActPlayPokerProgressDatas();
                // A null list is skipped here; an empty list is skipped by the view.
                if (tempList == null)
                {
                    return;
                }
                m_view.ShowActivityPlayGameProgressTip(tempList);
            }
        }

        private void _showStoreDiscount()
        {
            // -1 is passed when no store model is injected, and the view hides the discount badge
            // for any value of zero or below.
            int nDiscount = -1;
            if (null != m_storeModel)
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
            bool bOpen = (bool)evt.data; //true: open, false:close
            m_view.UpdateChestBoxAniState(bOpen);
        }
        private void _viewClickDropBtnCallBack()
        {
            // This runs only while the view's button is in drop mode. A player still in the hand
            // gets a confirmation popup first; anyone else applies the drop directly.
            bool isMyselfPlaying = tableState.IsMyselfPlaying;
            if (isMyselfPlaying == true)
            {
                dispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_SHOW_DROP_POP);
            }
            else
            {
                dispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_APPLY_DROP);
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
            bool isEnable = (bool)evt.data;
            m_view.EnableCollatBtnClickEvent(isEnable);
        }
		
		private void _eventShowDeclareBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The payload holds a required bool show flag and an optional bool win flag, and a
            // one-element array leaves isMyWin false. For example, {true} shows a plain declare
            // button, while {true, true} also shows the win effect.
            object[] param = evt.data as object[];
            bool isShow = (bool)param[0];
            bool isMyWin = false;
            if(param.Length > 1)
            {
                isMyWin = (bool)param[1];
            }

			m_view.ShowDeclareBtn(isShow, isMyWin);

            // The declare guidance step is raised only when the button appears for a winning hand,
            // and only after the view has been updated.
            if(isMyWin && isShow)
            {
                dispatcher.Dispatch(GuidanceMaskMediator.EventType.Declare);
            }
        }

        private void _eventShowDropBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The payload must be a boxed long chip amount; showing it also switches the shared
            // button into drop mode.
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
    }
}
