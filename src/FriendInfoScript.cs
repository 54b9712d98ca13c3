/*
 * Shows one friend as a row in the friends list and handles taps on it. ShowFriendInfoScript
 * stores the friend and fills the head image, name, chips, status and sex icon, while _resetRect
 * switches the row into delete layout. Tapping the row stores the friend in the model and opens
 * the info popup; deleting animates the row and both dispatches and sends the delete.
 * RequestOnlineStateCallBack either follows a friend who is already playing or lets JudgeBlind
 * check the user's chips against the table's carry limits.
 */
using System;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using Obdavel.Lobby;
using ObdaVel;
using ObdaVel.DCenter;
using ObdaVel.FriendsSystem;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.OnlineState;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.UI;
using UnityEngine;
using UnityEngine.UI;

public class FriendInfoScript : EventView
{
    public CircleImage goHeadImage;
    public Image imgSex;
    public Sprite _sprMale;
    public Sprite _sprFemale;
    public Text textCoins;
    public Text Buta;
    public Text text_Name;
    public GameObject FB_Friend;
    public GameObject goButton_Delete;
    public GameObject goListBg;
    public FriendsBaseInfo _friendsBaseInfo;
    public GameObject goButtonClick;
    public RectTransform rectButtonClickMask;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public IFriendsListDataModel m_model { get; set; }

    private IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();

    /// <summary>
    /// Overwritten by each successful online-state callback.
    /// </summary>
    private OnlineStateInfo onlineStateInfo = new OnlineStateInfo();

