/*
 * Shows and animates the local player's rummy hand. It creates card objects under a row of
 * deal-position slots, lays them out for 12, 13 or 14 cards, and animates dealing, drawing from
 * the deck or discard pool, and posting a card to the pool. It also turns click, drag and
 * double-click input into hand changes. m_goPokers is the ordered hand shared by every method, and
 * dicCurHandPokerIndex maps each card object to its slot; that map has to be rebuilt with
 * _setCurHandPokerIndex whenever the list order changes. Group tip frames are tracked as (first
 * index, card count) pairs: UpdateGroupModelTips builds them from a PokerModelCombination, and
 * DynamicUpdatePokerGroupTips shifts, resizes and removes them as cards move. Results leave the
 * view as events on the global dispatcher, plus the local POST_DRAG_CARD event, while
 * isPlayPokerAni and the hand mask block input during animations.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Linq;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;
using UnityEngine;
using UnityEngine.UI;


namespace ObdaVel.Table.Rummy
{
    public class HandCardView : EventView
    {
        /// <summary>
        /// Parent used while a card is dragged; OnBeginDragPokerEvent moves the card here and makes
        /// it the last sibling so it draws above the rest of the hand.
        /// </summary>
        public Transform TfPanel;
        /// <summary>
        /// Slot objects; card i is parented under slot i. The first and last slots define the span
        /// used for intervals and for the interpolated 12- and 14-card layouts, and
        /// storeHandPokerPos does nothing unless there are at least 14 slots.
        /// </summary>
        public List<GameObject> goDealPositon;
        /// <summary>
        /// Holds the "Deal" and "Drop" clips played by DealCard and PlaySelfDropAni; both restart
        /// the clip by deactivating and reactivating its object first.
        /// </summary>
        public Animation aniDeal;
        /// <summary>
        /// Parent under which MakeGroupModelTip creates group tip objects.
        /// </summary>
        public GameObject goCardPool;
        /// <summary>
        /// Hand-area highlight; ResetHandPokerAreaLightWidth re-pivots and narrows it, and its
        /// parent also hosts the lazily loaded out-card arrow.
        /// </summary>
        public GameObject goEf_PokerTip_HandPoker;
        /// <summary>
        /// Input-blocking overlay, shown while deal, draw and post animations run and hidden again
        /// by their completion callbacks.
        /// </summary>
        public GameObject goHandPokerMask;

        /// <summary>
        /// Overlay toggled by ShowPlayAniMask; ClearView hides it.
        /// </summary>
        public GameObject goPlayAniMask;

        /// <summary>
        /// Event sent on this view's own dispatcher with the Poker being posted, either from a drag
        /// released outside the hand on the player's turn or from a double click.
        /// </summary>
        internal static string POST_DRAG_CARD = "POST_DRAG_CARD";

        /// <summary>
        /// Card currently being posted. It is set before PlayMySelfPostPokerAni runs and cleared
        /// when the completion sequence finishes, when StopPostPokerAni runs, or by ClearView.
        /// </summary>
        private Transform tfRemainPostPoker;
        /// <summary>
        /// The single selection light; _spawnHandPokerLight despawns the old one before spawning a
        /// new one, so at most one is tracked.
        /// </summary>
        private Transform tfPokerLight;
        /// <summary>
        /// Seat transforms, accepted once. _moveHandPoker reads only entries 0, 1 and 4, and only
        /// when the array has exactly five entries; entry 0's y is the border between inside and
        /// outside the hand.
        /// </summary>
        private Transform[] tfPlayers;
        /// <summary>
        /// Type the dragged card had before the drag began, recorded in OnBeginDragPokerEvent.
        /// </summary>
        private CardType dragCardlastType;
        private float lastCardPosY;
        /// <summary>
        /// Declare effect spawned by _showDeclarePokerEffect and despawned 1.5 seconds later or by
        /// ClearView.
        /// </summary>
        private Transform tfEfDeclarePoker;

        internal const string GET_PLAYER_TRANSFORM_INFO = "GET_PLAYER_TRANSFORM_INFO";

        /// <summary>
        /// Context-wide StrangeIoC dispatcher; commands and button events leave through it, while
        /// POST_DRAG_CARD uses the view's own dispatcher.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        public enum CardGroupType
        {
            First,                //首连
            Second,               //二连
            Normal,               //顺子(平台)
            UserRed,              //墩（玩家改组，红色标识）
            UserYellow,           //墩（玩家改组，黄色标识）
            Invalide              //无效组合(渲染红色标识，功能黄色标识)
        }
        /// <summary>
        /// Gate checked by SingleClickEvent, OnBeginDragPokerEvent and the drag coroutine. UpPoker,
        /// _resetHandPokerPos and the post animations set it while tweens run.
        /// </summary>
        private bool isPlayPokerAni;
        /// <summary>
        /// When this is DRAG_OUTOF_HANDPOKER, _getBottomCount leaves the dragged card out of the
        /// count used for spacing; UpdateGroupModelTips sets it to DRAG so the full count is used.
        /// </summary>
        private CardType m_bottomNumType;
        /// <summary>
        /// MYSELF while the local player may post a card. It decides whether a drag released
        /// outside the hand posts the card, and whether lights and the discard button appear.
        /// </summary>
        private CurPostPokerState m_postPokerState = CurPostPokerState.OTHER;

        private List<Vector3> m_arrTwelveHandPokerPos = new List<Vector3>();                  // 存放初始时手牌牌在父节点上的局部坐标
        /// <summary>
        /// All three layout tables hold world positions. The 13-card table copies each slot's own
        /// position, while the 12- and 14-card tables are interpolated across the first-to-last
        /// span.
        /// </summary>
        private List<Vector3> m_arrThirteenHandPokerPos = new List<Vector3>();
        private List<Vector3> m_arrFourteenHandPokerPos = new List<Vector3>();
        private List<Vector3> m_curPokerPos = new List<Vector3>();                            // 拖动前保存当前手牌在父节点上的局部坐标
        private List<Vector3> m_curPokerPosAfterDragOutOfHandPoker = new List<Vector3>();     // 拖动并且大牌坛在手牌区外时保存当前手牌在父节点上的局部坐标
        /// <summary>
        /// The hand in display order; a card's index here is its slot index and its logical
        /// position.
        /// </summary>
        private List<GameObject> m_goPokers = new List<GameObject>();
        /// <summary>
        /// Group tips in creation order, which UpdateGroupModelTips makes left to right; their
        /// transforms key dicGroupModelTipsInfo.
        /// </summary>
        private List<GameObject> m_arrHandPokerGroupTip = new List<GameObject>();
        /// <summary>
        /// Light or dark overlays spawned per card by ShowHandCardGroupLight and released together
        /// by DespawnHandCardGroupLight.
        /// </summary>
        private List<Transform> m_arrHandPokerGroupLight = new List<Transform>();
        /// <summary>
        /// Step between neighbouring cards in the interpolated 14-card layout, set by
        /// storeHandPokerPos.
        /// </summary>
        private Vector3 v3FourTheenPokerInterval = Vector3.zero;
        private Vector3 v3TwelvePokerInterval = Vector3.zero;
        /// <summary>
        /// Card object to index in m_goPokers. It is rebuilt from scratch by _setCurHandPokerIndex
        /// and read by drag, tip and grouping code, so it is stale between a list change and the
        /// next rebuild.
        /// </summary>
        private Dictionary<GameObject, int> dicCurHandPokerIndex = new Dictionary<GameObject, int>();

        /// <summary>
        /// Star effects spawned by _spawnPrefab, despawned together in _onCompleteStarAppearAni.
        /// </summary>
        private List<Transform> tfsStarAppearAni = new List<Transform>();

        /// <summary>
        /// Maps how the post was started to the clip name _playPostPokerAni plays; filled once in
        /// storePokerPokerAniName.
        /// </summary>
        private Dictionary<MySelfPostPokerType, string> dicMyselfPokerPokerAniName = new Dictionary<MySelfPostPokerType, string>();
        /// <summary>
        /// Chooses the post clip. Callers set it before posting, and _playPostPokerAni resets it to
        /// DoubleClick after starting, so a double click needs no setup.
        /// </summary>
        private MySelfPostPokerType m_postPokerType = MySelfPostPokerType.DoubleClick;
        private List<Poker> arrCurHandPoker = new List<Poker>();
        /// <summary>
        /// Last combination handed to ResetHandcards, stored even when it is null.
        /// </summary>
        private PokerModelCombination m_PokerModelCombination;
        private List<PokerScripts> m_SelectCards;  //手牌操作中，选中的牌

        public GameObject goEf_OutCardArrow;     //手牌出牌提示箭头       
        

        /// <summary>
        /// Unity start hook: lets the base view finish its setup, then runs _init.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _init();
        }

        /// <summary>
        /// Layout tables are computed before anything else reads them. The request for player
        /// transforms is answered through StorePlayerTransformInfo, which keeps the first array it
        /// receives.
        /// </summary>
        private void _init()
        {
            storeHandPokerPos();
            storePokerPokerAniName();
            m_globalDispatcher.Dispatch(HandCardCtrlEvent.EVENT_GET_PLAYER_TRANSFORM_INFO);
        }

        #region Group
        /// <summary>
        /// Index the dragged card had when the drag began. _refreshPokerGroupInfo compares it with
        /// the drop index, and a drag-post sends it as the posted card's index.
        /// </summary>
        private int curStartDraglastIndex = -1;
        /// <summary>
        /// Tip transform to (first card index, card count); for example (3, 4) covers hand indices
        /// 3 to 6. Drag code edits these pairs in place before re-laying the tips out.
        /// </summary>
        public Dictionary<Transform, KeyValuePair<int, int>> dicGroupModelTipsInfo = new Dictionary<Transform, KeyValuePair<int, int>>();
        /// <summary>
        /// Snapshot of range to tip type from the previous build, used by UpdateGroupModelTips to
        /// skip replaying the appear animation when a group is unchanged.
        /// </summary>
        public Dictionary<KeyValuePair<int, int>, PokerGroupTipType> dicLastGroupModelTipsInfo = new Dictionary<KeyValuePair<int, int>, PokerGroupTipType>();
        /// <summary>
        /// Card size, cached from the first card RectTransform seen while the x component is still
        /// 0.
        /// </summary>
        public Vector2 v2PokerSizeDelta = Vector2.zero;

        /// <summary>
        /// 将选中的手牌进行组合
        /// </summary>
        public void ProUserGroup()
        {
            // The index map is rebuilt first so indices match the current order. Selected cards
            // missing from the map are skipped, and indices keep selection order, which
            // SingleClickEvent builds left to right.
            _setCurHandPokerIndex();
            List<int> Index = new List<int>();
            for (int i = 0; i < m_SelectCards.Count; i++)
            {
                PokerScripts card = m_SelectCards[i];
               
                if (dicCurHandPokerIndex.ContainsKey(card.gameObject))
                {
                    Index.Add(dicCurHandPokerIndex[card.gameObject]);
                }
               
            }
           
            // The controller receives only the slot indices of the chosen cards, not the Poker
            // values.
            Gaple.Table.HandCardCommand.UserGroupCommand.stUserGroupCommandData groupCommandData = new Gaple.Table.HandCardCommand.UserGroupCommand.stUserGroupCommandData(){ 
                groupIndexList = Index

            };
            m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_CARD_USER_GROUP, groupCommandData);
            // The selection is emptied after dispatch, so a second press without new clicks sends
            // an empty index list.
            if (m_SelectCards != null)
            {
                m_SelectCards.Clear();
            }
        }

        /// <summary>
        /// 显示牌组合亮框
        /// </summary>
        /// <param name="arrWaitToLightPokerIndex"></param>
        public void ShowHandCardGroupLight(List<int> arrWaitToLightPokerIndex)
        {
            // A null or empty list spawns nothing, and existing overlays are left as they are.
            if (arrWaitToLightPokerIndex == null)
            {
                return;
            }

            if (arrWaitToLightPokerIndex.Count == 0)
            {
                return;
            }

            // Every card gets exactly one overlay, light when its index is in the list and dark
            // otherwise. With 13 cards and {2, 3, 4}, three light and ten dark overlays are
            // spawned, all parented to their cards and recorded for despawning.
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                if (i >= m_goPokers.Count)
                {
                    continue;
                }
                string effectName = arrWaitToLightPokerIndex.Contains(i) ? PrefabName.EF_HandCardGroupLight_Name : PrefabName.EF_HandCardGroupDark_Name;
                Transform tfCurHandPokerLight = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, effectName, m_goPokers[i].transform);
                m_arrHandPokerGroupLight.Add(tfCurHandPokerLight);
            }
        }

        /// <summary>
        /// 关闭牌组合亮框
        /// </summary>
        public void DespawnHandCardGroupLight()
        {
            // Releases every recorded overlay back to the particle pool and then empties the list,
            // so a later show starts from nothing.
            if (m_arrHandPokerGroupLight == null)
            {
                return;
            }

            if (m_arrHandPokerGroupLight.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_arrHandPokerGroupLight.Count; i++)
            {
                ObjectPoolHelper.Instance.DespawnPrefab(m_arrHandPokerGroupLight[i], ObjectPoolHelper.ParticlePoolName);
            }

            m_arrHandPokerGroupLight.Clear();
        }
        #endregion

        #region Show
        /// <summary>
        /// Logs and returns when the overlay is not assigned, instead of throwing.
        /// </summary>
        public void ShowPlayAniMask(bool isShow)
        {
            if (null == goPlayAniMask)
            {
                Gaple.TFDebugLog.Error("HandCardView:ShowHandPokerMask,goPlayAniMask is null!");
                return;
            }
            goPlayAniMask.SetActive(isShow);
        }
        /// <summary>
        /// Raised around deal, draw and post animations, paired with
        /// EnableCollatBtnClickEvent(false), so that touches cannot reach the cards mid-animation.
        /// </summary>
        public void ShowHandPokerMask(bool isShow)
        {
            if (null == goHandPokerMask)
            {
                Gaple.TFDebugLog.Error("HandCardView:ShowHandPokerMask,goHandPokerMask is null!");
                return;
            }

            goHandPokerMask.SetActive(isShow);
        }

        /// <summary>
        /// Every call also resets the light to its default left-pivoted, full-width placement, and
        /// hiding it hides the out-card arrow as well.
        /// </summary>
        public void ShowHandPokerAreaLightTip(bool isShow)
        {
            if (null == goEf_PokerTip_HandPoker)
            {
                Gaple.TFDebugLog.Error("HandCardView:ShowHandPokerLightTip,goEf_PokerTip_HandPoker is null!");
                return;
            }

            goEf_PokerTip_HandPoker.SetActive(isShow);
            ResetHandPokerAreaLightWidth();

            if (!isShow)
            {
                ShowOutCardArrow(false);
            }
        }

        //显示出牌箭头
        public void ShowOutCardArrow(bool isShow)
        {
            // The arrow prefab is loaded on the first show and placed at a fixed local position
            // and size beside the hand light. Later calls reuse it, and SetAsFirstSibling draws it
            // behind its siblings.
            if (isShow && goEf_OutCardArrow == null)
            {
                goEf_OutCardArrow = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.OutCardArrowName, PrefabName.TableGuiderPath, ResourceType.Dynamic);
                goEf_OutCardArrow.transform.SetParent(goEf_PokerTip_HandPoker.transform.parent);
                goEf_OutCardArrow.transform.localPosition = new Vector3(328,-125,0);
                goEf_OutCardArrow.GetComponent<RectTransform>().sizeDelta = new Vector2(345,53);
            }
            if (goEf_OutCardArrow != null)
            {
                goEf_OutCardArrow.transform.SetAsFirstSibling();

                goEf_OutCardArrow.SetActive(isShow);
            }
        }

        /// <summary>
        /// 改变手牌牌灯宽度
        /// </summary>
        /// <param name="leftAlign"></param>
        /// <param name="bNarrowWidth">是否缩小宽度</param>
        private void ResetHandPokerAreaLightWidth(bool leftAlign = true,bool bNarrowWidth = false)
        {
            // The pivot changes which edge stays put when the light is narrowed, while the
            // full-width rect covers the same area either way. With a width of 1000, left
            // alignment places the rect from -500 to 500, and narrowing to scale 0.931 keeps the
            // left edge at -500 and pulls the right edge in to about 431; right alignment keeps
            // 500 and moves the left edge to about -431.
            if (null == goEf_PokerTip_HandPoker)
            {
                Gaple.TFDebugLog.Error("HandCardView:ShowHandPokerLightTip,goEf_PokerTip_HandPoker is null!");
                return;
            }

            RectTransform curEfTf = goEf_PokerTip_HandPoker.GetComponent<RectTransform>();
            if (null == curEfTf)
            {
                return;
            }

            // Scale is reset first so that a previous narrowing does not carry over when
            // bNarrowWidth is false.
            curEfTf.localScale = Vector3.one;

            Vector3 v3 = curEfTf.localPosition;

            if (leftAlign)
            {
                curEfTf.pivot = new Vector2(0, .5f);
                v3.x = -curEfTf.sizeDelta.x / 2;
            }
            else
            {
                curEfTf.pivot = new Vector2(1, .5f);
                v3.x = curEfTf.sizeDelta.x / 2;
            }

            curEfTf.localPosition = v3;

            if (bNarrowWidth)
            {
                curEfTf.localScale = new Vector3(0.931f, 1, 1);
            }
        }
        #endregion

        #region Initial
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run once per instance, which
        /// _init ensures.
        /// </summary>
        private void storePokerPokerAniName()
        {
            dicMyselfPokerPokerAniName.Add(MySelfPostPokerType.SingleClick, "Bottom_SingleClick_PostCard");
            dicMyselfPokerPokerAniName.Add(MySelfPostPokerType.DoubleClick, "Bottom_DoubleClick_PostCard");
            dicMyselfPokerPokerAniName.Add(MySelfPostPokerType.Drag, "Bottom_Drag_FallPoker");
        }
        /// <summary>
        /// For slot index i, the 12-card table gets first + i·span/11, the 13-card table gets slot
        /// i's own position, and the 14-card table gets first + i·span/13. With the first slot at x
        /// 0 and the last at x 650, the 14-card step is 50 and the 12-card step about 59.1. Each
        /// table has one entry per slot, so with 14 slots the last two 12-card entries lie past the
        /// final slot.
        /// </summary>
        private void storeHandPokerPos()
        {
            if (goDealPositon.Count < 14 || goDealPositon == null)
            {
                return;
            }

            Vector3 v3PosDealBeginPositon = goDealPositon[0].transform.position;
            Vector3 v3PosDealBeginPositon1 = v3PosDealBeginPositon;
            Vector3 v3PosDealBeginPositon2 = v3PosDealBeginPositon;

            for (int i = 0; i < goDealPositon.Count; i++)
            {
                // span is the world-space vector from the first slot to the last.
                Vector3 v3PosDealEndPositon = goDealPositon[goDealPositon.Count-1].transform.position - v3PosDealBeginPositon;

                m_arrTwelveHandPokerPos.Add(v3PosDealBeginPositon1);
                v3TwelvePokerInterval = v3PosDealEndPositon / (12 - 1);
                v3PosDealBeginPositon1 += v3TwelvePokerInterval;

                m_arrThirteenHandPokerPos.Add(goDealPositon[i].transform.position);

                m_arrFourteenHandPokerPos.Add(v3PosDealBeginPositon2);
                v3FourTheenPokerInterval = v3PosDealEndPositon / (14 - 1);
                v3PosDealBeginPositon2 += v3FourTheenPokerInterval;
            }
        }

        /// <summary>
        /// The first non-null array is kept, and later calls, including ones with a different
        /// array, are ignored.
        /// </summary>
        public void StorePlayerTransformInfo(Transform[] tfPlayers)
        {
            if (tfPlayers == null || this.tfPlayers != null)
            {
                return;
            }
            this.tfPlayers = tfPlayers;
        }
        #endregion

        #region Clear view
        /// <summary>
        /// Returns the view to its pre-deal state: cards destroyed, tips snapshotted and destroyed,
        /// lights and effects despawned, post state back to OTHER with DoubleClick type, and the
        /// animation lock and masks released.
        /// </summary>
        public void ClearView()
        {
            ClearPokerObjs();
           
            tfsStarAppearAni.Clear();

            ClearGroupTips();
            ShowHandPokerAreaLightTip(false);
            _despawnHandPokerLight();
            m_postPokerState = CurPostPokerState.OTHER;
            m_postPokerType = MySelfPostPokerType.DoubleClick;
            m_bottomNumType = CardType.NORMAL;
            tfRemainPostPoker = null;
            _changePostAniPlayState(false);
            ShowPlayAniMask(false);
            _despawnDeclarePokerEffect();
            lastDragIndex = -1;
            DespawnHandCardGroupLight();      //清除手牌组合亮框    
        }
        /// <summary>
        /// Each card is marked non-listening and its type reset before the factory destroys it, and
        /// the list is emptied afterwards.
        /// </summary>
        public void ClearPokerObjs()
        {
            if (m_goPokers == null)
            {
                return;
            }

            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject curPoker = m_goPokers[i];
                RemoveListener(curPoker);
                PokerFactory.Instance.DestroyCardUI(curPoker);
            }
            m_goPokers.Clear();
        }
        #endregion

        #region MyselfGroup
        /// <summary>
        /// Replaces the previous snapshot with the current tips' ranges and types. A range shared
        /// by two tips is logged and the first one seen is kept.
        /// </summary>
        public void StoreLastGroupTipsInfo()
        {
            if (dicLastGroupModelTipsInfo == null)
            {
                return;
            }
            dicLastGroupModelTipsInfo.Clear();

            List<Transform> arrCurGroupModelTip = new List<Transform>(dicGroupModelTipsInfo.Keys);
            for (int i = 0; i < arrCurGroupModelTip.Count; i++)
            {
                Transform curGroupModelTip = arrCurGroupModelTip[i];

                HandPokerGroupTip pokerGroupTipType = curGroupModelTip.GetComponent<HandPokerGroupTip>();
                KeyValuePair<int, int> curPair = dicGroupModelTipsInfo[curGroupModelTip];

                if (dicLastGroupModelTipsInfo.ContainsKey(curPair))
                {
                    Gaple.TFDebugLog.Error("HandCardView:StoreLastGroupTipsInfo,is Already exist KeyValuePair key:", curPair.Key, "value: ", curPair.Value);
                    continue;
                }
                else
                {
                    dicLastGroupModelTipsInfo.Add(curPair, pokerGroupTipType.tipType);
                }
            }
        }
        /// <summary>
        /// The snapshot has to be taken before the tips are destroyed, because it reads their
        /// HandPokerGroupTip components.
        /// </summary>
        public void ClearGroupTips()
        {
            StoreLastGroupTipsInfo();
            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
            {
                PokerFactory.Instance.DestroyPokerGroupTip(m_arrHandPokerGroupTip[i]);
            }
            m_arrHandPokerGroupTip.Clear();
            dicGroupModelTipsInfo.Clear();
        }

        /// <summary>
        /// Removes one tip from the factory, the list and the range map together, so the three stay
        /// consistent; DynamicUpdatePokerGroupTips uses it for tips shrunk to zero cards.
        /// </summary>
        public void ClearOneGroupTip(GameObject goTip)
        {
            if (null == goTip)
            {
                return;
            }

            PokerFactory.Instance.DestroyPokerGroupTip(goTip);

            m_arrHandPokerGroupTip.Remove(goTip);

            dicGroupModelTipsInfo.Remove(goTip.transform);
        }
        #endregion

        #region HandPoker
        /// <summary>
        /// Only MYSELF enables posting by drag or double click, the discard button and the
        /// selection light.
        /// </summary>
        public void SetCurPostPokerState(bool isEnable)
        {
            if (isEnable)
            {
                m_postPokerState = CurPostPokerState.MYSELF;
            }
            else
            {
                m_postPokerState = CurPostPokerState.OTHER;
            }
        }
        /// <summary>
        /// Fills up to 13 slots with face-down cards lowered to local y -31 and tinted grey. It
        /// stops at the first missing slot, card, script, back or Image, and cards already added
        /// stay in m_goPokers. AddListener is not called on them.
        /// </summary>
        public void UpdateSelfDropState()
        {
            for (int i = 0; i < 13; i++)
            {
                if (goDealPositon.Count <= i)
                {
                    return;
                }

                if (null == goDealPositon[i])
                {
                    return;
                }
                Poker m_poker = new  Poker(2, 5);
                GameObject goCurPoker = PokerFactory.Instance.CreateCardUI(m_poker, goDealPositon[i].transform, CardProperty.BIG_CARD);
                
                if (null == goCurPoker)
                {
                    return;
                }

                m_goPokers.Add(goCurPoker);
                Vector3 v3ModelScale = goCurPoker.transform.localPosition;
                v3ModelScale.y = -31;
                goCurPoker.transform.localPosition = v3ModelScale;

                PokerScripts curPoker = goCurPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    return;
                }
                curPoker.ShowPokerBack();

                if (null == curPoker.goPokerBack)
                {
                    return;
                }
                

                Image curGoImage = curPoker.goPokerBack.GetComponent<Image>();
                if (null == curGoImage)
                {
                    return;
                }

                curGoImage.color = new Color(0.392f, 0.392f, 0.392f ,1);
            }

        }
        // 检查玩家手牌是否符合组合（false 不符合）
        public bool CheckPokerModelComb(PokerModelCombination comb)
        {
            // The check passes only when both hands have the same length and every position holds
            // an equal card in the same order. An empty combination against an empty hand also
            // passes.
            if (comb == null || m_goPokers == null)
                return false;

            List<Poker> m_pokers = new List<Poker>();
            comb.GetPokers(m_pokers);
            
            if (m_pokers.Count != m_goPokers.Count) {
                return false;
            }
            for (int i = 0; i < m_goPokers.Count; ++i)
            {
                if (null == m_goPokers[i] || m_pokers[i] == null)
                    return false;
                PokerScripts card = m_goPokers[i].GetComponent<PokerScripts>();
                if (null == card)
                    return false;
                bool bEqual = m_pokers[i].isEqual(card.m_poker);
                if (!bEqual)
                    return false;
            }
            return true;
        }

        public float ResetHandcards(PokerModelCombination comb)
        {
            // The combination is stored before validation, so a null value replaces the previous
            // one.
            m_PokerModelCombination = comb;

            if (comb == null || comb.ModelGroups == null)
                return 0;

            float fTime = 0;
            
            List<Poker> m_pokers = new List<Poker>();
            comb.GetPokers(m_pokers);
            // An empty hand or a length change means a different card set, so objects are
            // recreated without animation and the time is 0. The same length reorders the existing
            // objects with a 0.3 second slide.
            if (m_goPokers.Count == 0 || m_goPokers.Count != m_pokers.Count)
            {
                MakeHandcards(m_pokers);
            }
            else
            {
               fTime = MakeHandcardsWithAni(m_pokers);
            }
            
            // Tips are rebuilt against the order just set in m_goPokers.
            UpdateGroupModelTips(comb);

            if (m_postPokerState == CurPostPokerState.MYSELF)
            {
                ShowHandPokerAreaLightTip(true);
            }

            return fTime;
        }

        public float MakeHandcardsWithAni(List<Poker> targetHandcards)
        {
            // Null or empty input returns 0 and leaves the hand untouched.
            if (m_goPokers == null || targetHandcards == null || targetHandcards.Count <= 0)
            {
                return 0;
            }

            List<PokerScripts>  cardScripts = new List<PokerScripts>();
            List<bool> cardCheck = new List<bool>();
            dicCurHandPokerIndex.Clear();

            // Running tweens are killed and types reset to NORMAL so the new slide is the only
            // motion. Every card is entered in the map under its current index as a default.
            for (int i = 0; i < m_goPokers.Count; ++i)
            {
                GameObject goCurPoker = m_goPokers[i];
                if (null == goCurPoker)
                {
                    continue;
                }

                PokerScripts curPoker = goCurPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    continue;
                }
                curPoker.m_curType = CardType.NORMAL;
                goCurPoker.transform.DOKill();
                cardScripts.Add(curPoker);
                dicCurHandPokerIndex.Add(goCurPoker, i);

                cardCheck.Add(false);
            }

            // If any card is null or lacks a script, the method returns 0 before reordering,
            // leaving the map partly filled.
            if (cardScripts.Count != m_goPokers.Count)
            {
                return 0;
            }

            // Each target card claims the first unclaimed object equal to it, so duplicate cards
            // map to distinct objects in order. For objects X, Y, Z and a target Y, Z, X, the
            // values become X 2, Y 0 and Z 1.
            for (int j = 0; j < targetHandcards.Count; ++j)
            {
                Poker tagPoker = targetHandcards[j];

                for (int k = 0; k < m_goPokers.Count; k++)
                {
                    if (cardScripts[k].m_poker.isEqual(tagPoker) && !cardCheck[k])
                    {
                        cardCheck[k] = true;
                        GameObject goSrcPoker = m_goPokers[k];
                        if (dicCurHandPokerIndex.ContainsKey(goSrcPoker))
                        {
                            dicCurHandPokerIndex[goSrcPoker] = j;
                        }
                        break;
                    }
                }
            }

            cardScripts.Clear();
            cardCheck.Clear();

            // Sorting a copy by new index gives the new order, here Y, Z, X. OrderBy is stable, so
            // objects left with equal values keep the copy's enumeration order.
            Dictionary<GameObject, int> d_dic = new Dictionary<GameObject, int>(dicCurHandPokerIndex);
            var tmpSort = from m in d_dic orderby m.Value ascending select m;

            var tmpIt = tmpSort.GetEnumerator();
            m_goPokers.Clear();
            while (tmpIt.MoveNext())
            {
                GameObject goSrcPoker = tmpIt.Current.Key;
                if (null == goSrcPoker)
                    continue;
                m_goPokers.Add(goSrcPoker);
            }

            float fMoveTime = 0.3f;

            // Reparenting and sliding use the new order; the returned time lets callers wait for
            // the slide.
            _resetHandPokerPos(fMoveTime, m_goPokers.Count);

            return fMoveTime;
        }
        /// <summary>
        /// Destroys the old hand, then creates one card per entry up to the number of slots,
        /// parented to slot i and wired for input. An empty list returns before anything is
        /// cleared.
        /// </summary>
        public void MakeHandcards(List<Poker> handcards)
        {
            if (m_goPokers == null || handcards == null || handcards.Count <= 0)
            {
                return;
            }

            //清理上一个
            ClearPokerObjs();

            //创建手牌
            for (int i = 0; i < handcards.Count; ++i)
            {
                if (i >= goDealPositon.Count)
                {
                    break;
                }
                GameObject goPokerUI = PokerFactory.Instance.CreateCardUI(handcards[i], goDealPositon[i].transform, CardProperty.BIG_CARD);

                if (null == goPokerUI)
                {
                    continue;
                }

                //获取手牌宽度
                if (v2PokerSizeDelta.x == 0)
                {
                    RectTransform pokerRect = goPokerUI.GetComponent<RectTransform>();
                    if (null != pokerRect)
                    {
                        v2PokerSizeDelta = pokerRect.sizeDelta;
                    }
                }

                AddListener(goPokerUI);
                m_goPokers.Add(goPokerUI);

                // Only a 14-card hand is moved to the interpolated 14-card positions. Other counts
                // stay at their slots' own positions.
                if (handcards.Count == 14 && i < m_arrFourteenHandPokerPos.Count)
                {
                    goPokerUI.transform.position = m_arrFourteenHandPokerPos[i];
                }
            }
        }
        /// <summary>
        /// Walks the groups left to right with footLen as the running start index. For groups of 3,
        /// 4 and 6 in a 13-card hand, tips get ranges (0,3), (3,4) and (7,6), and the last is
        /// right-bordered because 7 + 6 = 13.
        /// </summary>
        public void UpdateGroupModelTips(PokerModelCombination comb)
        {
            if (comb == null || comb.ModelGroups == null)
            {
                return;
            }
            // DRAG makes _getBottomCount return the full hand size for MakeGroupModelTip's
            // spacing.
            m_bottomNumType = CardType.DRAG;

            int footLen = 0;
            bool curGroupIsUserGroup = false;        //用该变量标记下，当出现连续两个玩家改组时，需要合并成一个玩家改组背景提示

            for (int i = 0; i < comb.ModelGroups.Count; i++)
            {
                PokerModelGroup group = comb.ModelGroups[i];
                if (group == null || group.Cards == null)
                {
                    continue;
                }

                bool bSetSpace = false;     //组合背景是否设置间隔（目前只有玩家改组时，对玩家改组背景之间会有两个像素的间隔）
                // Consecutive user groups alternate the spaced variant: for three user groups in a
                // row the flags are false, true, false. Any other group type resets the run.
                if (group.Type == PokerModelType.UserGroup)
                {
                    if (!curGroupIsUserGroup)
                    {
                        curGroupIsUserGroup = true;
                    }
                    //来到这里说明出现了两个玩家连续改组方式，要合并成一个背景
                    else if (curGroupIsUserGroup)
                    {
                        curGroupIsUserGroup = false;
                        bSetSpace = true;
                    }
                }
                else
                {
                    curGroupIsUserGroup = false;
                }

                int curGroupCount = group.Cards.Count;
                // True when this group ends at the last card, which tells the sizing code to cover
                // that card's full width.
                bool bRightBorder = footLen + curGroupCount == m_goPokers.Count;

                Vector2 tipSizeDelta = Vector2.zero;
                // Invalid group types yield no tip, but footLen still advances, so the later tips
                // keep correct ranges and that stretch of cards has no frame.
                GameObject goGroupModelTip = MakeGroupModelTip(m_goPokers, footLen, curGroupCount, group.Type, bRightBorder, out tipSizeDelta, bSetSpace);
                if (null != goGroupModelTip && footLen < m_goPokers.Count)
                {
                    GameObject goPoker = m_goPokers[footLen];
                    if (null != goPoker)
                    {
                        float pokerWidth = 0;

                        //获取手牌宽度
                        if (v2PokerSizeDelta.x == 0)
                        {
                            RectTransform pokerRect = goPoker.GetComponent<RectTransform>();
                            v2PokerSizeDelta = pokerRect.sizeDelta;
                        }
                        pokerWidth = v2PokerSizeDelta.x;

                        // The tip is aligned to the first card's entry in the layout table for the
                        // current hand size, and the interval comes from the local-space slot
                        // span.
                        Vector3 groupTipsTarPos = _getGroupTipTargetPos(footLen, m_goPokers.Count);
                        Vector3 pokerInterval = _getPokerInterval(m_goPokers.Count);
                        SetGroupTipPosition(goGroupModelTip, tipSizeDelta, groupTipsTarPos, pokerWidth, pokerInterval.x, false, bRightBorder);
                    }
                    m_arrHandPokerGroupTip.Add(goGroupModelTip);

                    // This pair is the same range that GetCurPokerGroupModelTip and the drag code
                    // later read and edit.
                    KeyValuePair<int, int> c_pair = new KeyValuePair<int, int>(footLen, curGroupCount);
                    PokerGroupTipType pokerComb = PokerGroupTipType.None;
                    HandPokerGroupTip curGroupTip = goGroupModelTip.GetComponent<HandPokerGroupTip>();
                    if (null != curGroupTip)
                    {
                        //说明历史记录中有这次组合
                        if (dicLastGroupModelTipsInfo.TryGetValue(c_pair, out pokerComb))
                        {
                            //如果历史记录扑克组合类型和本次扑克组合类型相同，则关闭动画
                            //（其目的是为了在刷新时如果是同样的扑克组合则不需要重新执行动画，会有一定的视觉效果）
                            if (pokerComb == curGroupTip.tipType)
                            {
                                curGroupTip.SetAnimationState(false);
                            }
                        }
                        //没有历史记录则插入该组合和当前扑克组合类型
                        else
                        {
                            dicLastGroupModelTipsInfo.Add(c_pair, curGroupTip.tipType);
                        }
                    }

                    dicGroupModelTipsInfo.Add(goGroupModelTip.transform, c_pair);
                }

                footLen += curGroupCount;
            }
        }

        /// <summary>
        /// Only replaces the range of a tip already in the map; an unknown tip is logged and
        /// ignored.
        /// </summary>
        public void UpdateOneGroupModelTip(Transform tfPokerCombTip, KeyValuePair<int, int> pair)
        {
            if (dicGroupModelTipsInfo == null)
            {
                return;
            }

            KeyValuePair<int, int> curPair;
            if (!dicGroupModelTipsInfo.TryGetValue(tfPokerCombTip, out curPair))
            {
                Gaple.TFDebugLog.Error("HandCardView:UpdateOneGroupModelTip,no tips");
                return;
            }
            dicGroupModelTipsInfo[tfPokerCombTip] = pair;
        }

        /// <summary>
        /// Returns the first tip whose range contains the index. With a tip at (3,4), indices 3 to
        /// 6 return it and index 7 does not. Cards with no frame and an empty map give null.
        /// </summary>
        public Transform GetCurPokerGroupModelTip(int pokerIndex)
        {
            if (dicGroupModelTipsInfo == null || dicGroupModelTipsInfo.Count == 0)
            {
                return null;
            }

            List<Transform> arrCurGroupModelTip = new List<Transform>(dicGroupModelTipsInfo.Keys);

            for (int i = 0; i < arrCurGroupModelTip.Count; i++)
            {
                Transform curGroupModelTip = arrCurGroupModelTip[i];
                if (pokerIndex >= dicGroupModelTipsInfo[curGroupModelTip].Key)
                {
                    if (pokerIndex <= dicGroupModelTipsInfo[curGroupModelTip].Key + dicGroupModelTipsInfo[curGroupModelTip].Value - 1)
                    {
                        return curGroupModelTip;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The range must lie inside the list: with 13 cards, startIndex 10 and count 4 give 10 + 4
        /// &gt; 13 and return null, as do invalid group types and a factory or component failure.
        /// </summary>
        public GameObject MakeGroupModelTip(List<GameObject> pokerObjs, int startIndex, int count, PokerModelType type, bool bRightBorder, out Vector2 tipSizeDelta , bool isYellowUserGroup = false)
        {
            tipSizeDelta = Vector2.zero;
            if (pokerObjs == null || pokerObjs.Count <= 0 || startIndex < 0 || startIndex >= pokerObjs.Count ||
                count <= 0 || startIndex + count > pokerObjs.Count)
            {
                return null;
            }

            if (type == PokerModelType.Invalid || type == PokerModelType.InvalideThree || type == PokerModelType.InvalidStraight)
            {
                return null;
            }

            GameObject goPokerGroupTip = PokerFactory.Instance.CreatePokerGroupTip(type, goCardPool.transform);

            if (null == goPokerGroupTip)
            {
                return null;
            }

            HandPokerGroupTip curTipsInfo = goPokerGroupTip.GetComponent<HandPokerGroupTip>();
            if (null == curTipsInfo)
            {
                return null;
            }

            GameObject goGroupDetails = curTipsInfo.ShowPokerGroupType(type, isYellowUserGroup);

            float pokerWidth = 0;

            //获取手牌宽度
            if (null != pokerObjs[0])
            {
                // Card width comes from the cached size, which is filled from the first card when
                // not yet known.
                if (v2PokerSizeDelta.x == 0)
                {
                    v2PokerSizeDelta = pokerObjs[0].GetComponent<RectTransform>().sizeDelta;
                }
                pokerWidth = v2PokerSizeDelta.x;
            }

            // The spacing follows the count from _getBottomCount rather than pokerObjs.Count, so
            // it matches the layout while a card is out of the hand.
            int TotalCount = _getBottomCount();
            Vector3 v3DealPositonInterval = _getPokerInterval(TotalCount);

            float pokerInterval = v3DealPositonInterval.x;

            // The detail child and the tip root both get the computed size, and tipSizeDelta
            // returns it for positioning.
            tipSizeDelta = ResizeGroupTipDetails(goPokerGroupTip, goGroupDetails, count, pokerInterval, pokerWidth, false, bRightBorder);

            return goPokerGroupTip;
        }

        public void SetGroupTipPosition(GameObject goTips, Vector2 v2TipSizeDelta, Vector3 startPokerPos, float pokerWidth,float interval, bool bLeftBorder = false, bool bRightBorder = false, float moveTime = 0)
        {
            if (null == goTips)
            {
                return;
            }

            // Only x is taken from the start card; the tip keeps its own world y and z, and the
            // point is converted into the tip parent's local space.
            Vector3 v3startPosition = goTips.transform.position;
            v3startPosition.x = startPokerPos.x;

            Vector3 v3LocalPosition = goTips.transform.parent.InverseTransformPoint(v3startPosition);

            float posX = 0;

            // With a tip width of 200, card width 100 and interval 50, the normal offset is 200/2
            // − 100/2 = 50, or 52.25 when not right-bordered. The left-border offset is 100/2 +
            // 200/2 − 50 − 2.25 = 97.75, which becomes 100 when not right-bordered.
            if (bLeftBorder)
            {
                posX = pokerWidth / 2 + v2TipSizeDelta.x / 2 - interval - 2.25f;
            }
            else
            {
                posX = v2TipSizeDelta.x / 2 - pokerWidth / 2;
            }

            Vector3 v3EndPosition = v3LocalPosition;
            if (bRightBorder)
            {
                v3EndPosition.x += posX;
            }
            else
            {
                v3EndPosition.x += posX + 2.25f;
            }

            // A moveTime of 0 places the tip at once; otherwise it tweens to the same point.
            if (moveTime == 0)
            {
                goTips.transform.localPosition = v3EndPosition;
            }
            else
            {
                goTips.transform.DOLocalMove(v3EndPosition, moveTime);
            }
        }
       
        /// <summary>
        /// Picks the 12- or 13-card table for those counts, and the 14-card table for every other
        /// count. An index outside the chosen table returns Vector3.zero.
        /// </summary>
        public Vector3 _getGroupTipTargetPos(int targetIndex, int BottomCount)
        {
            List<Vector3> arrHandPokerPos = null;
            if (BottomCount == 12)
            {
                arrHandPokerPos = m_arrTwelveHandPokerPos;
            }
            else if (BottomCount == 13)
            {
                arrHandPokerPos = m_arrThirteenHandPokerPos;
            }
            else
            {
                arrHandPokerPos = m_arrFourteenHandPokerPos;
            }

            if (arrHandPokerPos == null || targetIndex >= arrHandPokerPos.Count || targetIndex < 0)
            {
                return Vector3.zero;
            }

            return arrHandPokerPos[targetIndex];
        }

        public Vector3 _getPokerInterval(int count)
        {
            // Uses local positions, unlike the world-space layout tables. A local span of 650
            // gives an interval of 50 for 14 cards and about 54.2 for 13; a count of 1 divides by
            // zero and yields infinite or NaN components instead of throwing.
            Vector3 v3DealBeginPositon = goDealPositon[goDealPositon.Count - 1].transform.localPosition - goDealPositon[0].transform.localPosition;


            Vector3 v3DealPositonInterval = v3DealBeginPositon / (count - 1);
            Vector3 v3FinalInterval = v3DealPositonInterval;

            v3FinalInterval = v3DealPositonInterval;

            return v3FinalInterval;
        }

        /// <summary>
        /// 调整相应牌组合亮框长度
        /// </summary>
        /// <param name="goParent"></param>
        /// <param name="goDetails"></param>
        /// <param name="count"></param>
        /// <param name="interval">牌之间的间隔</param>
        /// <param name="pokerWidth">手牌的宽度</param>
        /// <param name="bLeftBorder">是否靠最左边 默认为false</param>
        /// <param name="bRightBorder">是否靠最右边 默认为false</param>
        /// <returns>返回备用亮框大小</returns>
        public Vector2 ResizeGroupTipDetails(GameObject goParent, GameObject goDetails, int count,float interval, float pokerWidth, bool bLeftBorder = false, bool bRightBorder = false,float moveTime = 0)
        {
            // Sizes the tip's detail child and copies that size to the tip root.
            if (null == goParent || null == goDetails)
            {
                return Vector2.zero;
            }

            //子对象的适配
            RectTransform rectChild = goDetails.GetComponent<RectTransform>();
            if (null == rectChild)
            {
                return Vector2.zero;
            }

            Vector2 childByUsedSizeDelta = rectChild.sizeDelta;

            // A right-bordered group spans (count − 1) intervals plus one full card, while other
            // groups span count intervals. With interval 50, card 100 and count 4 that is 250
            // against 200.
            if (bRightBorder)
            {
                childByUsedSizeDelta.x = interval * (count - 1) + pokerWidth;
            }
            else
            {
                childByUsedSizeDelta.x = interval * count;
            }

            // A left-bordered tip gives up (card − interval − 3): 250 − (100 − 50 − 3) = 203.
            if (bLeftBorder)
            {
                childByUsedSizeDelta.x -= pokerWidth - interval - 3;
            }

            // When animated, the root's size is copied only when the tween completes, but the
            // target size is returned at once for positioning.
            if (moveTime > 0)
            {
                rectChild.DOSizeDelta(childByUsedSizeDelta, moveTime).OnComplete(() =>
                {
                    RectTransform parentRect = goParent.GetComponent<RectTransform>();
                    if (null != parentRect)
                    {
                        parentRect.sizeDelta = rectChild.sizeDelta;
                    }
                });
            }
            else
            {
                rectChild.sizeDelta = childByUsedSizeDelta;
                RectTransform parentRect = goParent.GetComponent<RectTransform>();
                if (null != parentRect)
                {
                    parentRect.sizeDelta = rectChild.sizeDelta;
                }
            }

            return childByUsedSizeDelta;

        }

        #endregion

        #region MyselfPoker
        /// <summary>
        /// 自己摸牌
        /// </summary>
        public float MyselfGetPokerFromDeck(Poker m_poker, Transform tfHeapNumLayer)
        {
            // The drawn card is appended before its script is checked. It starts face down at the
            // deck's position and lands in the last slot; the result is the flight time plus the
            // open clip's length, or 0.
            _showGroupBtn(false);

            Transform tfCardPos = null;
            if (goDealPositon.Count > 0)
            {
                tfCardPos = goDealPositon[goDealPositon.Count - 1].transform;
            }

            GameObject goPokerUI = PokerFactory.Instance.CreateCardUI(m_poker, tfCardPos, CardProperty.BIG_CARD);
            m_goPokers.Add(goPokerUI);
            PokerScripts curPoker = goPokerUI.GetComponent<PokerScripts>();
            if (null == curPoker)
            {
                return 0;
            }
            curPoker.ShowPokerBack();
            goPokerUI.transform.position = tfHeapNumLayer.position;
            float aniLength = _playGetPokerFromDeck(goPokerUI, tfCardPos);

            return aniLength;
        }
        /// <summary>
        /// 播放抽牌堆牌动画
        /// </summary>
        /// <param name="goPoker"></param>
        /// <param name="tfTarget"></param>
        private float _playGetPokerFromDeck(GameObject goPoker, Transform tfTarget)
        {
            // Input is locked and the map rebuilt so the new card has the last index. The tip
            // update then uses the default previous index 14: with the new card at 13, neither
            // crossing test holds, so no ranges change and the tips are only re-laid out for the
            // slot count.
            float moveTime = 0.7f;
            EnableCollatBtnClickEvent(false);
            ShowHandPokerMask(true);
            _setCurHandPokerIndex();
            DynamicUpdatePokerGroupTips(goPoker.transform, CardType.DRAG, null, goDealPositon.Count, moveTime);
            string aniName = "Bottom_GetCard_OpenPoker";
            Animation anipoker = goPoker.GetComponent<Animation>();
            if (anipoker != null)
            {
                // A missing open clip returns 0 before any tween starts.
                AnimationClip clipOpenPoker = anipoker.GetClip(aniName);
                if (null == clipOpenPoker)
                {
                    return 0;
                }
                // Sequence: a 0.7 second flight to the slot, then the open clip, then
                // _setPlayOverParent after the clip's length. The other cards slide to the 14-card
                // layout during the flight.
                goPoker.transform.DOMove(tfTarget.position, moveTime).OnComplete(
                    () => { 
                        _playOpenPokerAni(goPoker, anipoker, clipOpenPoker); 
                    });

                AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);
                _handPokerSetPosAfterGet(moveTime);
                float aniLength = clipOpenPoker.length + moveTime;

                return aniLength;
            }

            return 0;
        }
        /// <summary>
        /// The card is snapped onto its slot before the clip plays, and the end callback is timed
        /// to the clip's length.
        /// </summary>
        private void _playOpenPokerAni(GameObject m_poker, Animation anipoker, AnimationClip ac)
        {
            m_poker.transform.localPosition = Vector3.zero;
            anipoker.Play(ac.name);
            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendInterval(ac.length).AppendCallback(() =>
            {
                _setPlayOverParent(m_poker);
            });
        }

        /// <summary>
        /// Restores identity local transform under the slot, then makes the card interactive and
        /// lifts the locks set at the start of the draw.
        /// </summary>
        private void _setPlayOverParent(GameObject goPoker)
        {
            goPoker.transform.localPosition = Vector3.zero;
            goPoker.transform.localEulerAngles = Vector3.zero;
            goPoker.transform.localScale = Vector3.one;

            AddListener(goPoker);
            ShowHandPokerAreaLightTip(true);
            EnableCollatBtnClickEvent(true);
            ShowHandPokerMask(false);
        }

        /// <summary>
        /// Draws from the discard pool. The returned time covers only the 0.6 second flight, not
        /// the 0.5 second re-layout of the other cards.
        /// </summary>
        public float MyselfGetPokerFromPorkPool(Poker lastPoker, Poker drawnPoker, Transform tfPoolNumLayer)
        {
            _showGroupBtn(false);
            ShowHandPokerMask(true);
            // A valid lastPoker is recreated under the pool number layer; that object is not
            // tracked by this view.
            if (lastPoker != null && lastPoker.isValid())
            {
                PokerFactory.Instance.CreateCardUI(lastPoker, tfPoolNumLayer, CardProperty.BIG_CARD);

            }

            Transform tfCardPos = null;
            if (goDealPositon.Count > 0)
            {
                tfCardPos = goDealPositon[goDealPositon.Count - 1].transform;
            }
            GameObject goDrawnPoker = PokerFactory.Instance.CreateCardUI(drawnPoker, tfCardPos, CardProperty.BIG_CARD);

            if (null == goDrawnPoker)
            {
                return 0;
            }

            float curMoveTime = 0.6f;       //摸牌堆牌飞到手牌区移动的时间
            Transform tfTarget = null;
            if (goDealPositon.Count > 0)
            {
                tfTarget = goDealPositon[goDealPositon.Count - 1].transform;
            }

            // Appending before _setCurHandPokerIndex gives the drawn card the last index for the
            // tip update.
            m_goPokers.Add(goDrawnPoker);

            goDrawnPoker.transform.position = tfPoolNumLayer.position;
            EnableCollatBtnClickEvent(false);
            goDrawnPoker.transform.DOMove(tfTarget.position, curMoveTime).OnComplete
                (
                     () =>
                     {
                         _commpleteGetPokerFromPorkPool(goDrawnPoker);
                     }
                );

            AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);
            _handPokerSetPosAfterGet(.5f);
            _setCurHandPokerIndex();
            DynamicUpdatePokerGroupTips(goDrawnPoker.transform, CardType.DRAG, null, goDealPositon.Count, curMoveTime);
            return curMoveTime;
        }

        /// <summary>
        /// Runs when the flight ends: wires the card for input and lifts the locks set in
        /// MyselfGetPokerFromPorkPool.
        /// </summary>
        private void _commpleteGetPokerFromPorkPool(GameObject goDrawnPoker)
        {

            AddListener(goDrawnPoker.gameObject);
            ShowHandPokerAreaLightTip(true);
            EnableCollatBtnClickEvent(true);
            ShowHandPokerMask(false);
        }

        private void _handPokerSetPosAfterGet(float time = .5f)
        {
            // Every card but the last, which is the drawn card in flight, slides to its 14-card
            // position and has its type reset to NORMAL. Nothing happens if the hand is larger
            // than the 14-card table.
            if (m_goPokers.Count <= m_arrFourteenHandPokerPos.Count)
            {
                for (int i = 0; i < m_goPokers.Count - 1; i++)
                {
                    GameObject goPoker = m_goPokers[i];

                    if (null == goPoker)
                    {
                        continue;
                    }
                    goPoker.transform.DOMove(m_arrFourteenHandPokerPos[i], time);
                    PokerScripts poker = goPoker.GetComponent<PokerScripts>();
                    if (null == poker)
                    {
                        continue;
                    }

                    poker.m_curType = CardType.NORMAL;
                }

            }
        }

        /// <summary>
        /// 重置所有手牌位置
        /// </summary>
        /// <param name="moveTime">移动的时间</param>
        private void _resetHandPokerPos(float moveTime = .5f, int curHandPokerCount = 13)
        {
            // All cards are reparented under their matching slots before any tween starts.
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                if (null == m_goPokers[i])
                {
                    continue;
                }

                m_goPokers[i].transform.SetParent(goDealPositon[i].transform);
            }
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];
                if (null == goPoker)
                {
                    continue;
                }

                // Each card sets the animation lock, and the first completed tween clears it; all
                // tweens share one duration.
                _changePlayPokerAniState(true);

                // 13 cards slide to their slot origins and 14 cards to the 14-card table. Other
                // counts are reparented without a tween, and the lock set above stays on.
                if (curHandPokerCount == 13)
                {
                    goPoker.transform.DOLocalMove(Vector3.zero, moveTime).OnComplete(() =>
                    {
                        _changePlayPokerAniState(false);
                    });
                }
                else if (curHandPokerCount == 14)
                {
                    if (i < m_arrFourteenHandPokerPos.Count)
                    {
                        goPoker.transform.DOMove(m_arrFourteenHandPokerPos[i], moveTime).OnComplete(() =>
                        {
                            _changePlayPokerAniState(false);
                        });
                    }
                }

                PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                // A card without PokerScripts ends the method, so later cards keep their types and
                // get no tween.
                if (null == curPoker)
                {
                    return;
                }
                curPoker.m_curType = CardType.NORMAL;
            }
        }
        #endregion

        #region Click And Drag Poker Event
        /// <summary>
        /// 设置发牌结束时监听手牌事件许可
        /// </summary>
        /// <param name="isEnable"></param>
        public void EnableCollatBtnClickEvent(bool isEnable)
        {
            // The bool is boxed as the event payload for the collating-button listeners.
            object enMsg = isEnable as object;
            m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_ENABLE_COLLATING_BTN_EVENT, enMsg);
        }
        /// <summary>
        /// 播放玩家牌的星星闪耀动画
        /// </summary>
        public float PlayStarAppearAni()
        {
            // Returns the star clip length from the last wildcard found, or 0 when there is none.
            float aniLength = 0;
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];

                if (null == goPoker)
                {
                    continue;
                }

                PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    continue;
                }
                
                if (curPoker.m_poker.IsWildcardPoker && null != curPoker.goImageJoker)
                {
                    aniLength = _spawnPrefab("Star_Appear", curPoker.goImageJoker.transform);
                    Sequence mySequence = DOTween.Sequence();
                    // Each wildcard schedules its own callback. The first to fire reveals every
                    // joker image and despawns every star, and later ones find the star list
                    // empty.
                    mySequence.AppendInterval(aniLength).AppendCallback(_onCompleteStarAppearAni);
                }
            }
            return aniLength;
        }

        /// <summary>
        /// Shows joker images on every wildcard card, then releases every tracked star effect.
        /// </summary>
        private void _onCompleteStarAppearAni()
        {
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];

                if (null == goPoker)
                {
                    continue;
                }

                PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    continue;
                }

                if (curPoker.m_poker.IsWildcardPoker)
                {
                    curPoker.ShowImgJoker(true);
                }

            }
            for (int i = 0; i < tfsStarAppearAni.Count; i++)
            {
                Transform curStar = tfsStarAppearAni[i];

                if (null == curStar)
                {
                    continue;
                }
                ObjectPoolHelper.Instance.DespawnPrefab(ref curStar, ObjectPoolHelper.ParticlePoolName);
            }

            tfsStarAppearAni.Clear();
        }

        /// <summary>
        /// Always spawns the same pooled effect; aniName only picks which spine animation it plays,
        /// and the return value is that animation's length.
        /// </summary>
        private float _spawnPrefab(string aniName, Transform tfParent, bool isLoop = false)
        {
            Transform curTfParent = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfParent);
            if (null == curTfParent)
            {
                return 0;
            }
            tfsStarAppearAni.Add(curTfParent);
            float aniLenth = Gaple.Table.CommonTool.PlaySpineAni(aniName, curTfParent, isLoop);
            return aniLenth;
        }

        /// <summary>
        /// 发牌时发所有牌出来
        /// </summary>
        /// <param name="m_pokers"></param>
        public float DealCard(List<Poker> m_pokers)
        {
            // Input is locked for the whole deal. Cards are created for as many entries as there
            // are slots, and wildcard jokers stay hidden until PlayStarAppearAni.
            EnableCollatBtnClickEvent(false);
            ShowHandPokerMask(true);
            for (int i = 0; i < m_pokers.Count; i++)
            {
                if (goDealPositon.Count > i)
                {
                    GameObject goPokerUI = PokerFactory.Instance.CreateCardUI(m_pokers[i],
                        goDealPositon[i].transform, CardProperty.BIG_CARD);

                    // A failed creation returns 0 at once, before the deal clip and its unlock
                    // callback.
                    if (null == goPokerUI)
                    {
                        return 0;
                    }

                    PokerScripts curPoker = goPokerUI.GetComponent<PokerScripts>();
                    if (null != curPoker && curPoker.m_poker.IsWildcardPoker)
                    {
                        curPoker.ShowImgJoker(false);
                    }

                    m_goPokers.Add(goPokerUI);
                    AddListener(goPokerUI);
                }

            }

            if (null != aniDeal)
            {
                AnimationClip aniDealClip = aniDeal.GetClip("Deal");
                if (null != aniDealClip)
                {
                    // Toggling the object off and on restarts the deal clip. The return value is
                    // the clip's length, at which point input is unlocked.
                    aniDeal.gameObject.SetActive(false);
                    aniDeal.gameObject.SetActive(true);
                    aniDeal.Play(aniDealClip.name);
                    AudioManager.Instance.SoundPlay(AudioType.Table_DealCards);
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.AppendInterval(aniDealClip.length).AppendCallback(() =>
                    {
                        EnableCollatBtnClickEvent(true);
                        ShowHandPokerMask(false);
                    });

                    return aniDealClip.length;
                }
            }

            return 0;
        }
        /// <summary>
        /// Handlers are assigned with =, so a repeat call replaces them rather than stacking them.
        /// RemoveListener first resets the card's type to NORMAL.
        /// </summary>
        public void AddListener(GameObject goPoker)
        {
            if (null == goPoker)
            {
                return;
            }

            PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
            
            if (null == curPoker)
            {
                return;
            }

            RemoveListener(goPoker);

            curPoker.m_listenState = CardListenState.ENAABLE_LISTEN_EVENT;
            ClickListenerEvent.Get(goPoker).onClick = SingleClickEvent;
            ClickListenerEvent.Get(goPoker).onBeginDrag = OnBeginDragPokerEvent;
            ClickListenerEvent.Get(goPoker).onEndDrag = OnEndDragPokerEvent;
        }
        /// <summary>
        /// Handlers stay attached; the card is turned off through its listen state, which the click
        /// and begin-drag handlers check, and its type is reset to NORMAL.
        /// </summary>
        public void RemoveListener(GameObject goPoker)
        {
            if (null == goPoker)
            {
                return;
            }
            PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();

            if (null == curPoker)
            {
                return;
            }
            curPoker.m_listenState = CardListenState.DISABLE_LISTEN_EVENT;

            curPoker.m_curType = CardType.NORMAL;
        }

        /// <summary>
        /// Index the dragged card had at the previous drag frame, used as the previous index when
        /// tips are adjusted; -1 means no drag is in progress.
        /// </summary>
        private int lastDragIndex = -1;
        /// <summary>
        /// Refused while an animation runs or the card is not listening.
        /// </summary>
        public void OnBeginDragPokerEvent(GameObject go)
        {
            if (isPlayPokerAni)
            {
                return;
            }

            PokerScripts curPoker = go.GetComponent<PokerScripts>();
            if (null == curPoker)
            {
                return;
            }

            if (curPoker.m_listenState == CardListenState.DISABLE_LISTEN_EVENT)
            {
                return;
            }

            // Other raised cards are lowered, collating buttons, the area light and the group
            // button are hidden, and the dragged card gets the selection light.
            _resetHandPokerStateBeforeDrag(go);

            EnableCollatBtnClickEvent(false);

            ShowHandPokerAreaLightTip(false);

            _showGroupBtn(false);

            _spawnHandPokerLight(go.transform);

            _setCurHandPokerIndex();

            curStartDraglastIndex = 0;
           
            // A card missing from the map is logged, and TryGetValue leaves the start index at 0.
            if (!dicCurHandPokerIndex.TryGetValue(go, out curStartDraglastIndex))
            {
                Gaple.TFDebugLog.Error("HandCardView:OnBeginDragPokerEvent,lastIndex is null");
            }  

            // Picks the inside and outside layout tables for the current hand size before any card
            // moves.
            _setCurHandPokerPos();

            dragCardlastType = curPoker.m_curType;
            _setPokerCurType(go, CardType.DRAG);
            // Reparenting to the panel frees the card from its slot while the coroutine drives it.
            go.transform.SetParent(TfPanel);
            go.transform.SetAsLastSibling();
            StartCoroutine(DragHandPoker(go.transform));
        }

        /// <summary>
        /// Lowers every other card that is not NORMAL at once (moveTime 0), so only the dragged
        /// card is raised.
        /// </summary>
        public void _resetHandPokerStateBeforeDrag(GameObject goDragPoker)
        {
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];
                if (null == goPoker)
                {
                    continue;
                }

                if (goPoker == goDragPoker)
                {
                    continue;
                }

                PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    continue;
                }

                if (curPoker.m_curType == CardType.NORMAL)
                {
                    continue;
                }

                UpPoker(goPoker, false);
            }
        }

        /// <summary>
        /// Null entries are skipped but still use up their index, so the map's indices always match
        /// list positions.
        /// </summary>
        private void _setCurHandPokerIndex()
        {
            dicCurHandPokerIndex.Clear();
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject curPoker = m_goPokers[i];
                if (null == curPoker)
                {
                    continue;
                }
                dicCurHandPokerIndex.Add(curPoker, i);
            }
        }

        /// <summary>
        /// For 13 cards the hand uses the 13-card table and the outside layout the 12-card table,
        /// because one card has left. For 14 cards it is 14 and 13. These are references to the
        /// stored tables, not copies, and other counts keep the previous references.
        /// </summary>
        private void _setCurHandPokerPos()
        {
            if (m_goPokers.Count == 13)
            {
                m_curPokerPosAfterDragOutOfHandPoker = m_arrTwelveHandPokerPos;
                m_curPokerPos = m_arrThirteenHandPokerPos;
            }
            else if (m_goPokers.Count == 14)
            {
                m_curPokerPosAfterDragOutOfHandPoker = m_arrThirteenHandPokerPos;
                m_curPokerPos = m_arrFourteenHandPokerPos;
            }
        }

        /// <summary>
        /// Each frame the card follows touch 0 at its starting screen depth, raised 10 world units.
        /// The loop ends when the touch is neither stationary nor moving, the card is gone, or an
        /// animation starts.
        /// </summary>
        public IEnumerator DragHandPoker(Transform tfDragPoker)
        {
            Vector3 ScreenSpace = Camera.main.WorldToScreenPoint(tfDragPoker.position);
            Vector3 offset = new Vector3(0, 10f, 0);

            while (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (tfDragPoker == null || isPlayPokerAni)
                {
                    break;
                }

                Vector3 curTouchPos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, ScreenSpace.z);

                Vector3 curPos = Camera.main.ScreenToWorldPoint(curTouchPos) + offset;
                tfDragPoker.position = curPos;
                _moveHandPoker(tfDragPoker);

                yield return Yielders.EndOfFrame;
            }
        }

        /// <summary>
        /// Runs every drag frame: reorders the hand when the card passes a neighbour inside the
        /// hand area, closes the gap when it leaves the area, then updates the group tips.
        /// </summary>
        private void _moveHandPoker(Transform tfDragPoker)
        {
            int curDragPokerIndex = 0;
            Vector3 arrangePos1 = Vector3.zero;
            Vector3 arrangePos2 = Vector3.zero;
            Vector3 arrangePos3 = Vector3.zero;

            // Without exactly five seat transforms the border is y 0, because arrangePos1 stays
            // Vector3.zero.
            if (tfPlayers != null && tfPlayers.Length == 5)
            {
                if (null != tfPlayers[0])
                {
                    arrangePos1 = tfPlayers[0].position;
                }
                if (null != tfPlayers[1])
                {
                    arrangePos2 = tfPlayers[1].position;
                }
                if (null != tfPlayers[4])
                {
                    arrangePos3 = tfPlayers[4].position;
                }
            }

            float moveTime = .2f;
            // The index is read once, before any reorder in this frame, and serves later as the
            // previous index for the tip update.
            dicCurHandPokerIndex.TryGetValue(tfDragPoker.gameObject, out curDragPokerIndex);

            Transform tfCurGroupTipBeforeChange = GetCurPokerGroupModelTip(curDragPokerIndex);

            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];
                if (null == goPoker)
                {
                    Gaple.TFDebugLog.Error("HandPokerView:_moveHandPoker,poker is null");
                    return;
                }

                if (goPoker == tfDragPoker.transform)
                {
                    continue;
                }

                int curPokerIndex = 0;

                dicCurHandPokerIndex.TryGetValue(goPoker, out curPokerIndex);

                // A neighbour is passed when the card is right of it while holding a lower index,
                // or left of it while holding a higher one.
                if ((tfDragPoker.transform.position.x > goPoker.transform.position.x && curDragPokerIndex < curPokerIndex) ||
                    (tfDragPoker.transform.position.x < goPoker.transform.position.x && curDragPokerIndex > curPokerIndex))
                {
                    //拖动的牌在手牌区内时
                    if (tfDragPoker.position.y <= arrangePos1.y)
                    {
                        CardType lastPokerType = _getPokerCurType(tfDragPoker.gameObject);
                        // On the player's turn, coming back into the hand from outside hides the
                        // pool light tip.
                        if (m_postPokerState == CurPostPokerState.MYSELF && lastPokerType != CardType.DRAG)
                        {
                            bool bShow = false;
                            bool isOut = false;
                            m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP, new object[] { bShow, isOut });
                        }

                        _setPokerCurType(tfDragPoker.gameObject, CardType.DRAG);

                        // Moving the card to the passed neighbour's index shifts the cards in
                        // between by one. Dragging index 2 past index 5 puts it at 5, and the
                        // cards at 3 to 5 move to 2 to 4.
                        m_goPokers.Remove(tfDragPoker.gameObject);
                        m_goPokers.Insert(curPokerIndex, tfDragPoker.gameObject);

                        if (goDealPositon.Count < m_goPokers.Count)
                        {
                            Gaple.TFDebugLog.Error("HandCardView:_moveHandPoker,goDealPositon count is smaller m_goPokers");
                            break;
                        }
                        for (int j = 0; j < m_goPokers.Count; j++)
                        {
                            GameObject curGoPoker = m_goPokers[j];

                            if (null == curGoPoker || curGoPoker == tfDragPoker.gameObject)
                            {
                                continue;
                            }

                            curGoPoker.transform.SetParent(goDealPositon[j].transform);

                            // Cards already at their target position are not tweened again.
                            if (curGoPoker.transform.position != m_curPokerPos[j])
                            {
                                curGoPoker.transform.DOMove(m_curPokerPos[j], moveTime);
                            }

                        }

                        // The map is rebuilt so the next neighbour test in this loop sees the new
                        // order.
                        _setCurHandPokerIndex();

                        continue;
                    }
                }

                //拖动的牌在手牌区外时
                if (tfDragPoker.position.y > arrangePos1.y)
                {
                    CardType lastPokerType = _getPokerCurType(tfDragPoker.gameObject);
                    if (lastPokerType != CardType.DRAG_OUTOF_HANDPOKER)
                    {
                        if (m_postPokerState == CurPostPokerState.MYSELF && lastPokerType != CardType.DRAG_OUTOF_HANDPOKER)
                        {
                            bool bShow = true;
                            bool isOut = false;
                            // On the player's turn, leaving the hand shows the pool light tip.
                            m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP, new object[] { bShow, isOut });
                        }

                        _setPokerCurType(tfDragPoker.gameObject, CardType.DRAG_OUTOF_HANDPOKER);

                        m_goPokers.Remove(tfDragPoker.gameObject);
                        // The dragged card moves to the end of the list, and the rest close up
                        // into the layout for one fewer card.
                        m_goPokers.Insert(m_goPokers.Count, tfDragPoker.gameObject);
                        for (int j = 0; j < m_goPokers.Count; j++)
                        {
                            GameObject curGoPoker = m_goPokers[j];

                            if (null == curGoPoker || curGoPoker == tfDragPoker.gameObject)
                            {
                                continue;
                            }
                            curGoPoker.transform.SetParent(goDealPositon[j].transform);
                            curGoPoker.transform.DOMove(m_curPokerPosAfterDragOutOfHandPoker[j], moveTime);
                        }
                    }
                }
            }

            PokerScripts dragPokerScripts = tfDragPoker.GetComponent<PokerScripts>();
            if (null == dragPokerScripts)
            {
                return;
            }
            m_bottomNumType = dragPokerScripts.m_curType;

            // Out of the hand, the spacing count leaves the dragged card out.
            int BottomCount = _getBottomCount();

            lastDragIndex = curDragPokerIndex;
            // The previous index comes from this frame's start and the current index from the
            // updated map, so the tip update sees where the card moved from and to.
            DynamicUpdatePokerGroupTips(tfDragPoker, m_bottomNumType, tfCurGroupTipBeforeChange, BottomCount, moveTime, curDragPokerIndex);

            // After leaving the hand the map is rebuilt after the tip update, so that update still
            // read the card's old index.
            if (dragPokerScripts.m_curType == CardType.DRAG_OUTOF_HANDPOKER)
            {
                _setCurHandPokerIndex();
            }
        }
        #endregion
        /// <summary>
        /// With 14 cards and one dragged out of the hand this gives 13; otherwise it is the full
        /// count.
        /// </summary>
        private int _getBottomCount()
        {
            return m_bottomNumType == CardType.DRAG_OUTOF_HANDPOKER ? m_goPokers.Count - 1 : m_goPokers.Count;
        }

        /// <summary>
        /// Inclusive range test: (3,4) contains indices 3 through 6.
        /// </summary>
        private bool _bIndexInPokerGroupTip(int index, KeyValuePair<int, int> pair)
        {
            if (index >= pair.Key && index <= pair.Key + pair.Value - 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the first index is left of the range and the second right of it, meaning a
        /// move crossed the whole group. For (3,4), (1,8) is true and (8,1) is false, so callers
        /// swap the arguments to test a leftward move.
        /// </summary>
        private bool _bTwoIndexOutOfGroupTip(int lastDragIndex,int curDragIndex, KeyValuePair<int, int> pair)
        {
            if (lastDragIndex < pair.Key && curDragIndex > pair.Key + pair.Value - 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shifts, grows or shrinks each tip's range for one card move, using the previous index,
        /// the current index from the map, and the tip that covered the previous index. It then
        /// re-lays out every tip and removes those left empty. A card missing from the map changes
        /// nothing.
        /// </summary>
        public  void DynamicUpdatePokerGroupTips(Transform tfCurPoker, CardType cardType, Transform tfCurGroupTipBeforeChange, int totalBottomCount, float moveTime, int lastDragIndex = 14)
        {
             //判断当前拖动扑克是否在牌组合亮框范围内
            int curDragPokerIndex = 0;
            if (dicCurHandPokerIndex.TryGetValue(tfCurPoker.gameObject, out curDragPokerIndex))
            {
                Transform tfCurGroupTip = GetCurPokerGroupModelTip(curDragPokerIndex);

                if (cardType == CardType.DRAG)
                {
                    // Moving from a frameless spot to a frameless spot: a tip fully crossed by the
                    // move shifts by one, opposite to the move. Dragging from 2 to 7 across (3,4)
                    // gives (2,4). The loop stops at the first tip that was not crossed.
                    if (null == tfCurGroupTipBeforeChange)
                    {
                        if (null == tfCurGroupTip)
                        {
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (!dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    continue;
                                }
                                //lastDragPokerIndex在组合亮框前，curDragPokerIndex在组合亮框最后
                                if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragPokerIndex, curTipsPair))
                                {
                                    curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                }
                                else if (_bTwoIndexOutOfGroupTip(curDragPokerIndex, lastDragIndex, curTipsPair))//lastDragPokerIndex在组合亮框后，curDragPokerIndex在组合亮框最前
                                {
                                    curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value);
                                }
                                else
                                {
                                    break;
                                }
                                UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                            }
                        }
                        else
                        {
                            // Landing inside a tip from a frameless spot. Moving right, crossed
                            // tips shift left and the tip that was entered becomes (key − 1, count
                            // + 1): from 1 to 5 in (3,4) it becomes (2,5). Moving left, crossed
                            // tips shift right and the entered tip gains one at its end: from 9 to
                            // 4 in (3,4) it becomes (3,5).
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (!dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    continue;
                                }

                                if (lastDragIndex < curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                    }
                                    else if (_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value + 1);
                                    }
                                }
                                else if (lastDragIndex > curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(curDragPokerIndex, lastDragIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value);
                                    }
                                    else if (_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value + 1);
                                    }
                                }

                                UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                            }
                        }
                    }
                    else
                    {
                        if (null == tfCurGroupTip)
                        {
                            // Leaving a tip for a frameless spot. Moving right, the tip that was
                            // left keeps its start and loses one card: from 4 to 9, (3,4) becomes
                            // (3,3). Moving left it becomes (key + 1, count − 1): from 5 to 1,
                            // (3,4) becomes (4,3). Crossed tips shift as above.
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (!dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    continue;
                                }
                                if (lastDragIndex < curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                    }
                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value - 1);
                                    }
                                }
                                else if (lastDragIndex > curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(curDragPokerIndex, lastDragIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value);
                                    }
                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value - 1);
                                    }
                                }

                                UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                            }
                        }
                        else
                        {
                            // Moving between tips. A move within one tip leaves its range
                            // unchanged, the tip that was left shrinks, the tip that was entered
                            // grows, and crossed tips shift, with the same arithmetic as the two
                            // branches above.
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (!dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    continue;
                                }

                                if (lastDragIndex < curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                    }

                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && _bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        continue;
                                    }
                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && !_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value - 1);
                                    }
                                    else if (!_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && _bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value + 1);
                                    }
                                }
                                else if (lastDragIndex > curDragPokerIndex)
                                {
                                    if (_bTwoIndexOutOfGroupTip(curDragPokerIndex, lastDragIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value);
                                    }
                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && _bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        continue;
                                    }
                                    else if (_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && !_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value - 1);
                                    }
                                    else if (!_bIndexInPokerGroupTip(lastDragIndex, curTipsPair) && _bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value + 1);
                                    }
                                }
                                UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                            }
                        }
                    }

                }
                else if (cardType == CardType.DRAG_OUTOF_HANDPOKER)
                {
                    // Card taken out of the hand. With no tip before or after, tips starting right
                    // of its old index shift left by one.
                    if (null == tfCurGroupTipBeforeChange)
                    {
                        if (null == tfCurGroupTip)
                        {
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    if (curDragPokerIndex < curTipsPair.Key)
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                        UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No tip before but one now: the tip containing the index grows by
                            // one, and tips starting right of it shift right by one.
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    if (_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value + 1);
                                    }
                                    else if (curDragPokerIndex < curTipsPair.Key && curDragPokerIndex >= 0)
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key + 1, curTipsPair.Value);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The card left a tip: that tip loses one card, and every tip after it in
                        // m_arrHandPokerGroupTip, matched by object name and so left of nothing,
                        // shifts left by one.
                        if (null == tfCurGroupTip)
                        {
                            KeyValuePair<int, int> curTipsPair;
                            if (dicGroupModelTipsInfo.TryGetValue(tfCurGroupTipBeforeChange, out curTipsPair))
                            {
                                curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value - 1);
                                UpdateOneGroupModelTip(tfCurGroupTipBeforeChange, curTipsPair);
                            }

                            int curGroupModelTipIndex = -1;
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];

                                if (tfCurGroupTipBeforeChange.name.Equals(curGroupTipsInfo.name))
                                {
                                    curGroupModelTipIndex = i;
                                    continue;
                                }
                                if (curGroupModelTipIndex < 0)
                                {
                                    continue;
                                }
                                if (dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                    UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                                }
                            }
                        }
                        else
                        {
                            // Both lookups found a tip: the tip containing the index loses one
                            // card, and tips starting right of it shift left.
                            for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                            {
                                GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                                KeyValuePair<int, int> curTipsPair;
                                if (dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                                {
                                    if (_bIndexInPokerGroupTip(curDragPokerIndex, curTipsPair))
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key, curTipsPair.Value - 1);
                                    }
                                    else if (curDragPokerIndex < curTipsPair.Key && curDragPokerIndex >= 0)
                                    {
                                        curTipsPair = new KeyValuePair<int, int>(curTipsPair.Key - 1, curTipsPair.Value);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    UpdateOneGroupModelTip(curGroupTipsInfo.transform, curTipsPair);
                                }
                            }
                        }
                    }
                }

                // In the layout pass pokerWidth holds the slot interval and pokerTipInterval the
                // card width; both are handed to the callees in the order their parameters expect.
                Vector3 pokerInterval = _getPokerInterval(totalBottomCount);

                float pokerWidth = pokerInterval.x;


                // Empty tips are collected and destroyed after the loop, because ClearOneGroupTip
                // removes entries from the list being iterated.
                List<GameObject> arrToDestroyGroupTip = new List<GameObject>();
               
                for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++)
                {
                    GameObject curGroupTipsInfo = m_arrHandPokerGroupTip[i];
                    KeyValuePair<int, int> curTipsPair;
                    if (!dicGroupModelTipsInfo.TryGetValue(curGroupTipsInfo.transform, out curTipsPair))
                    {
                        continue;
                    }
                    if (curTipsPair.Value == 0)
                    {
                        arrToDestroyGroupTip.Add(curGroupTipsInfo);
                    }
                    else
                    {
                        HandPokerGroupTip curTipInfo = curGroupTipsInfo.GetComponent<HandPokerGroupTip>();
                        if (null == curTipInfo)
                        {
                            continue;
                        }

                        GameObject goDetails = curTipInfo.GetDetailObj();

                        PokerScripts curPokerScript = tfCurPoker.GetComponent<PokerScripts>();
                        if (null == curPokerScript)
                        {
                            return;
                        }

                        // Left-bordered when the tip starts at the card's index (but not index 0)
                        // while the card is not NORMAL. Right-bordered when the tip ends at the
                        // total count, or, during an in-hand drag, ends just before the dragged
                        // card.
                        bool bLeftBorder = curTipsPair.Key == curDragPokerIndex && curTipsPair.Key != 0 && curPokerScript.m_curType != CardType.NORMAL ? true : false;
                        bool bRightBorder = curTipsPair.Key + curTipsPair.Value == totalBottomCount ||
                            (curTipsPair.Key + curTipsPair.Value == curDragPokerIndex && cardType == CardType.DRAG && curPokerScript.m_curType != CardType.NORMAL) ? true : false;

                        float pokerTipInterval;

                        //获取手牌宽度
                        if (v2PokerSizeDelta.x == 0)
                        {
                            v2PokerSizeDelta = tfCurPoker.GetComponent<RectTransform>().sizeDelta;
                        }
                        pokerTipInterval = v2PokerSizeDelta.x;

                        Vector3 curTargetPos = _getGroupTipTargetPos(curTipsPair.Key, totalBottomCount);
                        // Sizing and placement share moveTime, so the frames slide together with
                        // the cards.
                        Vector2 curTipDetailsSizeDelta = ResizeGroupTipDetails(curGroupTipsInfo, goDetails, curTipsPair.Value, pokerWidth, pokerTipInterval, bLeftBorder, bRightBorder, moveTime);

                        SetGroupTipPosition(curGroupTipsInfo, curTipDetailsSizeDelta, curTargetPos, pokerTipInterval, pokerWidth, bLeftBorder, bRightBorder, moveTime);

                    }
                }

                for (int i = 0; i < arrToDestroyGroupTip.Count; i++)
                {
                    ClearOneGroupTip(arrToDestroyGroupTip[i]);
                }
            }

        }

        /// <summary>
        /// Ignores releases of cards that are not being dragged. The animation lock is set at once;
        /// only the in-hand path releases it here, and a post releases it when the post animation
        /// ends.
        /// </summary>
        public void OnEndDragPokerEvent(GameObject goEndDragPoker)
        {
            PokerScripts curPoker = goEndDragPoker.GetComponent<PokerScripts>();

            if (null == curPoker)
            {
                return;
            }

            if (curPoker.m_curType != CardType.DRAG && curPoker.m_curType != CardType.DRAG_OUTOF_HANDPOKER)
            {
                return;
            }

            _changePostAniPlayState(true);

            float moveTime = .3f;

            int  targetIndex = 0;
            //这情况需要更新整个手牌
            if (m_postPokerState == CurPostPokerState.OTHER ||
                (m_postPokerState == CurPostPokerState.MYSELF && curPoker.m_curType == CardType.DRAG))
            {
                // An in-hand drop uses the index the card already has from the drag reorder, or
                // its x position if the map lacks it. A drop outside the hand uses the x position.
                if (curPoker.m_curType == CardType.DRAG)
                {
                    bool bHasIndex = dicCurHandPokerIndex.TryGetValue(goEndDragPoker.gameObject, out targetIndex);

                    //如果记录不到索引则取现在具体位置地索引
                    if (!bHasIndex)
                    {
                        targetIndex = _getCurPokerIndex(goEndDragPoker);
                    }
                }
                else if (curPoker.m_curType == CardType.DRAG_OUTOF_HANDPOKER)
                {
                    targetIndex = _getCurPokerIndex(goEndDragPoker);
                }

                // Reinserting at the target index fixes the final order before all cards slide
                // onto the inside table over 0.3 seconds.
                m_goPokers.Remove(goEndDragPoker.gameObject);
                m_goPokers.Insert(targetIndex, goEndDragPoker.gameObject);

                _setCurHandPokerIndex();

                if (goDealPositon.Count >= m_goPokers.Count && m_curPokerPos.Count >= m_goPokers.Count)
                {
                    for (int i = 0; i < m_goPokers.Count; i++)
                    {

                        GameObject curGoPoker = m_goPokers[i];

                        if (null == curGoPoker)
                        {
                            continue;
                        }

                        curGoPoker.transform.SetParent(goDealPositon[i].transform);
                        curGoPoker.transform.DOMove(m_curPokerPos[i], moveTime);

                        _despawnHandPokerLight();
                    }
                }
                curPoker.m_curType = CardType.NORMAL;

                Transform tfCurGroupTipBeforeChange = GetCurPokerGroupModelTip(lastDragIndex);
                // Tips are updated from the last recorded drag index to the drop index, and the
                // drag index is then reset.
                DynamicUpdatePokerGroupTips(goEndDragPoker.transform, CardType.DRAG, tfCurGroupTipBeforeChange, m_goPokers.Count, moveTime, lastDragIndex);
                lastDragIndex = -1;

                Sequence mySequence = DOTween.Sequence();
                // After the slide, the area light follows the turn, the buttons are re-enabled,
                // the move is reported if the index changed, and the lock is released.
                mySequence.AppendInterval(moveTime).AppendCallback(() =>
                {
                    if (m_postPokerState == CurPostPokerState.MYSELF)
                    {
                        ShowHandPokerAreaLightTip(true);
                    }
                    else
                    {
                        ShowHandPokerAreaLightTip(false);
                    }

                    EnableCollatBtnClickEvent(true);
                    _refreshPokerGroupInfo(goEndDragPoker, targetIndex);

                    _changePostAniPlayState(false);
                });
            }
            else if (m_postPokerState == CurPostPokerState.MYSELF && curPoker.m_curType == CardType.DRAG_OUTOF_HANDPOKER)
            {
                // On the player's turn a release outside the hand posts the card. It stays where
                // it was dropped, and the Drag type selects the fall clip for the coming post
                // animation.
                tfRemainPostPoker = goEndDragPoker.transform;
                m_postPokerType = MySelfPostPokerType.Drag;

               
                dispatcher.Dispatch(POST_DRAG_CARD, curPoker.m_poker);

                if (curStartDraglastIndex < 0)
                {
                    Gaple.TFDebugLog.Error("HandCardView:OnEndDragPokerEvent,curStartDraglastIndex is invalid");
                    return;
                }

                // The index sent is the card's position when the drag began, since the drag moved
                // it to the end of the list.
                m_globalDispatcher.Dispatch("Send_My_Post_Message_Event", curStartDraglastIndex);
                curPoker.m_curType = CardType.NORMAL;
            }
        }

        /// <summary>
        /// Reports the move as [start, end] and asks for the hand's combination to be recomputed,
        /// but only when the card ended at a different index.
        /// </summary>
        private void _refreshPokerGroupInfo(GameObject go, int curEndDragIndex)
        {
            if (null == go || curEndDragIndex >= m_goPokers.Count)
            {
                return;
            }

            if (curStartDraglastIndex != curEndDragIndex)
            {
                object msg = new object[2] { curStartDraglastIndex, curEndDragIndex };
                m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_MOVE_HAND_CARDS, msg);
                m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_REQUEST_UPDATE_HANDCARD_MODEL_COMB);
            }

        }
        /// <summary>
        /// Returns the last index, scanning left to right, whose card x is at or left of the given
        /// card, stopping at the first card to its right. With cards every 50 units from 0, x 320
        /// gives 6; a card left of them all gives 0.
        /// </summary>
        private int  _getCurPokerIndex(GameObject goCurPoker)
        {
            int curLastIndex = 0;

            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];
                if (null == goPoker)
                {
                    continue;
                }

                float curPokerPosX = goPoker.transform.position.x;

                if (goCurPoker.transform.position.x >= curPokerPosX)
                {
                    curLastIndex = i;
                }
                else
                {
                    break;
                }
            }
           
            return curLastIndex;
        }
        /// <summary>
        /// 点击牌事件
        /// </summary>
        /// <param name="go"></param>
        public void SingleClickEvent(GameObject go)
        {
            // Toggles the card up or down, rebuilds the selection from every raised card in hand
            // order, and updates the group and discard buttons and the selection light.
            if (isPlayPokerAni)
            {
                return;
            }

            PokerScripts curPoker = go.GetComponent<PokerScripts>();

            if (null == curPoker)
            {
                return;
            }

            if (curPoker.m_listenState == CardListenState.DISABLE_LISTEN_EVENT ||
                curPoker.m_curType == CardType.DRAG || curPoker.m_curType == CardType.DRAG_OUTOF_HANDPOKER)
            {
                return;
            }

            float moveTime = .1f;
            PokerScripts thisCard = go.GetComponent<PokerScripts>();

            // A NORMAL card is raised and a raised card is lowered, over 0.1 seconds.
            bool bHasUp = thisCard.m_curType == CardType.NORMAL;

            UpPoker(thisCard.gameObject, bHasUp, moveTime);

            List<PokerScripts> SelectCards = new List<PokerScripts>();

            for (int i = 0; i < m_goPokers.Count; i++)
            {
                GameObject goPoker = m_goPokers[i];

                PokerScripts curPokerScript = goPoker.GetComponent<PokerScripts>();
               
                if (null == curPokerScript)
                {
                    continue;
                }

                if (curPokerScript.m_curType == CardType.SINGLECLICK)
                {
                    SelectCards.Add(curPokerScript);
                }
            }
            m_SelectCards = SelectCards;
            // Two or more selected cards show the group button; exactly one on the player's turn
            // shows the discard button.
            bool m_Devide = SelectCards.Count > 1;
            _showGroupBtn(m_Devide);

            bool m_Discard = SelectCards.Count == 1 & m_postPokerState == CurPostPokerState.MYSELF;
            _showDiscardBtn(m_Discard);

            if (m_postPokerState == CurPostPokerState.MYSELF)
            {
                // The body repeats once per card with the same inputs, so the result equals a
                // single pass.
                for (int i = 0; i < m_goPokers.Count; i++)
                {
                    GameObject goPoker = m_goPokers[i];
                    if (m_goPokers == null )
                    {
                        continue;
                    }
                    ShowHandPokerAreaLightTip(SelectCards.Count <= 1);
                    if (SelectCards.Count == 0)
                    {
                        _despawnHandPokerLight();
                        ResetHandPokerAreaLightWidth();
                    }
                    else if (SelectCards.Count == 1)
                    {
                        PokerScripts score = SelectCards[0];
                        if (null == score)
                        {
                            continue;
                        }
                        _spawnHandPokerLight(score.transform);
                        int curPokerIndex = _getCurPokerIndex(score.gameObject);
                        // With one card selected, the light is narrowed from the right when it is
                        // the first card and from the left when it is the last; otherwise it is
                        // full width.
                        if (curPokerIndex == 0)
                        {
                            ResetHandPokerAreaLightWidth(false, true);
                        }
                        else if (m_goPokers.Count - 1 == curPokerIndex)
                        {
                            ResetHandPokerAreaLightWidth(true, true);
                        }
                        else
                        {
                            ResetHandPokerAreaLightWidth();
                        }
                    }
                    else
                    {
                        _despawnHandPokerLight();
                    }
                }
            }
        }

        private void _showDiscardBtn(bool bShow)
        {
            m_globalDispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, bShow);
        }
        private void _showGroupBtn(bool bShow)
        {
            m_globalDispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, bShow);
        }

        /// <summary>
        /// 手牌向上或者向下移动
        /// </summary>
        /// <param name="goPoker"></param>
        /// <param name="bUp">true表示向上，false表示向下</param>
        public void UpPoker(GameObject goPoker, bool bUp, float moveTime = 0)
        {
            // Raises the card 30 local units, or lowers it to 0. The type changes at once, and the
            // animation lock holds until the tween ends, or is cleared at once when moveTime is 0.
            float endPosition = bUp ? 30 : 0;
            CardType type = bUp ? CardType.SINGLECLICK : CardType.NORMAL;

            //点击牌时会播放动画
            _changePlayPokerAniState(true);
            _setPokerCurType(goPoker, type);

            if (moveTime == 0)
            {
                goPoker.transform.localPosition = new Vector3(goPoker.transform.localPosition.x, endPosition, goPoker.transform.localPosition.z);
                _changePlayPokerAniState(false);
            }
            else
            {
                goPoker.transform.DOLocalMoveY(endPosition, moveTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _changePlayPokerAniState(false);
                });
            }

        }

        /// <summary>
        /// Posts the raised card on the player's turn. If several are raised, the rightmost is
        /// used; if none, a localized tip appears.
        /// </summary>
        public void DoubleClickEvent()
        {

            if (m_postPokerState == CurPostPokerState.OTHER)
            {
                return;
            }
            PokerScripts curUpPoker = null;
            //查找手牌中被点击过一次的牌
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                PokerScripts curPoker = m_goPokers[i].GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    continue;
                }

                if (curPoker.m_curType == CardType.SINGLECLICK)
                {
                    curUpPoker = curPoker;
                }
            }

            if (null == curUpPoker)
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("TableTips.WaitChooseCard"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2);
                return;
            }

            // Tweens are killed and the type reset so the post animation starts from a known
            // state. m_postPokerType is left alone, so its DoubleClick value picks the
            // double-click clip.
            _setPokerCurType(curUpPoker.gameObject, CardType.NORMAL);
            curUpPoker.gameObject.transform.DOKill();
            tfRemainPostPoker = curUpPoker.transform;

            int curPostPokerIndex = _getCurPokerIndex(tfRemainPostPoker.gameObject);
            if (curPostPokerIndex < 0)
            {
                Gaple.TFDebugLog.Error("HandCardView:DoubleClickEvent,curPostPokerIndex is invalid");
                return;
            }

            dispatcher.Dispatch(POST_DRAG_CARD, curUpPoker.m_poker);

            m_globalDispatcher.Dispatch("Send_My_Post_Message_Event", curPostPokerIndex);
        }

        /// <summary>
        /// Sets the animation lock and the hand mask together.
        /// </summary>
        private void _changePostAniPlayState(bool isPlayPokerAni)
        {
            _changePlayPokerAniState(isPlayPokerAni);
            ShowHandPokerMask(isPlayPokerAni);
        }
        private void _changePlayPokerAniState(bool isPlayPokerAni)
        {
            this.isPlayPokerAni = isPlayPokerAni;
        }
        /// <summary>
        /// Cards without PokerScripts are skipped silently.
        /// </summary>
        public void _setPokerCurType(GameObject goPoker, CardType type)
        {
            PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
            if (null == curPoker)
            {
                return;
            }
            curPoker.m_curType = type;
        }

        /// <summary>
        /// Cards without PokerScripts read as NORMAL.
        /// </summary>
        public CardType _getPokerCurType(GameObject goPoker)
        {
            PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
            if (null == curPoker)
            {
                return CardType.NORMAL;
            }
            return curPoker.m_curType;
        }

        /// <summary>
        /// Restarts the drop clip and disables input on every card; the return value is the clip's
        /// length, or 0 when it is missing.
        /// </summary>
        public float PlaySelfDropAni()
        {
            if (null == aniDeal)
            {
                Gaple.TFDebugLog.Error("HandCardView:PlaySelfDropAni,aniDeal is null");
                return 0;
            }

            AudioManager.Instance.SoundPlay(AudioType.Table_Drop);
            EnableCollatBtnClickEvent(false);
            _disableHandPokerListenEvent();
            DespawnHandCardGroupLight();    //清除手牌组合亮框

            aniDeal.gameObject.SetActive(false);
            aniDeal.gameObject.SetActive(true);
            AnimationClip dropAc = aniDeal.GetClip("Drop");
            if (null != dropAc)
            {
               aniDeal.Stop();
               aniDeal.Play(dropAc.name);
               return dropAc.length;
            }

            return 0;
        }

        private void _disableHandPokerListenEvent()
        {
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                RemoveListener(m_goPokers[i]);
            }
        }
        #region Poker Post Ani
        public float PlayMyDropThrowPoker(Poker m_poker, Transform tfPoolPoint)
        {
            // Searches from the right, so with duplicate cards the rightmost copy is posted. If
            // nothing matches, tfRemainPostPoker keeps its earlier value.
            for (int i = m_goPokers.Count - 1; i >= 0; i--)
            {
                GameObject goPoker = m_goPokers[i];
                if (null == goPoker)
                {
                    continue;
                }

                PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                if (curPoker.m_poker.isEqual(m_poker))
                {
                    tfRemainPostPoker = goPoker.transform;
                    break;
                }
            }

            if (null == tfRemainPostPoker)
            {
                Gaple.TFDebugLog.Error("HandCardView:PlayMyDropThrowPoker,tfRemainPostPoker is null");
                return 0;
            }

            m_postPokerType = MySelfPostPokerType.Drag;

            float aniLength = PlayMySelfPostPokerAni(m_poker, tfPoolPoint);

            return aniLength;
        }

        /// <summary>
        /// Only the upper bound is checked; an index at or past the end returns null.
        /// </summary>
        public Transform GetPokerByIndex(int index)
        {
            if (index >= m_goPokers.Count)
            {
                return null;
            }

            return m_goPokers[index].transform;
        }
        /// <summary>
        /// Posts the card at the given index with the Drag clip plus the declare sequence.
        /// </summary>
        public float MyselfWinnerPostDeclarePoker(int declareIndex, Transform tfParent)
        {
            tfRemainPostPoker = GetPokerByIndex(declareIndex);

            if (null == tfRemainPostPoker)
            {
                Gaple.TFDebugLog.Error("HandCardView:MyselfWinnerDeclare() poker is not found");
                return 0;
            }

            m_postPokerType = MySelfPostPokerType.Drag;

            PokerScripts curPoker = tfRemainPostPoker.GetComponent<PokerScripts>();
            if (null == curPoker)
            {
                return 0;
            }

            Poker m_poker = curPoker.m_poker;
            float aniLength = PlayMySelfPostPokerAni(m_poker, tfParent, true);

            return aniLength;
        }

        /// <summary>
        /// 显示宣告牌效果
        /// </summary>
        /// <param name="tfCard"></param>
        public void _showDeclarePokerEffect(Transform tfCard)
        {
            // An existing effect is despawned first. The new one attaches to the card's
            // "Image_PokerFace" child and is despawned 1.5 seconds later.
            if (null != tfEfDeclarePoker)
            {
                _despawnDeclarePokerEffect();
            }

            if (null == tfCard)
            {
                return;
            }

            Transform tfCardFace = tfCard.transform.Find("Image_PokerFace");

            if (null == tfCardFace)
            {
                return;
            }

            tfEfDeclarePoker = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_DeclarePoker_Name, tfCardFace);

            if (null == tfEfDeclarePoker)
            {
                return;
            }
            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendInterval(1.5f).AppendCallback(_despawnDeclarePokerEffect);
        }

        private void _despawnDeclarePokerEffect()
        {
            ObjectPoolHelper.Instance.DespawnPrefab(ref tfEfDeclarePoker, ObjectPoolHelper.ParticlePoolName);
        }
        /// <summary>
        /// 播放托管后牌动画
        /// </summary>
        /// <param name="m_poker"></param>
        /// <param name="tfPoolPoint"></param>
        public float PlayMySelfTrusteePostPokerAni(Poker m_poker, Transform tfPoolPoint)
        {
            // SingleClick selects the single-click clip for posts made while the player is under
            // trustee control.
            m_postPokerType = MySelfPostPokerType.SingleClick;

            float aniLength = PlayMySelfPostPokerAni( m_poker, tfPoolPoint);

            return aniLength;
        }

        /// <summary>
        /// 播放自己出牌动画
        /// </summary>
        /// <param name="m_poker"></param>
        /// <param name="tfPoolPoint"></param>
        /// <param name="isDeclare"></param>
        public float PlayMySelfPostPokerAni(Poker m_poker, Transform tfPoolPoint, bool isDeclare = false)
        {
            // Resolves the card (the first equal card left to right, or the preset card, which
            // must equal m_poker), plays the post animation, updates the tips, then removes the
            // card and re-lays out the rest for 13.
            EnableCollatBtnClickEvent(false);
            _showGroupBtn(false);
            _showDiscardBtn(false);

            if (null == tfRemainPostPoker)
            {
                for (int i = 0; i < m_goPokers.Count; i++)
                {
                    GameObject goPoker = m_goPokers[i];
                    if (null == goPoker)
                    {
                        continue;
                    }

                    PokerScripts curPoker = goPoker.GetComponent<PokerScripts>();
                    if (null == curPoker)
                    {
                        continue;
                    }


                    //为了解决手牌中有相同的牌时找不到 poker 的bug ，如果一样多牌优先进行匹配，其次再进行选取
                    if (curPoker.m_poker.isEqual(m_poker))
                    {
                        tfRemainPostPoker = goPoker.transform;
                        break;
                    }
                }
            }
            else
            {
                PokerScripts curPoker = tfRemainPostPoker.GetComponent<PokerScripts>();
                if (null == curPoker)
                {
                    return 0;
                }

                if(!curPoker.m_poker.isEqual(m_poker))
                {
                    Gaple.TFDebugLog.Error("HandCardView:PlayMySelfPostPokerAni,tfRemainPostPoker is not equal m_poker");
                    return 0;
                }
            }
          
            if (null == tfRemainPostPoker)
            {
                return 0;
            }

            float declareAniPlayLength = 0;

            // For a declare, the return value includes the declare clip's length, which
            // _onCompletePostPokerAni plays after the flight.
            if (isDeclare)
            {
                //转一步
                string declareTurnAnitName = "Declare_PostPoker";
              
                Animation anipoker = tfRemainPostPoker.GetComponent<Animation>();

                if (null != anipoker)
                {
                    declareAniPlayLength = anipoker[declareTurnAnitName].clip.length;
                }

            }
            ShowHandPokerAreaLightTip(false);
            _despawnHandPokerLight();
            float aniLength = 0;

            aniLength = _playPostPokerAni(tfRemainPostPoker, tfPoolPoint, isDeclare);

            // The map is rebuilt while the card is still in the list, so its index finds the tip
            // to shrink; it is removed only after this.
            int curPokerIndex = _getIndexByObj(tfRemainPostPoker.gameObject);
            if (curPokerIndex >= 0)
            {
                _setCurHandPokerIndex();
                int  tmpIndex = -1;
                dicCurHandPokerIndex.TryGetValue(tfRemainPostPoker.gameObject, out tmpIndex);
                Transform tfCurGroupTipBeforeChange = GetCurPokerGroupModelTip(tmpIndex);
                DynamicUpdatePokerGroupTips(tfRemainPostPoker, CardType.DRAG_OUTOF_HANDPOKER, tfCurGroupTipBeforeChange, 13, aniLength);
            }

            m_goPokers.Remove(tfRemainPostPoker.gameObject);
            _resetHandPokerPos(.5f, 13);

            // Declare clip length plus post flight; for a plain post only the flight.
            return declareAniPlayLength + aniLength;
        }

        /// <summary>
        /// Identity lookup; -1 when the object is not in the hand.
        /// </summary>
        private int _getIndexByObj(GameObject goPoker)
        {
            for (int i = 0; i < m_goPokers.Count; i++)
            {
                if (m_goPokers[i] == goPoker)
                {
                    return i;
                }
            }

            return -1;
        }
        /// <summary>
        /// Cuts a post short: kills the card's tweens, so the flight's completion never runs, stops
        /// its clip, destroys it, and restores input and the turn's area light.
        /// </summary>
        public void StopPostPokerAni()
        {
            if (null == tfRemainPostPoker)
            {
                return;
            }
            tfRemainPostPoker.DOKill();
            Animation ani = tfRemainPostPoker.GetComponent<Animation>();

            if (null == ani)
            {
                return;
            }

            ani.Stop();
            PokerFactory.Instance.DestroyCardUI(tfRemainPostPoker.gameObject);
            _changePostAniPlayState(false);
            ShowHandPokerAreaLightTip(m_postPokerState == CurPostPokerState.MYSELF);
            tfRemainPostPoker = null;
        }
        /// <summary>
        /// The parameter hides the field of the same name. A missing clip returns 0 before the card
        /// moves or is locked.
        /// </summary>
        private float _playPostPokerAni(Transform tfRemainPostPoker, Transform tfPoolPoint, bool isDeclare)
        {
            string aniName = string.Empty;
            float aniLength = 0;
            if (!dicMyselfPokerPokerAniName.TryGetValue(m_postPokerType, out aniName))
            {
                return 0;
            }

            Animation curAnimation = tfRemainPostPoker.GetComponent<Animation>();
            if (null == curAnimation)
            {
                return 0;
            }
            AnimationClip curAniClip = curAnimation.GetClip(aniName);

            if (null == curAniClip)
            {
                return 0;
            }


            RemoveListener(tfRemainPostPoker.gameObject);
            _changePostAniPlayState(true);
            curAnimation.Play(aniName);

            aniLength = curAniClip.length;

            // A declare extends the flight by 0.167 seconds and slides the face and panel children
            // to fixed local offsets; a plain post plays the post sound.
            if (isDeclare)
            {
                aniLength += 0.167f;
                PokerScripts pokerScript = tfRemainPostPoker.gameObject.GetComponent<PokerScripts>();
                if (null == pokerScript)
                {
                    return 0;
                }

                if (null == pokerScript.goPokerFace || null == pokerScript.goPanel)
                {
                    return 0;
                }

                pokerScript.goPokerFace.transform.DOLocalMove(new Vector3(5f, 22.3f, 0f), aniLength);

                pokerScript.goPanel.transform.DOLocalMove(new Vector3(5.8f, 21.7f, 0), aniLength);

            }
            else
            {
                AudioManager.Instance.SoundPlay(AudioType.Table_PostPoker);
            }

            tfRemainPostPoker.DOMove(tfPoolPoint.position, aniLength).OnComplete(() =>
            {
                _onCompletePostPokerAni(tfPoolPoint, isDeclare);
            });

            // Reset after starting, so the next post defaults to the double-click clip unless a
            // caller sets it.
            m_postPokerType = MySelfPostPokerType.DoubleClick;

            return aniLength;
        }

        /// <summary>
        /// Reads the field tfRemainPostPoker; a null field or missing Animation ends the method
        /// early.
        /// </summary>
        private void _onCompletePostPokerAni(Transform tfPoolPoint, bool isDeclare = false)
        {
            if (null == tfRemainPostPoker)
            {
                return;
            }

            Animation curAnimation = tfRemainPostPoker.gameObject.GetComponent<Animation>();
            if (null == curAnimation)
            {
                return;
            }

            if (curAnimation.isPlaying)
            {
                curAnimation.Stop();
            }

            m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER, tfPoolPoint);

            // The card becomes a child of the pool point, with identity local transform.
            tfRemainPostPoker.SetParent(tfPoolPoint);
            tfRemainPostPoker.localPosition = Vector3.zero;
            tfRemainPostPoker.localEulerAngles = Vector3.zero;
            tfRemainPostPoker.localScale = Vector3.one;

            float declareAniLength = 0;
            if (isDeclare)
            {
                declareAniLength = _playDeclareFallPokerAni(tfRemainPostPoker);
            }

            Sequence mySequence = DOTween.Sequence();
            // After any declare clip, every other card under the pool point, inactive ones
            // included, is destroyed, so the pool shows only this card; then the post state is
            // cleared and input is restored.
            mySequence.AppendInterval(declareAniLength).AppendCallback(() =>
            {
                PokerScripts[] cards = tfPoolPoint.gameObject.GetComponentsInChildren<PokerScripts>(true);
                for (int i = 0; i < cards.Length; i++)
                {
                    if (cards[i].gameObject == tfRemainPostPoker.gameObject)
                    {
                        continue;
                    }
                    PokerFactory.Instance.DestroyCardUI(cards[i].gameObject);
                }

                tfRemainPostPoker = null;
                EnableCollatBtnClickEvent(true);
                _changePostAniPlayState(false);
            });

        }

        /// <summary>
        /// Returns the declare clip length, or 0 when the clip is missing. The sound plays 0.1
        /// seconds before the clip ends and the effect appears at the end: for a 1.0 second clip,
        /// at 0.9 and 1.0 seconds.
        /// </summary>
        public float _playDeclareFallPokerAni(Transform tfCard)
        {
            Animation curAnimation = tfCard.gameObject.GetComponent<Animation>();

            if (null == curAnimation)
            {
                return 0;
            }
            string postPokerAni = "Declare_PostPoker";
            AnimationClip curAniClip = curAnimation.GetClip(postPokerAni);
            if (null == curAniClip)
            {
                return 0; ;
            }
            curAnimation.Play(postPokerAni);

            StartCoroutine(waitPlayDeclarePostPokerFinish(curAniClip.length - 0.1f, tfCard));

            return curAniClip.length;
        }

        /// <summary>
        /// Waits for the near-end of the clip, plays the declare sound, then waits the last 0.1
        /// seconds before spawning the effect.
        /// </summary>
        private IEnumerator waitPlayDeclarePostPokerFinish(float waitTime, Transform tfCard)
        {
            yield return Yielders.GetWaitForSeconds(waitTime);
            AudioManager.Instance.SoundPlay(AudioType.Table_DeclarePokerPoker);

            yield return Yielders.GetWaitForSeconds(0.1f);

            _showDeclarePokerEffect(tfCard);
        }
        #endregion

        /// <summary>
        /// Only on the player's turn; any previous light is released first.
        /// </summary>
        private void _spawnHandPokerLight(Transform tfParent)
        {
            if (null == tfParent || m_postPokerState != CurPostPokerState.MYSELF)
            {
                return;
            }

            _despawnHandPokerLight();
            tfPokerLight = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_PokerTipOperated_Name, tfParent);
        }

        /// <summary>
        /// Does nothing when no light is tracked.
        /// </summary>
        public void _despawnHandPokerLight()
        {
            if (null == tfPokerLight)
            {
                return;
            }
            ObjectPoolHelper.Instance.DespawnPrefab(ref tfPokerLight, ObjectPoolHelper.ParticlePoolName);
        }

        /// <summary>
        /// Only defers to the base view's teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
