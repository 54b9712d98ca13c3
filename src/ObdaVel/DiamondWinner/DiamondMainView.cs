/*
 * Drives the diamond-winner panel. On entering, it picks a default room-level tab, shows a loading
 * state and asks the HTTP service for the main data and the all-user award tips. RefreshMainView
 * then fills the title, date, token count, coin rules and exchange list for one room level. It
 * keeps that data so the level buttons can redraw without a new request. The award tips rotate
 * through two named timers, which ClosePanel unregisters. Two ContentFillerOne subclasses feed
 * scroll lists from injected models: one row per reward record, and rows of three exchange items
 * for the current room level.
 */
using Gaple;
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.DiamondWinner
{
    public class DiamondMainView : ObdavelEventView
    {
        public Image goTitle = null;
        public Text textDate = null;
        public Image goIcon = null;
        public Text goNumber = null;
        // COIN GET RULES: 金币获取规则
        public List<CoINGetRulesInfo> curRoomLevelRulesInfo = new List<CoINGetRulesInfo>();
        public ListScrollRect goScroll = null;
        public GameObject goScrollBar = null;
        public GameObject goTopRoll = null;
        public Text goAllUserAwardText = null;
        public CommonShowPages m_pages = null;

        /// <summary>
        /// Last main data passed to RefreshMainView, reused when a level button is pressed; it
        /// stays null until the first non-null data arrives.
        /// </summary>
        private DiamondWinnerMainData m_data = null;
        /// <summary>
        /// Length of one tip-roll cycle in seconds; each run of _topTipsRoll replaces it with the
        /// tips animation's length.
        /// </summary>
        private float topRollTime = 5.0f;
        /// <summary>
        /// Latest all-user award data; its content list supplies the rolling tip texts.
        /// </summary>
        private DianmondWinnerAllUserAwardData m_dataTopTip = null;

        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject]
        public ISceneStatus m_scencStatus { get; set; }
        [Inject]
        public IDiamondWinnerMainModel m_mainModel { get; set; }
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }
        /// <summary>
        /// Context dispatcher that carries CMD_SET_CUR_ITEM_TYPE, so other listeners learn which
        /// room level the panel is showing.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        #region UNITY_YUN
        protected override void Start()
        {
            base.Start();
            // Both images start hidden; the load callbacks in RefreshMainView show them only when
            // their sprites load.
            _init();
            this.OnEnter();
        }
        #endregion

        void _init()
        {
            ShowTitleImg(false);
            ShowIconImg(false);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            //defalut show Tab    
            // if on table ,default show table level type
            if (null != m_pages)
            {
                // At a table, the current room level is used both as the item type and as the tab
                // index, so the panel opens on the level being played. Elsewhere it opens on
                // Junior and tab 0.
                if (m_scencStatus.CurrentScene == SceneType.SCENE_TABLE)
                {
                    int roomType = m_mainModel.GetTableCurRoomLevel();
                    m_globalDispatcher.Dispatch(DiamondWinnerEvent.CMD_SET_CUR_ITEM_TYPE, (DiamondMainItemType)roomType);
                    m_pages.ShowDefaultTab(roomType);
                }
                else
                {
                    m_globalDispatcher.Dispatch(DiamondWinnerEvent.CMD_SET_CUR_ITEM_TYPE, DiamondMainItemType.Junior);
                    m_pages.ShowDefaultTab(0);
                }
            }

            // The loading state stays up until RefreshMainView hides it at its end; a null data
            // argument never hides it.
            this.ShowLoading(true);
            // Responses are not handled here; the view only redraws when RefreshMainView and
            // RefreshAllUserAwardView are called with data.
            Singleton<DiamondWinnerHttpService>.Instance.RequestDiamondWinnerMainDatas(true);
            Singleton<DiamondWinnerHttpService>.Instance.ReqestAllUserAwardDatas();
        }

        public void ShowLoading(bool bShow)
        {
            //show data loading-chips animation
            if (bShow)
            {
                this.ShowDataLoading();
            }
            else
            {
                this.HideDataLoading();
            }
        }

        public void ShowTitleImg(bool bShow)
        {
            if (null == goTitle)
            {
                TFDebugLog.Error("DiamondMainView:ShowTitleImg,goTitle is null!");
            }
            goTitle.gameObject.SetActive(bShow);
        }

        public void ShowIconImg(bool bShow)
        {
            if (null == goIcon)
            {
                TFDebugLog.Error("DiamondMainView:ShowIconImg,goIcon is null!");
            }
            goIcon.gameObject.SetActive(bShow);
        }

        #region UNITY_YUN

        public void OnEnable()
        {
            // Restarts the tips animation each time the panel is re-enabled; the animation length
            // it returns is ignored here, unlike in _topTipsRoll.
            CommonTool.PlayAnimation(goTopRoll.transform, "Tips_Animation");
        }
        #endregion

        //refresh data
        public void RefreshMainView(DiamondWinnerMainData data, DiamondMainItemType type = DiamondMainItemType.Junior)
        {
            // Null data leaves the previous contents and the loading indicator untouched,
            // including when a level button is pressed before the first data arrives.
            if (null == data)
                return;
            // The type's integer value indexes m_allItemData, so the enum order has to match the
            // list order.
            m_data = data;
            //refresh title img
            RoomLevelData curRoomLevelData = data.m_allItemData[(int)type];

            if (goTitle != null)
            {
                // The same URL fills both URL slots; the callback shows the title only when
                // loading succeeds, then resizes it to the sprite.
                ImageHelper.Instance.updateSpriteImage(goTitle, 0, data.m_title_url,
                string.Empty, data.m_title_url,
                string.Empty, (Image img, bool ret) =>
                {
                    this.ShowTitleImg(ret);
                    if (ret)
                    {
                        ImageHelper.adaptImageSize(goTitle);
                    }
                });
            }

            //refreh text
            if (null != textDate)
            {
                textDate.text = data.m_time;
            }

            //refresh diamond number
            if (goNumber != null)
            {
                // Negative token counts are clamped to zero before the unsigned cast, so -5 shows
                // as 0 rather than wrapping to a huge number.
                ulong chipsCount = (ulong)(curRoomLevelData.m_tokenNum < 0 ? 0 : curRoomLevelData.m_tokenNum);
                goNumber.text = FormatUtility.GetFormatOmitChipsNum(chipsCount);
            }

            if (goIcon != null)
            {
                // Coin rules are filled inside the icon callback because each rule row reuses the
                // loaded icon sprite and follows the load result for visibility.
                ImageHelper.Instance.updateSpriteImage(goIcon, 0, data.m_cicon,
                string.Empty, data.m_cicon,
                string.Empty, (Image img, bool ret) =>
                {
                    this.ShowIconImg(ret);
                    if (ret)
                    {
                        ImageHelper.adaptImageSize(goIcon);
                    }

                    //refresh coin get rules
                    for (int i = 0; i < curRoomLevelData.m_allRules.Count; i++)
                    {
                        // Null rules are skipped, leaving their UI slot with its previous
                        // contents.
                        CoinGetRules ruleInfo = curRoomLevelData.m_allRules[i];
                        if (null == ruleInfo)
                        {
                            continue;
                        }
                        // Rules and UI slots are matched by position; rules beyond the last slot
                        // are not shown.
                        if (i >= curRoomLevelRulesInfo.Count)
                        {
                            continue;
                        }
                        CoINGetRulesInfo uiCoinRulesInfo = curRoomLevelRulesInfo[i];
                        uiCoinRulesInfo.imgCoin.sprite = img.sprite;
                        uiCoinRulesInfo.imgCoin.gameObject.SetActive(ret);
                        // The blind is shown after a localized label as an abbreviated chip
                        // amount; the count shows as, for example, x3.
                        uiCoinRulesInfo.textBlind.text = Language.Instance.getStringWithKey("RoomInfo.Blind") + ":" + FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(ruleInfo.blind));
                        uiCoinRulesInfo.textCoinNum.text = "x" + ruleInfo.addNum;
                    }
                });
            }

            //refreshExchange item
            this._refreshExchangeItem();

            // More than six items, that is more than two rows of three, turns scrolling and the
            // scroll bar on; six or fewer show without scrolling.
            if(curRoomLevelData.m_curRoomLevelItemData.Count > 6 )
            {
                this._ctrlScroll(true);
            }
            else
            {
                this._ctrlScroll(false);
            }

            //hide loading
            this.ShowLoading(false);
        }

        //refresh exchange items
        void _refreshExchangeItem()
        {
            if (null == goScroll)
            {
                return;
            }

            goScroll.RefreshContent();
        }

        public void RefreshAllUserAwardView(DianmondWinnerAllUserAwardData data)
        {
            m_dataTopTip = data;
            // Starts a new tip roll; a null or empty content list leaves the tip text as it was.
            _topTipsRoll();
        }
        void _ctrlScroll(bool isScroll)
        {
            if (null == goScroll || null == goScrollBar)
            {
                return;
            }

            goScroll.enabled = isScroll;
            goScrollBar.SetActive(isScroll);
        }

        #region Button View Control

        //on click junior button
        public void OnClickJuniorBtnCallback(GameObject go)
        {
            _updateCurRommLevelType(go, DiamondMainItemType.Junior);
        }
        //on click  middle button
        public void OnClickIntermediateBtnCallback(GameObject go)
        {
            _updateCurRommLevelType(go, DiamondMainItemType.Intermediate);
        }
        //on click senior button
        public void OnClickSeniorBtnCallback(GameObject go)
        {
            _updateCurRommLevelType(go, DiamondMainItemType.Senior);
        }

        void _updateCurRommLevelType(GameObject go, DiamondMainItemType type)
        {
            // Dispatches the new type, then redraws from the stored m_data without a new request,
            // so every level must already be present in that data.
            m_globalDispatcher.Dispatch(DiamondWinnerEvent.CMD_SET_CUR_ITEM_TYPE, type);
            this.RefreshMainView(m_data, type);
        }

        //on click record button
        public void OnClickRecordBtnCallback(GameObject go)
        {
            //show record view
            LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Diamond_Winner_Reward_Record_Name,
                    PrefabName.Diamond_Winner_Path, ResourceType.Dynamic, true);
        }

        //on cilck help button 
        public void OnClickHelpBtnCallback(GameObject go)
        {
            //show help view
            LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Diamond_Winner_Help_Name,
                    PrefabName.Diamond_Winner_Path, ResourceType.Dynamic, true);
        }

        //click play button just close view
        public void OnClickPlayNowBtnCallback(GameObject go)
        {
            //close view
            this.ClosePanel();
        }

        #endregion
        //close view
        public void ClosePanel()
        {
            // These names must match the ones registered in _topTipsRoll and _endTopRollTimer so
            // that no tip timer stays registered after the view closes.
            TimerManager.Instance.UnRegister("Top_Tips_Roll_1");
            TimerManager.Instance.UnRegister("Top_Tips_Roll_2");
            Animation ani = goTopRoll.transform.GetComponent<Animation>();
            if (null != ani)
            {
                ani.Stop();
            }
            m_manager.CloseView(PoolViewType.DiamondWinner_View);
        }

        void _topTipsRoll()
        {
            // At least one tip is needed to roll; the first tip is shown immediately.
            if (null == m_dataTopTip || m_dataTopTip.content.Count == 0)
            {
                return;
            }
            if (null != goAllUserAwardText)
            {
                goAllUserAwardText.text = m_dataTopTip.content[0];
            }
            // The cycle length comes from the animation's length.
            topRollTime = CommonTool.PlayAnimation(goTopRoll.transform, "Tips_Animation");
            // Top_Tips_Roll_1 uses half the cycle and has _endTopRollTimer as its last callback,
            // which registers the repeating roll at the full length.
            TimerManager.Instance.Register("Top_Tips_Roll_1", 1, topRollTime / 2, null, _endTopRollTimer);
        }
        void _endTopRollTimer()
        {
            // Registered with -1 and _topTipsRoll2 as its callback; each call passes an int that
            // selects the tip to show.
            TimerManager.Instance.Register("Top_Tips_Roll_2", -1, topRollTime, _topTipsRoll2);
        }
        void _topTipsRoll2(int i)
        {
            List<string> contents = m_dataTopTip.content;
            // The int is folded into range: with 3 tips, 4 becomes 4 % 3 = 1 and -5 becomes 5 % 3
            // = 2.
            i = Math.Abs(i);
            if (i >= contents.Count)
            {
                i = i % contents.Count;
            }
            if (null != goAllUserAwardText)
            {
                goAllUserAwardText.text = contents[i];
            }
        }
    }

    #region CoINGetRulesInfo
    /// <summary>
    /// One UI row for a coin rule (blind label, coin image and count text), set in the inspector
    /// and filled by position in RefreshMainView.
    /// </summary>
    [Serializable]
    public class CoINGetRulesInfo
    {
        public Text textBlind = null;
        public Image imgCoin = null;
        public Text textCoinNum = null;

        public CoINGetRulesInfo()
        {
        }
    }
    #endregion

    #region SCROLLER_RECORD_ITEM
    //record item filler
    public class DiamondWinnerExchangeRecordFiller : ContentFillerOne
    {
        /// <summary>
        /// Prefab for one record row, cloned for every index.
        /// </summary>
        [UnityEngine.SerializeField]
        private GameObject goExchangeRecoredItem;

        [Inject]
        public IDianmondWinnerExchangeRewardRecordModel m_rewardRecordModel { get; set; }

        /// <summary>
        /// Any recycled object passed in is destroyed and a fresh row is cloned, so each call
        /// builds one new row for the record at index and appends the index to its name.
        /// </summary>
        public override GameObject GetListItem(int index, int itemType, GameObject obj)
        {
            if (index < 0)
            {
                TFDebugLog.Error("DiamondWinnerItemFiller:GetListItem,Index is < 0，Invalid!");
                return null;
            }

            if (null != obj)
            {
                UnityEngine.Object.Destroy(obj);
                obj = null;
            }

            DianmondWinnerExchangeRewardRecordData recordData = this.m_rewardRecordModel.GetOneRewardRecordByIndex(index);

            obj = UnityEngine.Object.Instantiate(goExchangeRecoredItem);
            RewardRecordItem item = obj.GetComponent<RewardRecordItem>();

            if (null != item)
            {
                item.Refresh(recordData);
            }


            obj.name = obj.name + index.ToString();
            return obj;
        }
        /// <summary>
        /// One row per reward record in the model.
        /// </summary>
        public override int GetItemCount()
        {
            int dataCount = m_rewardRecordModel.GetAllRewardRecord().Count;
            return dataCount;
        }
    }
    #endregion


    #region SCROLLER_HOR_ITEM

    /// <summary>
    /// Lays out the current room level's exchange items in rows, where each row is a cloned group
    /// whose RewardItem children take consecutive items.
    /// </summary>
    public class DiamondWinnerItemFiller : ContentFillerOne
    {
        [UnityEngine.SerializeField]
        private GameObject goExchangeItemHorizontalGroup;

        [Inject]
        public IDiamondWinnerMainModel m_model { get; set; }

        public override GameObject GetListItem(int index, int itemType, GameObject obj)
        {
            if (index < 0)
            {
                TFDebugLog.Error("DiamondWinnerItemFiller:GetListItem,Index is < 0，Invalid!");
                return null;
            }

            if (null != obj)
            {
                UnityEngine.Object.Destroy(obj);
                obj = null;
            }

            obj = UnityEngine.Object.Instantiate(goExchangeItemHorizontalGroup);

            RoomLevelData curData = m_model.GetCurRoomLevelData();

            RewardItem[] itemList = obj.transform.GetComponentsInChildren<RewardItem>(true);

            for (int i = 0; i < itemList.Length; i++)
            {
                GameObject itemGo = itemList[i].gameObject;
                // Row index and child position give the item index: row 2, child 1 is item 7. The
                // stride of 3 matches the rows of three counted in GetItemCount.
                int curIndex = (i + index * 3);
                // Children past the last item are hidden; with 7 items, row 2 shows item 6 and
                // hides its other two children.
                if (curIndex >= curData.m_curRoomLevelItemData.Count)
                {
                    itemGo.SetActive(false);
                    continue;
                }
                itemGo.SetActive(true);
                RewardItem item = itemGo.GetComponent<RewardItem>();
                if (null != item)
                {
                    // Each item also receives the main data's m_cicon URL.
                    item.Refresh(curData.m_curRoomLevelItemData[curIndex], m_model.GetMainDatas().m_cicon);
                }
            }
            obj.name = obj.name + index.ToString();
            return obj;
        }
        public override int GetItemCount()
        {
            int dataCount = m_model.GetCurRoomLevelData().m_curRoomLevelItemData.Count;
            // Rounds up to whole rows of three: 7 items give 7 / 3 + 1 = 3 rows, and 6 items give
            // 2.
            dataCount = (dataCount % 3 == 0) ? (dataCount / 3) : (dataCount / 3 + 1);
            return dataCount;

        }
    }
    #endregion

}
