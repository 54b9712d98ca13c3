/*
 * Stores the last decoded offline activity info and whether the user has submitted it.
 * OfflineActivityMsgProxy sets both from HTTP responses, and Clear resets them to null and false.
 */
namespace ObdaVel.Lobby
{
    public class OfflineActivityInfoModel : IOfflineActivityInfoModel
    {
        OfflineActivityInfoData m_OfflineActivityInfoData;

        bool m_IsCommited;                      //活动是否已经提交

        public OfflineActivityInfoModel()
        {

        }

        public void Clear()
        {
            //线下活动信息
            m_OfflineActivityInfoData = null;

            m_IsCommited = false;
        }

        /// <summary>
        /// 设置线下活动信息
        /// </summary>
        public void SetOfflineActivityInfoData(OfflineActivityInfoData offlineActivityInfoData)
        {
            // Keeps the reference that is passed in, so later changes to that object show through
            // the getter.
            m_OfflineActivityInfoData = offlineActivityInfoData;
        }

        /// <summary>
        /// 线下活动信息
        /// </summary>
        public OfflineActivityInfoData GetOfflineActivityInfoData()
        {
            return m_OfflineActivityInfoData;
        }


        /// <summary>
        ///  设置是否报名
        /// </summary>
        /// <param name="isCommited"></param>
        public void SetSubmitState(bool isCommited)
        {
            // The proxy sets this from the activity data's participation flag and from the result
            // of a submission.
            m_IsCommited = isCommited;
        }

        /// <summary>
        ///  是否已报名
        /// </summary>
        /// <returns></returns>
        public bool GetSubmitState()
        {
            return m_IsCommited;
        }
    }
}
