/*
 * Keeps the player's own UserBaseInfo for the guidance flow: a setter replaces it and a getter
 * returns it, starting from a freshly built default instance.
 */
using UnityEngine;

using Personal = ObdaVel.Personal;

namespace ObdaVel.RummyGuidance
{
    /// <summary>
    /// Model数据层的类:主要负责所有数据层相关的业务处理
    /// </summary>
    public class RummyGuidanceModel : IRummyGuidanceModel
    {
		/// <summary>玩家自己的全部信息</summary>
		private Personal.UserBaseInfo selfInfo = new Personal.UserBaseInfo();

        public RummyGuidanceModel()
        {
        }

		/// <summary>玩家自己的全部信息</summary>
		public void SetGuidanceSelfUserInfo(Personal.UserBaseInfo info)
		{
			selfInfo = info;
		}
		/// <summary>玩家自己的全部信息</summary>
		public Personal.UserBaseInfo GetGuidanceSelfUserInfo()
		{
			return selfInfo;
		}
    }
}
