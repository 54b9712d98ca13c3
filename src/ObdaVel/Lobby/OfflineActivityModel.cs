/*
 * Stores the decoded offline activity data and an on/off state for the activity icon. Clear resets
 * them to null and false. OfflineActivityMsgProxy fills the data, while the icon state changes
 * only through SetOfflineActivitySwichState.
 */
namespace ObdaVel.Lobby
{
    public class OfflineActivityModel : IOfflineActivityModel
    {
        OfflineActivityData m_OfflineActivityData;                  //线下活动信息

        bool m_IconSwitchState;                  //线下活动图标显示开关状态

        public OfflineActivityModel()
        {

        }

        public void Clear()
        {
            //线下活动信息
            m_OfflineActivityData = null;

            //开关状态
            m_IconSwitchState = false;
        }

        /// <summary>
        /// 设置线下活动信息
        /// </summary>
        public void SetOfflineActivityData(OfflineActivityData offlineActivityData)
        {
            // The proxy calls this only after a successful decode, so a failed response leaves the
            // previous data in place.
            m_OfflineActivityData = offlineActivityData;
        }

        /// <summary>
        /// 线下活动信息
        /// </summary>
        public OfflineActivityData GetOfflineActivityData()
        {
            return m_OfflineActivityData;
        }


        /// <summary>
        /// 设置开关状态
        /// </summary>
        /// <param name="bShow"></param>
        public void SetOfflineActivitySwichState(bool bShow)
        {
            // Nothing else changes this flag except Clear, which sets it to false.
            m_IconSwitchState = bShow;
        }

        /// <summary>
        /// 开关状态
        /// </summary>
        /// <returns></returns>
        public bool GetOfflineActivitySwitchState()
        {
            return m_IconSwitchState;
        }
    
    }
}
