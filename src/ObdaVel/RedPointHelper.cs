/*
 * Keeps one shared set of red-point flags keyed by UserCommonMsgNotifyType. Adding sets a flag to
 * true, removing deletes the key, and lookups treat a missing key as false. GetAllRedPoint returns
 * the live dictionary itself.
 */
using System.Collections.Generic;

using ObdaVel.Pattern;
using ObdaVel.DCenter;

namespace ObdaVel
{
    public class RedPointData
    {
        public int eType;
        public bool bShow;
    }

    public class RedPointHelper : Singleton<RedPointHelper>
    {
        public Dictionary<UserCommonMsgNotifyType, bool> m_arrPoints = new Dictionary<UserCommonMsgNotifyType,bool>();

        public Dictionary<UserCommonMsgNotifyType, bool> GetAllRedPoint()
        {
            return m_arrPoints;
        }
        public void AddRedPoint(UserCommonMsgNotifyType type)
        {
            // Rebuilds the dictionary if the public field was set to null; RemoveRedPoint simply
            // returns in that case.
            if (m_arrPoints == null)
            {
                m_arrPoints = new Dictionary<UserCommonMsgNotifyType, bool>();
            }
            m_arrPoints[type] = true;
        }

        public void RemoveRedPoint(UserCommonMsgNotifyType type)
        {
            if (m_arrPoints == null)
            {
                return;
            }
            if (m_arrPoints.ContainsKey(type))
            {
                m_arrPoints.Remove(type);
            }
        }

        public bool GetSingleRedPoint(UserCommonMsgNotifyType type)
        {
            bool value = false;
            // A type never added, or already removed, reads as false.
            if(!m_arrPoints.TryGetValue(type,out value))
            {
                return false;
            }
            return value;
        }

        public void Clear()
        {
            m_arrPoints.Clear();
        }
    }
}
