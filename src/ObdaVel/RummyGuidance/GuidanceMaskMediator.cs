/*
 * Drives the table tutorial one step at a time: each step event calls the matching method on the
 * injected GuidanceMaskView, records the step in curGuidanceStep and, for most steps, dispatches a
 * novice-behavior update event. Steps only move forward in the declared enum order; a handler runs
 * only while curGuidanceStep is lower than its own step, so repeated or earlier events are
 * ignored. Listeners are added in OnRegister and removed in OnRemove through the same
 * updateListeners call. The discard-button visibility event is acted on only while the step is
 * exactly Discard.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using ObdaVel.Main;
using ObdaVel.Table.Rummy;

namespace ObdaVel.RummyGuidance
{
    public class GuidanceMaskMediator : EventMediator
    {
        /// <summary>
        /// The numeric order matters: handlers compare steps with &lt;, so the tutorial only
        /// advances from a lower value to a higher one, e.g. once Group (6) is reached a SelcetCard
        /// (5) event does nothing.
        /// </summary>
        public enum EventType
        {
            None = 0,
            GetCard, //抽牌
            Sort, //排序
            Discard, //出牌
            DiscardByClick, //出牌点击
            SelcetCard, //选牌
            Group, //牌组
            Declare, //胜利宣言
        }

        [Inject]
        public GuidanceMaskView view { set; get; }

        /// <summary>
        /// Last step shown; reset to None on register so any first step event is accepted.
        /// </summary>
        EventType curGuidanceStep;
        public override void OnRegister()
        {
            base.OnRegister();

            curGuidanceStep = EventType.None;
            updateListeners(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            updateListeners(false);

        }

        /// <summary>
        /// true adds and false removes every listener, so registering and removing stay symmetric.
        /// </summary>
        void updateListeners(bool value)
        {
            dispatcher.UpdateListener(value, MainEvent.EVEVT_SHOW_TABLE_GUIDANCE, ProGuidance);

            dispatcher.UpdateListener(value, EventType.GetCard, OnDrawPokerGuidance);
            dispatcher.UpdateListener(value, EventType.Sort, OnSortGuidance);
            dispatcher.UpdateListener(value, EventType.Discard, OnPostPokerGuidance);
            dispatcher.UpdateListener(value, EventType.SelcetCard, OnSelcetCardGuidance);
            dispatcher.UpdateListener(value, EventType.Group, OnGroupGuidance);
            dispatcher.UpdateListener(value, EventType.Declare, OnWinDeclareGuidance);

            dispatcher.UpdateListener(value, ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, OnShowDiscardBtn);

        }
        /// <summary>
        /// Expects payload.data to be a boxed bool. While the step is Discard it shows or hides the
        /// copied discard button; on the first true it also switches the view to the
        /// click-to-discard hint and moves the step to DiscardByClick, after which this handler
        /// stops acting because the step is no longer Discard.
        /// </summary>
        void OnShowDiscardBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            if (curGuidanceStep == EventType.Discard)
            {
                
                bool isShow = (bool)payload.data;
                view.ShowDiscard(isShow);
                if (isShow)
                {
                    //点击出牌
                    if (curGuidanceStep < EventType.DiscardByClick)
                    {
                        view.OnPostPokerByClickGuidance();
                        curGuidanceStep = EventType.DiscardByClick;
                    }
                }
            }
        }


        void OnGroupGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.Group)
            {
                view.OnGroupGuidance();
                curGuidanceStep = EventType.Group;

                // Reports the reached step through the novice-behavior service event; the
                // SelcetCard handler is the only step handler here that reports nothing.
                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, ObdaVel.Main.NoviceBehaviorEvent.EVENT_CLICK_TABLE_GROUP);
            }
                
        }

        void OnSelcetCardGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.SelcetCard)
            {
                view.OnSelcetCardGuidance();
                curGuidanceStep = EventType.SelcetCard;
            }
        }

        void OnSortGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.Sort)
            {
                view.OnSortGuidance();
                curGuidanceStep = EventType.Sort;

                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, ObdaVel.Main.NoviceBehaviorEvent.EVENT_CLICK_TABLE_SORT);
            }
               
        }

        void OnDrawPokerGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.GetCard)
            {
                view.OnDrawPokerGuidance();
                curGuidanceStep = EventType.GetCard;

                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, ObdaVel.Main.NoviceBehaviorEvent.EVENT_CLICK_TABLE_DRAW);
            }
                
        }

        void OnPostPokerGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.Discard)
            {
                view.OnPostPokerGuidance();
                curGuidanceStep = EventType.Discard;

                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, ObdaVel.Main.NoviceBehaviorEvent.EVENT_CLICK_TABLE_DISCARD);
            }
                
        }

        void OnWinDeclareGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            if (curGuidanceStep < EventType.Declare)
            {
                view.OnWinDeclareGuidance();
                curGuidanceStep = EventType.Declare;

                dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, ObdaVel.Main.NoviceBehaviorEvent.EVENT_CLICK_TABLE_DECLARE);
            }
                

        }  

        void ProGuidance(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
        }

    }
}
