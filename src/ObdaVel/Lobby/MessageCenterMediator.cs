/*
 * Mediates the message center view. On register it subscribes to global events (list refresh,
 * deletion done, loading toggle) and to the view's own events (delete mode, red point check,
 * close); on remove it unsubscribes. A refresh records the IDs of all listed messages. On close
 * those messages are marked read, and the system message red point is cleared if no message still
 * has award status 1. A deletion updates the model first and then lets the view animate the list.
 */
namespace ObdaVel.Lobby
{
    using Gaple.Table;
    using strange.extensions.mediation.impl;
    using System.Collections.Generic;
    using ObdaVel.DCenter;
    using ObdaVel.Main;
    using ObdaVel.Pattern;

    public class MessageCenterMediator : EventMediator
    {
        [Inject]
        public IMessageCenterModel m_model { get; set; }

        [Inject]
        public MessageCenterView m_view { get; set; }

        /// <summary>
        /// IDs of the messages present at the last refresh. Closing the view marks exactly these as
        /// read, then empties the list.
        /// </summary>
        List<string> m_curReadMsgIds = new List<string>();

        public override void OnRegister()
        {
            base.OnRegister();
            _UpdateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            _UpdateListener(false);
        }

        /// <summary>
        /// The same flag adds or removes all six listeners, so OnRegister and OnRemove stay
        /// symmetric.
        /// </summary>
        void _UpdateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, MessageCenterEvent.Event_Update_View, _UpdateView);
            dispatcher.UpdateListener(toAdd, MessageCenterEvent.Event_Update_Del_After, _UpdateDelAfter);
          
            dispatcher.UpdateListener(toAdd, MessageCenterEvent.EVENT_SHOW_DATA_LOADING, _eventShowDataLoadingCallBack);
            m_view.dispatcher.UpdateListener(toAdd, MessageCenterEvent.CMD_Update_Del_Type, _UpdateDelType);
            m_view.dispatcher.UpdateListener(toAdd, MessageCenterEvent.CMD_Check_Red_Point, _CheckRedPoint);
            m_view.dispatcher.UpdateListener(toAdd, MessageCenterEvent.CMD_Close_View, _ClosedView);
        }

        void  _eventShowDataLoadingCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // The event data must be a bool; the cast throws otherwise.
            bool bShow = (bool)evt.data;
            m_view.ShowLoading(bShow);
        }

        void CloseView()
        {
            m_view.PlayCloseAnim();
        }

        void _UpdateDelType(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            bool bType = (bool)evt.data;
            m_model.SetDelType(bType);
        }

        void _UpdateDelAfter(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            string id = evt.data as string;
            // A null or empty ID is ignored, so neither the model nor the view changes.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            m_model.DeleteMessageById(id);

            m_view.UpdateAfterDel(id);
        }

        void _UpdateView()
        {
            // A refresh stops the pending request countdown timer registered under this name.
            TimerManager.Instance.UnRegister("MessageRequestDataCountDown");
               
            var msgDatas = m_model.GetAllMsgDatas();
            if (msgDatas == null)
            {
                // A null message list returns before the view refreshes, so the previously
                // recorded IDs are kept.
                return;
            }
            bool IsHasMsg = msgDatas.Count > 0;
            m_view.RefreshList(IsHasMsg);
            m_curReadMsgIds.Clear();
            for (int i = 0; i < msgDatas.Count; i++)
            {
                m_curReadMsgIds.Add(msgDatas[i].m_cMsgId);
            }      
        }

        void _ClosedView()
        {
            m_view.ShowLoading(false);
            _CheckRedPoint();
            _UpdateMsgNew();
        }

        /// <summary>
        /// 关闭界面时，将本次已查看的消息标记为已读
        /// </summary>
        void _UpdateMsgNew()
        {
            var msgDatas = m_model.GetAllMsgDatas();
            if (msgDatas != null)
            {
                for (int i = 0; i < msgDatas.Count; i++)
                {
                    if (m_curReadMsgIds.Contains(msgDatas[i].m_cMsgId))
                    {
                        // Status 0 is written only for messages listed at the last refresh.
                        // Messages that arrived after it keep their status.
                        msgDatas[i].m_nMsgStatus = 0;
                    }
                }
                m_curReadMsgIds.Clear();
            }
        }

        void _CheckRedPoint()
        {
            var msgDatas = m_model.GetAllMsgDatas();
            if (msgDatas != null)
            {
                for (int i = 0; i < msgDatas.Count; i++)
                {
                    // Any message with award status 1 keeps the red point. For statuses [0, 1] the
                    // method returns here; for [0, 0] or an empty list it goes on to hide the
                    // point.
                    bool bShow = msgDatas[i].m_nMsgAwardStatus == 1;
                    if (bShow)
                    {
                        return;
                    }
                }
            }
            else
            {
                // A null list also leaves the red point untouched.
                return;
            }

            var type = UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE;
            RedPointData reData = new RedPointData();
            reData.bShow = false;
            reData.eType = (int)type;
            // The lobby is told to hide the system message red point, and the helper's record of
            // it is removed.
            dispatcher.Dispatch(LobbyEvent.CMD_UPDATE_RED_POINT, reData);
            Singleton<RedPointHelper>.Instance.RemoveRedPoint(type);
        }      
    }
}