    private void JudgeBlind()
    {
        var userChips = m_model.GetUserTotalchips();
        var minBlind = m_model.GetMinCarryBlind(_friendsBaseInfo.small_blind);
        var maxBlind = m_model.GetMaxCarryBlind(_friendsBaseInfo.small_blind);
        // Joining needs a non-zero minimum, chips at or above it, and chips at or below the
        // maximum unless the maximum is 0. For example, with min 1000 and max 50000, 20000 chips
        // joins, 500 gets the less-chips tip and 60000 gets the more-chips tip.
        if ((userChips <= maxBlind || maxBlind == 0) && userChips >= minBlind && minBlind != 0)
        {
            LoadingHelper.Instance.ShowNormalLoading(string.Empty, true, null, null, 15);
            LobbyControlHelper.Instance.LobbyGotoTable(g_dispatcher, _friendsBaseInfo.playing_room_id,
                _friendsBaseInfo.game_host);
        }
        else
        {
            g_dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, true);
            // Any refusal where the chips are not below the minimum shows the more-chips tip; this
            // includes an exceeded maximum and a zero minimum with non-negative chips.
            if (userChips < minBlind)
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.FriendsSystemLessChips"),
                    CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn);
            else
            {
                TipsHelper.Instance.ShowTips(
                    Language.Instance.getStringWithKey("CommonTips.FriendsSystemMoreChips"),
                    CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn);
            }
        }
    }

    private void RequestOnlineStateCallBack(int errCode, JsonInterface info)
    {
        // A non-zero error code only dispatches the input-state event, with no tip or navigation.
        if (errCode == 0)
        {
            onlineStateInfo = (info as OnlineStateInfo);
            // A friend who is already playing is followed to the room and host from the fresh
            // online state rather than the cached friend info, and JudgeBlind's chip limits are
            // skipped.
            if (onlineStateInfo.LastOnlineState == UserActivityStatus.UserPlaying)
            {
                LoadingHelper.Instance.ShowNormalLoading(string.Empty, true, null, null, 15);
                LobbyControlHelper.Instance.LobbyGotoTable(g_dispatcher, onlineStateInfo.RoomId,
                    onlineStateInfo.GameHost);
                var seq = DOTween.Sequence();
                // The already-in-game tip appears 2 seconds after the table switch starts.
                seq.AppendInterval(2.0f).AppendCallback(() =>
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.AlreadyInGame"),
                        CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn);
                });
            }
            else
            {
                JudgeBlind();
            }
        }
        else
        {
            g_dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, true);
        }
    }

    public void OnClickListBg()
    {
        if (gameObject.activeSelf)
        {
            m_model.SetCurClickFriendData(_friendsBaseInfo);
            GameObject friends_system_obj = LoadResourcePrefabHelper.Instance().LoadPrefab(
                PrefabName.Friend_Pop_Info_Name, PrefabName.Friends_System_Path, ResourceType.Dynamic, true,
                null);
            // AddView hands the new popup to the context for mediation.
            m_context.AddView(friends_system_obj.GetComponent<FriendsInfoPopView>());
        }
    }

    public void ClickDeleteButton(GameObject go)
    {
        // The row's click button stays disabled after this; only the delete button is re-enabled.
        if (goButtonClick != null)
            goButtonClick.GetComponent<Button>().enabled = false;
        var btn = goButton_Delete.GetComponent<Button>();
        if (null != btn)
        {
            btn.enabled = false;
            // The delete button comes back after 0.51 s, which blocks repeated taps during that
            // interval.
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.51f).AppendCallback(()=>{
                btn.enabled = true;
            });
        }
        GetComponent<Animation>().Play();
        // The delete is dispatched with the raw user id and sent over HTTP with the id converted
        // to int, and then the delete state is set to true.
        g_dispatcher.Dispatch(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND, _friendsBaseInfo.user_id);
        Singleton<FriendsSystemHttpService>.Instance.RequestDeleteFriend(Convert.ToInt32(_friendsBaseInfo.user_id));
        g_dispatcher.Dispatch(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_STATE, true);
    }

    public void ShowFriendInfoScript(bool isDeleted, FriendsBaseInfo _friendsInfo)
    {
        _resetRect(isDeleted);
        _friendsBaseInfo = _friendsInfo;
        // user_id is converted to int through a string, so an id that is not a number in int range
        // throws here.
        ImageHelper.Instance.updateUserHeadCirclrImage(goHeadImage, _friendsBaseInfo.user_image_id,
            Convert.ToInt32(_friendsBaseInfo.user_id.ToString()), _friendsBaseInfo.head_url,
            null, "user_head_img_");
        text_Name.text = FormatUtility.GetOmitedName(_friendsInfo.user_name);
        textCoins.text = FormatUtility.GetFormatOmitChipsNum(_friendsInfo.user_chips, true);
        if (FB_Friend != null)
        {
            // The badge shows only when is_fb_friend equals 1; the badge object itself is
            // optional.
            var show_facebook = _friendsBaseInfo.is_fb_friend == 1 ? true : false;
            FB_Friend.SetActive(show_facebook);
        }
        // Status 2 or 3 shows on-game with the small blind, status 1 shows on-lobby, and any other
        // value shows offline.
        if (_friendsInfo.online_status == 2 ||
            _friendsInfo.online_status == 3)
        {
            Buta.text = Language.Instance.getStringWithKey("FriendState.OnGame") + ":" +
                        FormatUtility.GetFormatOmitChipsNum(_friendsInfo.small_blind, true);
        }
        else if (_friendsInfo.online_status == 1)
        {
            Buta.text = Language.Instance.getStringWithKey("FriendState.OnLobby");
        }
        else
        {
            Buta.text = Language.Instance.getStringWithKey("FriendState.OffGame");
        }
        // Sex 0 picks the male sprite and every other value picks the female one; SetNativeSize
        // then resizes the icon to match that sprite.
        if (_friendsInfo.user_sex == 0)
        {
            imgSex.sprite = _sprMale;
            imgSex.SetNativeSize();
        }
        else
        {
            imgSex.sprite = _sprFemale;
            imgSex.SetNativeSize();
        }
    }

    private void _resetRect(bool isDeleted)
    {
        goButton_Delete.SetActive(isDeleted);
        var rect = goListBg.GetComponent<RectTransform>();
        var rectSize = rect.sizeDelta;
        // Delete mode sets a fixed width and fixed x positions. Passing false keeps the current
        // values, so leaving delete mode only hides the button and does not restore the layout.
        rectSize.x = isDeleted ? 792 : rectSize.x;
        rect.sizeDelta = rectSize;
        var rectPos = (Vector2) rectButtonClickMask.localPosition;
        rectPos.x = isDeleted ? -396 : rectPos.x;
        rectButtonClickMask.localPosition = rectPos;
        rect = goButton_Delete.GetComponent<RectTransform>();
        rectPos = (Vector2) rect.localPosition;
        rectPos.x = isDeleted ? -393.1f : rectPos.x;
        rect.localPosition = rectPos;
    }

    private void Destroy()
    {
        // This resolves to Unity's static Object.Destroy(Object) overload, not to this
        // parameterless method, so it does not recurse.
        Destroy(gameObject);
    }
};
