/*
 * Resolves a sound for a given AudioType, preferring a clip assigned in the Unity inspector and
 * otherwise loading one by name from an asset path. GetAudioClip first maps the enum value to one
 * of the serialized clip fields. If that gives nothing, because the case fell to default or the
 * matched field was left unassigned, it builds a path from AudioPath and the enum's name and asks
 * AssetsLodHelper for an AudioClip there.
 */
using UnityEngine;
using Gaple;
using ObdaVel.Main;

public class AudioClipController : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned clips for shared UI sounds. Leaving any of them empty is allowed, because
    /// GetAudioClip then loads the clip from AudioPath instead.
    /// </summary>
    public AudioClip acCommon_Click;
    public AudioClip acCommon_Click_Big;
    public AudioClip acCommon_ClosePopWindow;
    public AudioClip acCommon_DeleteItem;
    public AudioClip acCommon_EruptChips;
    public AudioClip acCommon_GetChips;
    public AudioClip acCommon_LoginAwardRoll;
    public AudioClip acCommon_OpenAwardPop;
    public AudioClip acCommon_OpenPopWindow;
    public AudioClip acCommon_SwitchTabBtn;
    public AudioClip acCommon_Upgrade;

    public AudioClip acLogin_LoginBtnClick;

    /// <summary>
    /// Clips for card-table events. Field names do not always match their AudioType case:
    /// Table_ChestBoxPop resolves to acTable_ChestBox and Table_TimeDowm to acTable_TimeDown, so
    /// renaming either side means updating the switch.
    /// </summary>
    public AudioClip acTable_AddFriend;
    public AudioClip acTable_AddFriendComplete;
    public AudioClip acTable_Beer;
    public AudioClip acTable_Bomb;
    public AudioClip acTable_Bucket;
    public AudioClip acTable_ChestBox;
    public AudioClip acTable_CreatJoker;
    public AudioClip acTable_DealCards;
    public AudioClip acTable_DeclarePokerPoker;
    public AudioClip acTable_EnterRoom;
    public AudioClip acTable_FinalReport_Lose;
    public AudioClip acTable_FinalReport_Win;
    public AudioClip acTable_FlopFirstPoker;
    public AudioClip acTable_GameBegin;
    public AudioClip acTable_GetPoker;
    public AudioClip acTable_Kiss;
    public AudioClip acTable_PostPoker;
    public AudioClip acTable_PostPokerTip;
    public AudioClip acTable_Rose;
    public AudioClip acTable_Tomato;
    public AudioClip acTable_WinnerPop;
    public AudioClip acTable_TimeDown;
    public AudioClip acTable_Drop;
    /// <summary>
    /// Prefix for the fallback load path. The enum name is appended directly, so the trailing slash
    /// must stay; for example, Common_Upgrade becomes Audio/Common_Upgrade.
    /// </summary>
    private string AudioPath = "Audio/";

    public AudioClip GetAudioClip(AudioType type)
    {
        AudioClip ac = null;
        // Each case only copies a field reference, and loading is left to the fallback below.
        switch (type)
        {
            case AudioType.Common_Click:
                ac = acCommon_Click;
                break;
            case AudioType.Common_Click_Big:
                ac = acCommon_Click_Big;
                break;
            case AudioType.Common_ClosePopWindow:
                ac = acCommon_ClosePopWindow;
                break;
            case AudioType.Common_DeleteItem:
                ac = acCommon_DeleteItem;
                break;
            case AudioType.Common_EruptChips:
                ac = acCommon_EruptChips;
                break;
            case AudioType.Common_GetChips:
                ac = acCommon_GetChips;
                break;
            case AudioType.Common_LoginAwardRoll:
                ac = acCommon_LoginAwardRoll;
                break;
            case AudioType.Common_OpenAwardPop:
                ac = acCommon_OpenAwardPop;
                break;
            case AudioType.Common_OpenPopWindow:
                ac = acCommon_OpenPopWindow;
                break;
            case AudioType.Common_SwitchTabBtn:
                ac = acCommon_SwitchTabBtn;
                break;
            case AudioType.Common_Upgrade:
                ac = acCommon_Upgrade;
                break;
            case AudioType.Login_LoginBtnClick:
                ac = acLogin_LoginBtnClick;
                break;
            case AudioType.Table_AddFriend:
                ac = acTable_AddFriend;
                break;
            case AudioType.Table_AddFriendComplete:
                ac = acTable_AddFriendComplete;
                break;
            case AudioType.Table_Beer:
                ac = acTable_Beer;
                break;
            case AudioType.Table_Bomb:
                ac = acTable_Bomb;
                break;
            case AudioType.Table_Bucket:
                ac = acTable_Bucket;
                break;
            case AudioType.Table_ChestBoxPop:
                ac = acTable_ChestBox;
                break;
            case AudioType.Table_CreatJoker:
                ac = acTable_CreatJoker;
                break;
            case AudioType.Table_DealCards:
                ac = acTable_DealCards;
                break;
            case AudioType.Table_DeclarePokerPoker:
                ac = acTable_DeclarePokerPoker;
                break;
            case AudioType.Table_EnterRoom:
                ac = acTable_EnterRoom;
                break;
            case AudioType.Table_FinalReport_Lose:
                ac = acTable_FinalReport_Lose;
                break;
            case AudioType.Table_FinalReport_Win:
                ac = acTable_FinalReport_Win;
                break;
            case AudioType.Table_FlopFirstPoker:
                ac = acTable_FlopFirstPoker;
                break;
            case AudioType.Table_GameBegin:
                ac = acTable_GameBegin;
                break;
            case AudioType.Table_GetPoker:
                ac = acTable_GetPoker;
                break;
            case AudioType.Table_Kiss:
                ac = acTable_Kiss;
                break;
            case AudioType.Table_PostPoker:
                ac = acTable_PostPoker;
                break;
            case AudioType.Table_PostPokerTip:
                ac = acTable_PostPokerTip;
                break;
            case AudioType.Table_Rose:
                ac = acTable_Rose;
                break;
            case AudioType.Table_Tomato:
                ac = acTable_Tomato;
                break;
            case AudioType.Table_WinnerPop:
                ac = acTable_WinnerPop;
                break;
            case AudioType.Table_TimeDowm:
                ac = acTable_TimeDown;
                break;
            case AudioType.Table_Drop:
                ac = acTable_Drop;
                break;
            // Enum values without a case of their own land here and always go through the
            // path-based fallback.
            default:
                ac = null;
                break;
        }
        // Uses UnityEngine.Object equality, so a reference to a destroyed clip also counts as
        // missing, not just an unassigned field.
        if (null == ac)
        {
            // The path uses the enum name as written, not the field name, so Table_TimeDowm looks
            // for Audio/Table_TimeDowm and Table_ChestBoxPop for Audio/Table_ChestBoxPop. The
            // loaded clip is returned but never stored back into the field, so every call for an
            // unassigned sound asks the helper again.
            string path = AudioPath + type.ToString();
            ac = AssetsLodHelper.Instance().LoadAsset<AudioClip>(path);
            return ac;
        }
        return ac;
    }
}
