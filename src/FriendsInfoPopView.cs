/*
 * Shows the friend currently selected in the friends list model and lets the player follow that
 * friend into a game or send them a gift. On Start it reads the selected friend from the model and
 * fills the text and image fields. The follow button sends the input-state event with false, then
 * requests an online state. The callback either goes straight to a table or checks the friend's
 * blind limits in JudgeBlind. Closing plays a close animation when one exists and unloads the
 * prefab once it ends.
 */
using System;
using ObdaVel.FriendsSystem;
using ObdaVel.OnlineState;
using Obdavel.Lobby;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.UI;
using UnityEngine;
using UnityEngine.UI;

public class FriendsInfoPopView : EventView
{
  #pragma warning disable 649
  public Text textUserId;
  public Text textUserName;
  #pragma warning restore 649
  #pragma warning disable 649
  public Sprite sprMale;
  #pragma warning restore 649
  #pragma warning disable 649
  public Sprite sprFemale;
  #pragma warning restore 649
  #pragma warning disable 649
  public CircleImage imgHead;
  #pragma warning restore 649
  #pragma warning disable 649
  public Image imgUserSex;
  #pragma warning restore 649
  #pragma warning disable 649
  public Text textUserChips;
  #pragma warning restore 649
  #pragma warning disable 649
  public Text textUserLevel;
  #pragma warning restore 649
  #pragma warning disable 649
  public Text textTotalWinRounds;
  #pragma warning restore 649
  #pragma warning disable 649
  public Text textTotalRounds;
  #pragma warning restore 649
  #pragma warning disable 649
  public Text textWinRate;
  #pragma warning restore 649
  #pragma warning disable 649
  public GameObject goTrace;
  #pragma warning restore 649
  /// <summary>
  /// Start replaces this with the model's selected friend; the initial instance keeps the field
  /// non-null until then.
  /// </summary>
  private FriendsBaseInfo _friendInfo = new FriendsBaseInfo();
  /// <summary>
  /// Replaced by the response when the online-state request succeeds.
  /// </summary>
  private OnlineStateInfo onlineStateInfo = new OnlineStateInfo();

  [Inject(ContextKeys.CONTEXT_DISPATCHER)]
  public IEventDispatcher g_dispatcher { get; set; }

  [Inject]
  public IFriendsListDataModel m_model { get; set; }

  protected override void Start()
  {
    this._friendInfo = this.m_model.GetCurClickFriendData();
    // With no selected friend in the model, every field keeps its prefab value.
    if (this._friendInfo == null)
      return;
    this._ShowFriendInfo();
  }

  private void _ShowFriendInfo()
  {
    this.textUserId.text = this._friendInfo.user_id.ToString();
    this.textUserName.text = FormatUtility.GetOmitedName(this._friendInfo.user_name);
    this.textUserChips.text = FormatUtility.GetFormatOmitChipsNum(this._friendInfo.user_chips, true, 2);
    this.textUserLevel.text = string.Format("Lv.{0}", this._friendInfo.user_level);
    // The head image is resolved from the image id, the numeric user id and the head URL, with the
    // prefix user_head_img_.
    ImageHelper.Instance.updateUserHeadCirclrImage(this.imgHead, this._friendInfo.user_image_id, Convert.ToInt32(this._friendInfo.user_id.ToString()), this._friendInfo.head_url, null, "user_head_img_");
    // For any sex value other than Male or Female, the sex icon keeps its current sprite.
    if (this._friendInfo.user_sex == UserSex.Male)
    {
      this.imgUserSex.sprite = this.sprMale;
      this.imgUserSex.SetNativeSize();
    }
    else if (this._friendInfo.user_sex == UserSex.Female)
    {
      this.imgUserSex.sprite = this.sprFemale;
      this.imgUserSex.SetNativeSize();
    }
    this.textTotalWinRounds.text = FormatUtility.GetFormatOmitChipsNum(this._friendInfo.user_max_winpot, true, 2);
    // Total rounds is wins plus losses, and the same sum is the win-rate denominator below.
    this.textTotalRounds.text = (this._friendInfo.user_total_win_rounds + this._friendInfo.user_total_lose_rounds).ToString();
    // The zero check avoids dividing by zero for a friend with no rounds. For example, 30 wins and
    // 70 losses pass 0.3 to GetWinRate with 2 as its last argument, while 0 rounds show 0%.
    if (this._friendInfo.user_total_win_rounds + this._friendInfo.user_total_lose_rounds != 0U)
      this.textWinRate.text = FormatUtility.GetWinRate((float) this._friendInfo.user_total_win_rounds / (float) (this._friendInfo.user_total_win_rounds + this._friendInfo.user_total_lose_rounds), 2);
    else
      this.textWinRate.text = "0%";
  }

