/*
 * Exposes the local user's id, name and total chips by reading the global user info singleton on
 * every call, so nothing is cached here; the id is cast from userID to int.
 */
using ObdaVel.Public;

namespace Gaple.Table
{
    public class UserBaseInfoModel : IUserBaseInfoModel
    { 
        public UserBaseInfoModel()
        { 
        }
        public int GetUserId()
        {
            return (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
        }
        public string GetUserName()
        {
            return GlobalUserBaseInfo.GetInstance().GetUserInfo().userName;
        }
        public ulong GetUserChips()
        {
            return GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips;
        }
    }
}
