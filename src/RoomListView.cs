/*
 * Drives the room-list screen. Start builds a tab control over the level tabs and selects the
 * model's default level. It then fills in player counts, the user's name and coins, and, when the
 * screen is opened from the activity center, moves the selection to a tab holding a room the
 * player's chips qualify for. Tab selection swaps content panels with a directional slide
 * animation and places "this room" tip markers on eligible rooms. Room buttons dispatch a
 * blind-match request carrying the level and slot index. _initTab must run before OnEnter, because
 * UpdateRoomListEffect calls SetSelectedTab on m_tabs.
 */
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using ObdaVel;
using ObdaVel.GameCfg;
using ObdaVel.Lobby;
using ObdaVel.Lobby.Room;
using ObdaVel.Main;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.UI;
using UnityEngine;
using UnityEngine.UI;

public class RoomListView : EventView
{
  /// <summary>
  /// Tip markers, created lazily by RefreshRoomLingTips and indexed by room slot; the same markers
  /// are reparented when the level changes.
  /// </summary>
  private List<GameObject> goTipThisRoomList = new List<GameObject>();
  public GameObject goShop;
  /// <summary>
  /// Taken from this GameObject in _initTab, or added there if none exists.
  /// </summary>
  private BaseTabControl m_tabs;
  public GameObject goTabOne;
  public GameObject goTabTwo;
  public GameObject goTabThree;
  /// <summary>
  /// Content panels in the same order as m_arrTabList; _onClickRoomListTabBtn indexes it up to
  /// m_arrTabList.Count, so it needs at least that many entries.
  /// </summary>
  public List<GameObject> m_arrTabBtnContent;
  public GameObject goStoreDiscount;
  /// <summary>
  /// Room slot objects for each level, indexed like that level's room config list and the click
  /// handlers; each slot's parent holds the bet text, the people count and the tip marker.
  /// </summary>
  public GameObject[] goTabOneChilds;
  public GameObject[] goTabTwoChilds;
  public GameObject[] goTabThreeChilds;
  public Text textName;
  public Text textCoin;
  /// <summary>
  /// Only non-null tabs are added, in the order one, two, three, so a missing tab shifts the later
  /// tabs down one index.
  /// </summary>
  private List<GameObject> m_arrTabList = new List<GameObject>();

  public RoomListView()
  {
  }

  [Inject(ContextKeys.CONTEXT_DISPATCHER)]
  public IEventDispatcher g_dispatcher { get; set; }