  public void ClickTraceBtn(GameObject go)
  {
    // Each path after this that does not lead to a table sends the same event again with true.
    this.g_dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, false);
    new OnlineStateHelper().RequestOnlineState(new HttpCommonCallback(this.RequestOnlineStateCallBack));
  }

  private void JudgeBlind()
  {
    ulong userTotalchips = this.m_model.GetUserTotalchips();
    ulong carryBlind1 = this.m_model.GetMinCarryBlind(this._friendInfo.small_blind);
    ulong carryBlind2 = this.m_model.GetMaxCarryBlind(this._friendInfo.small_blind);
    // Joining needs a nonzero minimum carry, chips at or above it, and chips at or under the
    // maximum, unless the maximum is 0, which sets no upper bound. With a minimum of 1000 and a
    // maximum of 50000, 20000 chips join the friend's room and host, while 500 or 60000 fall
    // through to a tip.
    if ((userTotalchips <= carryBlind2 || carryBlind2 == 0UL) && userTotalchips >= carryBlind1 && carryBlind1 != 0UL)
    {
      LoadingHelper.Instance.ShowNormalLoading(string.Empty, true, null, null, 15f);
      LobbyControlHelper.Instance.LobbyGotoTable(this.g_dispatcher, this._friendInfo.playing_room_id, this._friendInfo.game_host);
      return;
    }
    this.g_dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, true);
    // Chips below the minimum get the less-chips tip, and every other failed check gets the
    // more-chips tip.
    if (userTotalchips < carryBlind1)
      TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.FriendsSystemLessChips"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
    else
      TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.FriendsSystemMoreChips"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
  }

  private void RequestOnlineStateCallBack(int errCode, JsonInterface info)
  {
    if (errCode == 0)
    {
      this.onlineStateInfo = info as OnlineStateInfo;
      // A playing state sends the player to the room and host named in the response rather than
      // the friend's, then shows the already-in-game tip.
      if (this.onlineStateInfo.LastOnlineState == UserActivityStatus.UserPlaying)
      {
        LoadingHelper.Instance.ShowNormalLoading(string.Empty, true, null, null, 15f);
        LobbyControlHelper.Instance.LobbyGotoTable(this.g_dispatcher, this.onlineStateInfo.RoomId, this.onlineStateInfo.GameHost);
        // The tip waits 2 seconds, so it appears after the loading overlay has started.
        DOTween.Sequence().AppendInterval(2f).AppendCallback(() => TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.AlreadyInGame"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f));
      }
      else
        this.JudgeBlind();
    }
    else
      this.g_dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, true);
  }

  public void OnClickGiftBtn()
  {
    // The recipient and the entry source are dispatched before the store opens, so the store has
    // both when it appears.
    this.g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Send_Friend_Info, this._friendInfo);
    this.g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_FriendSystem);
    this.g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
  }

  public void DestroyPanel()
  {
    Animation component = this.GetComponent<Animation>();
    // Without an Animation component the method returns and the panel stays loaded.
    if (null == component)
      return;
    AnimationClip clip = component.GetClip("PopupWindow_Appear_Close");
    if (null == clip)
    {
      LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
    }
    else
    {
      component.Play("PopupWindow_Appear_Close");
      // Unloading waits for the clip's length, so the close animation finishes first.
      DOTween.Sequence().AppendInterval(component["PopupWindow_Appear_Close"].length).AppendCallback(() => LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject));
    }
  }
}
