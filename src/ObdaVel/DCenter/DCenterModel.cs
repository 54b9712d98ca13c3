/*
 * Static state shared by data-center code, chiefly the reconnect delay in seconds that reconnect
 * attempts grow and a successful token login resets to 1.
 */
using DG.Tweening;
using UnityEngine;

namespace ObdaVel.DCenter
{
    public class DCenterModel
    {
        public static Sequence _reconnectTimer;

        public static float _nextReConnectInterval = 1;

    
        public static long LastTryMatchRoomBlind;
        public static EnterRoomType LastEnterMatchRoomType;
        public DCenterModel()
        {

        }
    }

    public class CommonNotice
    {
        public UserCommonMsgNotifyType m_msg_type;
        public int m_msg_id;
        public string m_text;
        public string m_userName;
    }
}