  [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
  public IEventDispatcher m_crossDispatcher { get; set; }

  [Inject(ContextKeys.CONTEXT)]
  public IContext m_context { get; set; }

  [Inject]
  public IDialogPoolManager m_manager { get; set; }

  [Inject]
  public IRoomModel m_model { get; set; }

  /// <summary>
  /// The tab control must exist before OnEnter, because UpdateRoomListEffect may select a tab on
  /// it.
  /// </summary>
  protected override void Start()
  {
    base.Start();
    this._initTab();
    this.OnEnter();
  }

  /// <summary>
  /// Plays the entrance animation if there is one, refreshes the header data, then may move the tab
  /// selection when the screen is opened from the activity center.
  /// </summary>
  public void OnEnter()
  {
    Animation component = ((Component) this).GetComponent<Animation>();
    if ((Object) null != (Object) component)
      component.Play();
    this._Init();
    // Only the title count is read from these titles, as the number of levels to scan.
    Dictionary<RoomLevel, string> roomLevelTitle = GameCfgMgr.GetInstance().GetRoomLevelTitle();
    Dictionary<RoomLevel, List<RoomCfgData>> roomCfgInfo = GameCfgMgr.GetInstance().GetRoomCfgInfo();
    this.UpdateRoomListEffect(roomLevelTitle, roomCfgInfo);
  }

  private void _Init()
  {
    // A null result leaves the player counts as they are.
    Dictionary<RoomLevel, List<int>> byLevel = this.m_model.GetPlayerCountSortedByLevel();
    if (byLevel != null)
      this.UpdatePlayerCount(byLevel);
    string userName = this.m_model.GetUserName();
    this.textName.text = FormatUtility.GetOmitedName(userName);
    this.textCoin.text = this.m_model.GetCoins();
  }

  private void _initTab()
  {
    this.m_arrTabList.Clear();
    if ((Object) null != (Object) this.goTabOne)
      this.m_arrTabList.Add(this.goTabOne);
    if ((Object) null != (Object) this.goTabTwo)
      this.m_arrTabList.Add(this.goTabTwo);
    if ((Object) null != (Object) this.goTabThree)
      this.m_arrTabList.Add(this.goTabThree);
    // Reuses an existing tab control so repeated calls don't stack components.
    this.m_tabs = ((Component) this).GetComponent<BaseTabControl>();
    if ((Object) this.m_tabs == (Object) null)
      this.m_tabs = ((Component) this).gameObject.AddComponent<BaseTabControl>();
    // Handlers are assigned before SetItems and SetSelectedTab, so they are in place for anything
    // those calls trigger.
    this.m_tabs.PressedItemHandler = new HighlightHandler(this._TabPressed);
    this.m_tabs.HighlightItemHandler = new HighlightHandler(this._TabHilighted);
    this.m_tabs.ItemSelectedCallback = new TabCallback(this._SelectTabCallback);
    this.m_tabs.SetItems(this.m_arrTabList);
    // The model's default room level is used directly as a tab index.
    int defaultRoomLevel = this.m_model.GetCurDefaultRoomLevel();
    this.m_tabs.SetSelectedTab(defaultRoomLevel, true);
  }

  /// <summary>
  /// Tab index i maps to RoomLevel (i + 1); for example, index 1 refreshes the tips for Level_2.
  /// </summary>
  private void _SelectTabCallback(int index)
  {
    if ((Object) this.m_tabs == (Object) null || this.m_tabs._Items == null || (index < 0 || index >= this.m_tabs._Items.Count))
      return;
    this._onClickRoomListTabBtn(this.m_tabs._Items[index]);
    this.RefreshRoomLingTips((RoomLevel) (index + 1));
  }

  private void _onClickRoomListTabBtn(GameObject go)
  {
    if ((Object) null == (Object) go || this.m_arrTabBtnContent == null)
      return;
    // Index of the content panel that was active before the switch: the last active one if several
    // are, or -1 if none.
    int num1 = -1;
    for (int index = 0; index < this.m_arrTabList.Count; ++index)
    {
      if (this.m_arrTabBtnContent[index].activeSelf)
        num1 = index;
    }
    for (int index = 0; index < this.m_arrTabList.Count; ++index)
    {
      GameObject mArrTab = this.m_arrTabList[index];
      if (!((Object) null == (Object) mArrTab))
      {
        Transform transform1 = mArrTab.transform.Find("Image_Highlight");
        Transform transform2 = mArrTab.transform.Find("Text_Highlight");
        Transform transform3 = mArrTab.transform.Find("Text_Normal");
        // If any of the three child objects is missing, the loop stops and later tabs keep their
        // old state.
        if (!((Object) null == (Object) transform1 | (Object) null == (Object) transform2) && !((Object) null == (Object) transform3))
        {
          bool flag = mArrTab.Equals((object) go);
          this.m_arrTabBtnContent[index].SetActive(flag);
          transform1.gameObject.SetActive(flag);
          transform2.gameObject.SetActive(flag);
          transform3.gameObject.SetActive(!flag);
          // The slide direction follows the move. From 0 to 2 it plays the _R clip, from 2 to 0
          // the _L clip, and from -1 (no previous panel) any tab plays _R.
          if (flag && index != num1)
          {
            Animation component = this.m_arrTabBtnContent[index].GetComponent<Animation>();
            if ((Object) null != (Object) component)
            {
              if (index > num1)
                component.Play("Level_Change_Appear_R");
              else if (index < num1)
                component.Play("Level_Change_Appear_L");
            }
          }
        }
        else
          break;
      }
      else
        continue;
    }
  }

  /// <summary>
  /// Works only in activity-center mode. It creates the tip markers on first use, then shows a
  /// marker on each room of this level that the player qualifies for and hides the rest.
  /// </summary>
  private void RefreshRoomLingTips(RoomLevel level)
  {
    if (!this.m_model.IsOpenByActivityCenter)
      return;
    Transform transform1 = (Transform) null;
    GameObject[] gameObjectArray = (GameObject[]) null;
    if (level == RoomLevel.Level_1)
      gameObjectArray = this.goTabOneChilds;
    else if (level == RoomLevel.Level_2)
      gameObjectArray = this.goTabTwoChilds;
    else
      gameObjectArray = this.goTabThreeChilds;
    // Four markers are created once, parented under slots 0–3 of the current level, so every slot
    // array needs at least four entries; later calls reuse them.
    if (this.goTipThisRoomList == null || this.goTipThisRoomList.Count == 0)
    {
      for (int index = 0; index < 4; ++index)
      {
        transform1 = gameObjectArray[index].transform.parent;
        this.CreatTipThisRoomGo(transform1, index);
      }
    }
    Dictionary<RoomLevel, List<RoomCfgData>> roomCfgInfo = GameCfgMgr.GetInstance().GetRoomCfgInfo();
    // The level key must exist in the config. The list is indexed against the slot array and the
    // marker list, so it can't be longer than either.
    List<RoomCfgData> roomCfgDataList = roomCfgInfo[level];
    for (int index = 0; index < roomCfgDataList.Count; ++index)
    {
      transform1 = gameObjectArray[index].transform.parent;
      bool flag = false;
      // A positive MaxCarryBlind means an inclusive range; 0 means no upper limit. With min 1000,
      // max 50000 and 60000 chips the room is not eligible, but it would be with max 0.
      if (roomCfgDataList[index].MaxCarryBlind > 0UL)
        flag = this.m_model.GetUserTotalchips() >= roomCfgDataList[index].MinCarryBlind && this.m_model.GetUserTotalchips() <= roomCfgDataList[index].MaxCarryBlind;
      else
        flag = this.m_model.GetUserTotalchips() >= roomCfgDataList[index].MinCarryBlind;
      // A null ActivityBlind allows every blind; otherwise the room's Blind must be in it.
      if (flag && (this.m_model.ActivityBlind == null || this.m_model.ActivityBlind != null && this.m_model.ActivityBlind.Contains(roomCfgDataList[index].Blind)))
      {
        this.ShowEnableEffect(this.goTipThisRoomList[index], transform1, true);
      }
      else
      {
        this.ShowEnableEffect(this.goTipThisRoomList[index], transform1, false);
      }
    }
  }

  /// <summary>
  /// When a tab becomes selected, every other item in the tab control is then marked unselected.
  /// </summary>
  private void _TabHilighted(GameObject obj, bool bIsSelected)
  {
    if ((Object) null == (Object) obj || (Object) null == (Object) this.m_tabs || this.m_tabs._Items == null)
      return;
    this._SetTabSelecdted(obj, bIsSelected);
    if (!bIsSelected)
      return;
    foreach (GameObject go in this.m_tabs._Items)
    {
      if (!go.Equals((object) obj))
        this._SetTabSelecdted(go, false);
    }
  }

  private void _TabPressed(GameObject obj, bool value)
  {
    if ((Object) obj == (Object) null)
      return;
  }

  private void _SetTabSelecdted(GameObject tab, bool bIsSelected)
  {
    if ((Object) null == (Object) tab)
      return;
  }

  /// <summary>
  /// Sets the gift store entry status first, then sends the open-store event, both through the
  /// context dispatcher.
  /// </summary>
  public void ClickStoreBtn()
  {
    this.g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, (object) EntryGiftStoreStatus.Entry_StoreSystem);
    this.g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
  }

