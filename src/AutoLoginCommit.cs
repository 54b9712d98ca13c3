/*
 * Persists the signed-in user's account type and account in PlayerPrefs so a later launch can log
 * in again, and reads back or clears that record. SaveUserData copies the current user from
 * GlobalUserBaseInfo and writes name, sex and head image URL only for the Facebook account type.
 * GetFaceBookData fills a UserLoginInfo from those same keys. ClearUserData blanks them and resets
 * the stored type to USER_TYPE_INVALID.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Gaple;
using Gaple.Table;
using ObdaVel.Public;
using ObdaVel.Login;

public class AutoLoginCommit
{
    public AutoLoginCommit() { }
    private static readonly AutoLoginCommit _instance = new AutoLoginCommit();
    public static AutoLoginCommit GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// PlayerPrefs key for the login type, stored as an int; the other keys are string literals in
    /// the methods below.
    /// </summary>
    static string _dataKey = "AutoLoginType";
    int _getLoginType()
    {
        // PlayerPrefs.GetInt returns 0 when the key was never set, so a fresh install yields the
        // UserAccountType whose value is 0.
        int type = PlayerPrefs.GetInt(_dataKey);
        return type;
    }

    void _setLoginType(int type)
    {
        PlayerPrefs.SetInt(_dataKey,type);
    }
    //类型访问保存数据
    public UserAccountType GetAutoLoginType()
    {
        int tmpType = _getLoginType();
        return (UserAccountType)tmpType;
    }
    //保存
    public void SaveUserData()
    {
        ObdaVel.Personal.UserBaseInfo userInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
        _setLoginType((int)userInfo.userType);
        PlayerPrefs.SetString("account", userInfo.userAccount);
        if (userInfo.userType == UserAccountType.USER_TYPE_FACEBOOK)
        {
            PlayerPrefs.SetString("username", userInfo.userName);
            PlayerPrefs.SetString("sex", Convert.ToString(userInfo.userSex));
            PlayerPrefs.SetString("headUrl", userInfo.userImgUrl);
        }
    }

    public void GetFaceBookData(UserLoginInfo userInfo)
    {
        if (userInfo == null)
        {
            return;
        }
        // Any stored value other than exactly "Female" maps to Male, including the empty string
        // that ClearUserData leaves.
        if (PlayerPrefs.GetString("sex").Equals("Female"))
        {
            userInfo.Sex = UserSex.Female;
        }
        else
        {
            userInfo.Sex = UserSex.Male;
        }
        userInfo.AccountId = PlayerPrefs.GetString("account");
        userInfo.Name = PlayerPrefs.GetString("username");
        userInfo.ImageUrl = PlayerPrefs.GetString("headUrl");
    }

    public void ClearUserData()
    {
        int tmpType = _getLoginType();
        // Profile keys are blanked only for the Facebook type, matching SaveUserData, which writes
        // them only for that type; the type must be read before the reset below overwrites it.
        if (tmpType == (int)UserAccountType.USER_TYPE_FACEBOOK)
        {
            PlayerPrefs.SetString("username", string.Empty);
            PlayerPrefs.SetString("sex", string.Empty);
            PlayerPrefs.SetString("headUrl", string.Empty);
        }
        _setLoginType((int)UserAccountType.USER_TYPE_INVALID);
        PlayerPrefs.SetString("account", string.Empty);
    }
}
