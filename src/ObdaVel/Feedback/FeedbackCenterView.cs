/*
 * The feedback center screen. On Start it dispatches a request for feedback data. Each category
 * button sets the current feedback type and opens the chat window for it. Opening stores the type
 * in the shared model, dispatches a context-wide command carrying the type and false, then fires
 * CMD_OPENED_WINDOW on the view dispatcher so the mediator clears the red point.
 * ShowRedPointsFeedback opens the window by itself when the model holds a nonzero pending type,
 * and resets that type to 0 so it fires only once per pending value.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using EFunShortAudioID = System.Int32;

using ObdaVel.Main;
using ObdaVel.Lobby;
namespace ObdaVel.Feedback
{
    public class FeedbackCenterView : EventView
    {
        /// <summary>
        /// Because the field is static, the last chosen type is shared by every instance and
        /// survives the view being destroyed.
        /// </summary>
        private static FeedbackType currentFeedbackType = FeedbackType.NoFeedback;
        private bool isFeedbackWindowOpening = false;
        public GameObject cancelButton;
        public List<GameObject> ButtonList = new List<GameObject>();

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher GlobalDispatcher { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        protected override void Start()
        {
            base.Start();
            Init();
        }

        public void Init()
        {
            GetFeedbackDateList();

        }

        public void GetFeedbackDateList()
        {
            GlobalDispatcher.Dispatch(FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA);
        }

        public void ShowRedPointsFeedback()
        {
            // A disabled view never opens the window here. The nonzero model value is cast
            // straight to FeedbackType, for example PaymentIssue.
            if (m_model.GetFeedbackRecontentType() != 0 && enabled)
            {
                currentFeedbackType = (FeedbackType)m_model.GetFeedbackRecontentType();
                OpenFeedbackWindow(currentFeedbackType);
                m_model.SetFeedbackRecontentType(0);
            }
        }

        public void ExitFeedbackCenter()
        {
            m_manager.CloseView(PoolViewType.Feedback_View);
        }
        private void OpenFeedbackWindow(FeedbackType theType)
        {
            if (isFeedbackWindowOpening == false)
            {
                // The flag is set and cleared within this same synchronous call, so it only blocks
                // a nested open triggered while the dispatch below is running.
                isFeedbackWindowOpening = true;
                m_model.SetFeedbackType(theType);
                GlobalDispatcher.Dispatch(FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN, new object[] { theType, false });
                isFeedbackWindowOpening = false;
            }
            
            // This is sent even when the guard skipped the open, so the red point is cleared
            // either way.
            dispatcher.Dispatch(FeedbackEvent.CMD_OPENED_WINDOW);
        }
        public void OnClickPayment()
        {
            currentFeedbackType = FeedbackType.PaymentIssue;
            OpenFeedbackWindow(currentFeedbackType);
        }

        public void OnClickAccount()
        {
            currentFeedbackType = FeedbackType.AccountIssue;
            OpenFeedbackWindow(currentFeedbackType);
        }

        public void OnClickBug()
        {
            currentFeedbackType = FeedbackType.Bug;
            OpenFeedbackWindow(currentFeedbackType);
        }

        public void OnClickSuggestion()
        {
            currentFeedbackType = FeedbackType.Suggestion;
            OpenFeedbackWindow(currentFeedbackType);
        }
    }
}
