/*
 * Holds static, process-wide award state: flags for register, login, activity and sign-in awards,
 * plus a login-award countdown value, all shared by every reader.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItemData
{
    public static bool isRegisterAwardReady = false;
    public static bool isLoginAwardReady = false;
    public static bool isLoginAwardEnd = false;
    public static bool isActivityAwardReady = false;
    public static bool isHasNewActivity = false;
    public static bool isSignInAwardReady = false;
    public static bool isHasRegisterAward = false;

    public static int LoginAwardCountDownTimeBackGround = -1;

    /// <summary>
    /// Reset puts each field it assigns back to its starting value: false for the flags, -1 for the
    /// countdown.
    /// </summary>
    public static void Reset()
    {
        isHasRegisterAward = false;
        isRegisterAwardReady = false;
        isLoginAwardReady = false;
        isLoginAwardEnd = false;
        isHasNewActivity = false;
        isSignInAwardReady = false;
        LoginAwardCountDownTimeBackGround = -1;
    }
}
