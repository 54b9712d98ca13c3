/*
 * Declares read access to the user's id, name and chip count, chips as ulong.
 */
using UnityEngine;

namespace Gaple.Table
{
    public interface IUserBaseInfoModel
    {
        int GetUserId();
        string GetUserName();
        ulong GetUserChips();
    }
}