  private void onEnterRoom(RoomLevel lvl, int index)
  {
    // The payload is an object array holding the level and then the slot index; receivers must
    // unpack it in that order.
    object[] objArray = new object[2]{ (object) lvl, (object) index };
    this.g_dispatcher.Dispatch(GameCMD.CMD_APPLY_BLIND_MATCH_ROOM, (object) objArray);
  }

  public void _ClickBackBtn(GameObject go)
  {
    // Closes this screen through the dialog pool manager.
    this.m_manager.CloseView(PoolViewType.RoomList_View);
  }

  /// <summary>
  /// Each room button handler passes a fixed level and slot index 0–3; the clicked GameObject is
  /// ignored.
  /// </summary>
  public void _ClickTabOneChildsZero(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_1, 0);
  }

  public void _ClickTabOneChildsOne(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_1, 1);
  }

  public void _ClickTabOneChildsTwo(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_1, 2);
  }

  public void _ClickTabOneChildsThree(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_1, 3);
  }

  public void _ClickTabTwoChildsZero(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_2, 0);
  }

  public void _ClickTabTwoChildsOne(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_2, 1);
  }

  public void _ClickTabTwoChildsTwo(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_2, 2);
  }

  public void _ClickTabTwoChildsThree(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_2, 3);
  }

  public void _ClickTabThreeChildsZero(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_3, 0);
  }

  public void _ClickTabThreeChildsOne(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_3, 1);
  }

  public void _ClickTabThreeChildsTwo(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_3, 2);
  }

  public void _ClickTabThreeChildsThree(GameObject go)
  {
    this.onEnterRoom(RoomLevel.Level_3, 3);
  }

  /// <summary>
  /// Outside activity-center mode it only hides every tip marker. Otherwise it scans levels 1 to
  /// titles.Count, and the break only leaves the room loop, so num1 ends up at the highest level
  /// with an eligible room. For example, if rooms qualify in levels 1 and 2, tab index 1 is
  /// selected.
  /// </summary>
  public void UpdateRoomListEffect(
    Dictionary<RoomLevel, string> titles,
    Dictionary<RoomLevel, List<RoomCfgData>> roomCfg)
  {
    if (!this.m_model.IsOpenByActivityCenter)
    {
      for (int index = 0; index < this.goTipThisRoomList.Count; ++index)
        this.goTipThisRoomList[index].gameObject.SetActive(false);
    }
    else
    {
      int num1 = -1;
      for (int index1 = 0; index1 < titles.Count; ++index1)
      {
        RoomLevel key = (RoomLevel) (index1 + 1);
        if (roomCfg.ContainsKey(key))
        {
          List<RoomCfgData> roomCfgDataList = roomCfg[key];
          for (int index2 = 0; index2 < roomCfgDataList.Count; ++index2)
          {
            bool flag = false;
            if (roomCfgDataList[index2].MaxCarryBlind > 0UL)
              flag = this.m_model.GetUserTotalchips() >= roomCfgDataList[index2].MinCarryBlind && this.m_model.GetUserTotalchips() <= roomCfgDataList[index2].MaxCarryBlind;
            else
              flag = this.m_model.GetUserTotalchips() >= roomCfgDataList[index2].MinCarryBlind;
            if (flag && (this.m_model.ActivityBlind == null || this.m_model.ActivityBlind != null && this.m_model.ActivityBlind.Contains(roomCfgDataList[index2].Blind)))
            {
              num1 = index1;
              break;
            }
          }
        }
      }
      if (num1 == -1 || !this.m_model.IsOpenByActivityCenter)
        return;
      // If no room qualifies, the current tab is left unchanged.
      this.m_tabs.SetSelectedTab(num1, true);
    }
  }

  /// <summary>
  /// Writes each level's title into both the normal and highlighted labels of its tab. Then, for
  /// every configured room, it builds a blind image number, places it in that room's slot and
  /// writes the carry range beside it.
  /// </summary>
  public void UpdateRoomList(
    Dictionary<RoomLevel, string> titles,
    Dictionary<RoomLevel, List<RoomCfgData>> roomCfg)
  {
    foreach (KeyValuePair<RoomLevel, string> current in titles)
    {
      GameObject gameObject = (GameObject) null;
      if (current.Key == RoomLevel.Level_1)
        gameObject = this.goTabOne;
      else if (current.Key == RoomLevel.Level_2)
        gameObject = this.goTabTwo;
      else if (current.Key == RoomLevel.Level_3)
        gameObject = this.goTabThree;
      if ((Object) null != (Object) gameObject)
      {
        string[] strArray = new string[2]{ "Text_Normal", "Text_Highlight" };
        for (int index1 = 0; index1 < strArray.Length; ++index1)
        {
          Transform transform = gameObject.transform.Find(strArray[index1]);
          if ((Object) null != (Object) transform)
          {
            Text component = ((Component) transform).gameObject.GetComponent<Text>();
            if ((Object) null != (Object) component)
              component.text = current.Value;
          }
        }
      }
    }
    // RoomBlindImageNumber must be on this GameObject, because it is used for every room without a
    // null check.
    RoomBlindImageNumber component1 = ((Component) this).gameObject.GetComponent<RoomBlindImageNumber>();
    for (int index1 = 0; index1 < titles.Count; ++index1)
    {
      RoomLevel key = (RoomLevel) (index1 + 1);
      if (roomCfg.ContainsKey(key))
      {
        List<RoomCfgData> roomCfgDataList = roomCfg[key];
        for (int index2 = 0; index2 < roomCfgDataList.Count; ++index2)
        {
          GameObject go = (GameObject) null;
          string formatOmitChipsNum = FormatUtility.GetFormatOmitChipsNum(roomCfgDataList[index2].Blind, false, 0);
          // The formatted blind must not be empty, since its last character is read. A final '0'
          // selects the no-unit image builder; any other final character selects the big one.
          if (formatOmitChipsNum[formatOmitChipsNum.Length - 1].Equals('0'))
            go = component1.MakeNoUnitImgNumber((int) key, formatOmitChipsNum);
          else
            go = component1.MakeBigImgNumber((int) key, formatOmitChipsNum);
          if (!((Object) null == (Object) go))
          {
            Transform parent;
            if (key == RoomLevel.Level_1)
              parent = this.goTabOneChilds[index2].transform;
            else if (key == RoomLevel.Level_2)
              parent = this.goTabTwoChilds[index2].transform;
            else
              parent = this.goTabThreeChilds[index2].transform;
            // Resets the local transform so the image sits centred and unscaled inside its slot.
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Text_Bet is looked up as a sibling of the slot, under the slot's parent.
            Transform transform = ((Component) parent).transform.parent.Find("Text_Bet");
            if ((Object) null == (Object) transform)
              TFDebugLog.Error((object) "-------", (object) go.GetType(), (object) go.transform.GetType(), (object) go.transform.parent.GetType());
            else
            {
              Text component2 = ((Component) transform).GetComponent<Text>();
              if ((Object) null == (Object) component2)
                TFDebugLog.Error((object) "----------- carry:  null");
              else if (roomCfgDataList[index2].MaxCarryBlind > 0UL)
                component2.text = string.Format("{0}-{1}", (object) FormatUtility.GetFormatOmitChipsNum(roomCfgDataList[index2].MinCarryBlind, true, 2), (object) FormatUtility.GetFormatOmitChipsNum(roomCfgDataList[index2].MaxCarryBlind, true, 2));
              else
                component2.text = string.Format("Min:{0}", (object) FormatUtility.GetFormatOmitChipsNum(roomCfgDataList[index2].MinCarryBlind, true, 2));
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Appends a new marker only when the list has no entry at i. Index i therefore lines up only
  /// when calls run in order from the current count, as the 0–3 loop does. The marker is returned
  /// inactive.
  /// </summary>
  private GameObject CreatTipThisRoomGo(Transform parent, int i)
  {
    GameObject gameObject;
    if (this.goTipThisRoomList.Count <= i)
    {
      gameObject = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Tip_ThisRoomName, PrefabName.Tip_ThisRoomPath, ResourceType.Dynamic, true, null, false);
      gameObject.transform.SetParent(parent);
      gameObject.transform.localPosition = Vector3.zero;
      // As the first sibling, the marker is drawn behind the slot's other UI children.
      gameObject.transform.SetAsFirstSibling();
      this.goTipThisRoomList.Add(gameObject);
    }
    else
      gameObject = this.goTipThisRoomList[i];
    gameObject.SetActive(false);
    return gameObject;
  }

  private void ShowEnableEffect(GameObject efx, Transform parent, bool isShow)
  {
    // Outside activity-center mode the marker is always hidden.
    isShow = isShow && this.m_model.IsOpenByActivityCenter;
    efx.SetActive(isShow);
    // A hidden marker keeps its current parent; only shown markers are moved under the new slot.
    if (!isShow)
      return;
    efx.transform.SetParent(parent);
    efx.transform.SetAsFirstSibling();
    efx.transform.localPosition = Vector3.zero;
    efx.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// Level_1 and Level_2 map to their own slots, and every other key maps to tab three. Each level
  /// updates as many slots as both the slot array and the count list allow: with 4 slots and 3
  /// counts, slots 0–2 change and slot 3 keeps its old text.
  /// </summary>
  public void UpdatePlayerCount(Dictionary<RoomLevel, List<int>> count)
  {
    if (count == null)
    {
      TFDebugLog.Error((object) "[", (object) this.GetType(), (object) "], UpdatePlayerCount failed ");
    }
    else
    {
      foreach (KeyValuePair<RoomLevel, List<int>> current in count)
      {
        RoomLevel key = current.Key;
        GameObject[] gameObjectArray = key != RoomLevel.Level_1 ? (key != RoomLevel.Level_2 ? this.goTabThreeChilds : this.goTabTwoChilds) : this.goTabOneChilds;
        for (int index = 0; index < gameObjectArray.Length && index < current.Value.Count; ++index)
        {
          // The path is relative to the slot's parent.
          Transform transform = gameObjectArray[index].transform.parent.Find("Image_People_Bg/Text_People");
          if ((Object) null != (Object) transform)
            transform.gameObject.GetComponent<Text>().text = current.Value[index].ToString();
        }
      }
    }
  }

  public void RefreshStoreDiscount(int nDiscount)
  {
    if ((Object) this.goStoreDiscount == (Object) null)
      return;
    // Zero or a negative value hides the discount badge.
    if (nDiscount <= 0)
    {
      this.goStoreDiscount.SetActive(false);
    }
    else
    {
      Transform child = this.goStoreDiscount.transform.GetChild(0);
      if ((Object) child == (Object) null)
      {
        this.goStoreDiscount.SetActive(false);
      }
      else
      {
        Text component = ((Component) child).GetComponent<Text>();
        if (!((Object) component != (Object) null))
          return;
        // For example, 20 is shown as "20%".
        component.text = string.Format("{0}%", (object) nDiscount);
      }
    }
  }

  /// <summary>
  /// Writes the given string as is, with no formatting.
  /// </summary>
  public void UpdatePlayerChips(string curChips)
  {
    this.textCoin.text = curChips;
  }
}
