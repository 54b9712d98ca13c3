/*
 * Connects a TableGuideView to the event dispatcher. On register it initialises the view and
 * starts listening for EVENT_TABLE_GUIDE_SHOW_TEXT, and on removal it stops listening. Each
 * event's data is cast to stShowGuide and passed to the view's timed ShowGuideText.
 */
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Http;
using UnityEngine;


namespace ObdaVel.Main
{
    public class TableGuideMeditor : EventMediator
    {
        [Inject]
        public TableGuideView tableGuiderView { get; set; }


        public override void OnRegister()
        {
            base.OnRegister();
            tableGuiderView.Init();

            updateListener(true);
        }

        public override void OnRemove()
        {
            updateListener(false);
        }

        private void updateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, MainEvent.EVENT_TABLE_GUIDE_SHOW_TEXT, OnShowText);
        }

        private void OnShowText(IEvent ev)
        {
            // The "as" cast yields null for any other payload type, and ShowGuideText then logs an
            // error and shows nothing.
            TableGuideView.stShowGuide cfg = ev.data as TableGuideView.stShowGuide;
            tableGuiderView.ShowGuideText(cfg);
        }
    }
}
