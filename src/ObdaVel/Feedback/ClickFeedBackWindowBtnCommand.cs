/*
 * Opens the feedback center window from an event whose data is an object array holding the chosen
 * FeedbackType and a flag marking the real feedback window. When the flag is set, it also requests
 * feedback data, enables the window's animation and gives its backdrop a partial alpha.
 */
using DG.Tweening;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector;
using ObdaVel.Feedback;
using ObdaVel.Lobby;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.Feedback
{
    public class ClickFeedBackWindowBtnCommand : EventCommand
    {
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IFeedbackCenterModel m_feedBackModel { get; set; }

        public override void Execute()
        {
            // The payload must have at least two elements in this order; any other shape throws on
            // the cast or the index.
            object[] eveobj = evt.data as object[];

            FeedbackType chooseType = (FeedbackType)eveobj[0];
            bool isFeedbackWindow = (bool)eveobj[1];

            if (isFeedbackWindow == true)
            {
                dispatcher.Dispatch(Main.FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA);
            }

            m_feedBackModel.SetFeedbackType(chooseType);
            GameObject theWindow = m_manager.OpenView(PoolViewType.FeedbackCenter_Window_View);
            if (null == theWindow){return;}

            Animation theAni = theWindow.GetComponent<Animation>();
            // Each early return skips the steps after it; for example, a window with no Animation
            // component never gets its backdrop fade set.
            if (null == theAni) { return; }
            theAni.enabled = isFeedbackWindow;

            Image theWindowImage = theWindow.GetComponent<Image>();
            if (null == theWindowImage) { return; }
            // Alpha 200/255 is about 78% opaque; otherwise the backdrop is fully transparent. A
            // zero duration applies the alpha immediately.
            float theFade = isFeedbackWindow ? 200f / 255f : 0f;

            theWindowImage.DOFade(theFade, 0f);
        }
    }
}
