/*
 * Connects the chat panel view to the rest of the table. Emotion clicks and history-refresh
 * requests come from the view's own dispatcher, and chat sends arrive on the shared context
 * dispatcher. Each one is turned into a context event or a call back into the view, and the panel
 * closes after a chat or an emotion is sent.
 */
using strange.extensions.mediation.impl;

namespace ObdaVel.Table.Rummy
{
    public class CommunicationMediator : EventMediator
    {
        [Inject]
        public CommunicationView m_view { get; set; }

        [Inject]
        public IChatModel m_chatModel { get; set; }

        [Inject]
        public Gaple.Table.ITableModel m_tableModel { get; set; }

        [Inject]
        public Gaple.Table.IUserBaseInfoModel m_userModel { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            this.updateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            this.updateListener(false);
        }

        /// <summary>
        /// One method both adds and removes the same three handlers, so OnRegister and OnRemove
        /// stay symmetric.
        /// </summary>
        private void updateListener(bool toAdd)
        {
            m_view.dispatcher.UpdateListener(toAdd, CommunicationEvent.CMD_Emotion_Btn_Callback, sendEmotion);
            m_view.dispatcher.UpdateListener(toAdd, CommunicationEvent.CMD_Refresh_History, _refreshRecord);
            dispatcher.UpdateListener(toAdd, CommunicationEvent.CMD_Chat_Btn_Callback, sendChat);
        }

        private void sendChat(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            dispatcher.Dispatch(CommunicationEvent.CMD_Chat, evt.data);
            m_view.ClosePanel();
        }

        private void sendEmotion(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The payload must be a boxed int; the view sends the emotion's list index plus one.
            int emotion = (int)evt.data;
            dispatcher.Dispatch(CommunicationEvent.CMD_Emotion, emotion);
            m_view.ClosePanel();
        }

        private void _refreshRecord(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt = null)
        {
            int nCount = m_chatModel.GetHistoryCount();
            m_view.RefreshRecord(nCount);
        }
    }
}
