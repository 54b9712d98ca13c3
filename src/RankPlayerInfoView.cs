/*
 * A popup with one ranked player's details and actions. SetInfo keeps the given RankBaseInfo and
 * fills name, current chips, head, sex icon, add-friend button state and, while the player is in a
 * game, a localized room line. The add-friend button sends a request through the friends HTTP
 * service, and RefreshAfterAddFriend then marks the player as a friend. The gift button dispatches
 * store events whose entry status differs for another player and for the local user. DestroyPanel
 * returns the view to the pool and plays the close animation.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Rank;
using UnityEngine;
using UnityEngine.UI;

public class RankPlayerInfoView : ObdavelEventView
{
    public Text textUserName;
    public Sprite sprMale;
    public Sprite sprFemale;
    public CircleImage imgHead;
    public Image imgUserSex;
    public Text textUserChips;
    public Button btnAddFriend;
    public GameObject m_TxRoomInfo;

    /// <summary>
    /// This holds a default instance until SetInfo replaces it. SetInfo stores the caller's
    /// reference, so RefreshAfterAddFriend also changes the object that was passed in.
    /// </summary>
    RankBaseInfo _rankInfo = new RankBaseInfo();

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public ISceneStatus sceneStatus{ get; set;}

    public void SetInfo(RankBaseInfo info)
    {
        _rankInfo = info;

        //set name
        if (textUserName)
        {
            textUserName.text = FormatUtility.GetOmitedName(_rankInfo.m_cUserName);
        }

        //set chips
        if (textUserChips)
        {
            // This shows the player's current chips, not the ranking chip total shown in the list
            // row.
            textUserChips.text = FormatUtility.GetFormatOmitChipsNum(_rankInfo.m_nCurChips, true);
        }

        //set head
        if (imgHead)
        {
            ImageHelper.Instance.updateUserHeadCirclrImage(imgHead, _rankInfo.m_nUserImgId, Convert.ToInt32(_rankInfo.m_nUserId.ToString()), _rankInfo.m_cUserImgUrl);
        }

        //set sex
        if (imgUserSex && sprMale && sprFemale)
        {
            // 0 selects the male sprite and 1 the female sprite. Any other value keeps whatever
            // sprite the image already had.
            if (_rankInfo.m_nUserSex == 0)
            {
                imgUserSex.sprite = sprMale;
                imgUserSex.SetNativeSize();
            }
            else if (_rankInfo.m_nUserSex == 1)
            {
                imgUserSex.sprite = sprFemale;
                imgUserSex.SetNativeSize();
            }
        }

        //set add friend state
        if (btnAddFriend)
        {
            // Only 0 counts as "not a friend" and enables the button; every other value disables
            // it.
            if (_rankInfo.m_nIsFriend == 0)
            {//非好友状态
                btnAddFriend.interactable = true;
            }
            else
            {//好友状态
                btnAddFriend.interactable = false;
            }
        }

        //set userInfo active state
        if (m_TxRoomInfo)
        {
            // The room line is visible only for the PLAYING state. The room id and formatted blind
            // fill the localized "Rank.RankPlayerRoomInfo" template in that order.
            if ((int)ERankUserStatus.PLAYING == _rankInfo.m_nUserState)
            {
                m_TxRoomInfo.SetActive(true);
                Text roomInfo = m_TxRoomInfo.GetComponent<Text>();
                if (roomInfo)
                {
                    string[] param = new string[2] { Convert.ToString(_rankInfo.m_nRoomId), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(_rankInfo.m_nRoomBlind), true) };
                    roomInfo.text = Language.Instance.getStringWithVct("Rank.RankPlayerRoomInfo", param);
                }
            }
            else
            {
                m_TxRoomInfo.SetActive(false);
            }
        }
    }

    public void ClickAddFriendBtn()
    {
        // The user id is narrowed to int for the request.
        Singleton<FriendsSystemHttpService>.Instance.RequestAddFriend(Convert.ToInt32(_rankInfo.m_nUserId));
    }

    public void OnClickGiftBtn()
    {
        // The check compares against the local user's id to choose between gifting another player
        // and opening one's own gift store.
        if (_rankInfo.m_nUserId != GlobalUserBaseInfo.GetInstance().GetUserInfo().userID)
        {
            ObdaVel.FriendsSystem.FriendsBaseInfo friend = new ObdaVel.FriendsSystem.FriendsBaseInfo();
            friend.user_id = _rankInfo.m_nUserId;
            // The target friend and the entry status are dispatched before the open-store event.
            g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Send_Friend_Info, friend);
            g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_FriendSystem);
            g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }
        else
        {
            // For one's own profile, the entry status depends on the current scene. In any other
            // scene no status is dispatched, but the store still opens.
            switch (sceneStatus.CurrentScene)
            {
                //大厅入口
                case SceneType.SCENE_LOBBY:
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Lobby);
                    break;
                //牌局入口
                case SceneType.SCENE_TABLE:
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Table);
                    break;
            }
            g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }
    }

    //刷新界面状态，添加好友按钮不可点击 
    public void RefreshAfterAddFriend()
    {
        // The cached data is updated so later reads treat this player as a friend.
        _rankInfo.m_nIsFriend = 1;
        if (btnAddFriend)
        {
            btnAddFriend.interactable = false;
        }
    }

    public void DestroyPanel()
    {
        // The view is returned to the pool before the close animation starts.
        m_manager.CloseView(PoolViewType.Rank_PlayerInfo_View);
        PlayCloseAnim();
    }
}
