/*
 * Drives a player's rummy hand on a Unity UI canvas. It builds, lays out and animates the hand
 * card objects in m_goPokers, whose list order is the slot order under goDealPositon, and keeps
 * the group tip frames drawn over those cards in step. At Start it computes world positions for
 * 12-, 13- and 14-card layouts once, and every reorder is compared against a fresh index snapshot
 * in dicCurHandPokerIndex. Touch drags reorder cards frame by frame in _moveHandPoker, which
 * shifts and resizes tips through DynamicUpdatePokerGroupTips. On release the card either goes
 * back into the hand or, on the local player's turn and above the hand area, is posted. Requests
 * leave as events on the injected global dispatcher and on the view's own dispatcher, and
 * isPlayPokerAni together with the hand mask blocks input while tweens run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Table;
using ObdaVel.Table.Rummy;
using ObdaVel.Poker_Card.Rummy;
using DG.Tweening;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using Gaple;
using Gaple.Table;
using Gaple.Table.HandCardCommand;
using System.Linq;
using ObdaVel.RummyGuidance;

namespace ObdaVel.RummyGuidance
{
	public class RummyGuidanceHandCardView : EventView
	{
		/// <summary>
		/// Context-wide StrangeIoC dispatcher. Every controller command, button show/hide request
		/// and post message leaves through it, while POST_DRAG_CARD goes out on the view's own
		/// dispatcher.
		/// </summary>
		[Inject (ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher m_globalDispatcher { get; set; }

		#region Fields
		/// <summary>
		/// Temporary parent for a card while it is dragged, so it leaves its slot and can be drawn
		/// above the rest of the hand.
		/// </summary>
		public Transform TfPanel;
		/// <summary>
		/// Ordered card slots. Hand card i is parented to slot i, and storeHandPokerPos needs at
		/// least 14 entries to build any layout table.
		/// </summary>
		public List<GameObject> goDealPositon;
		/// <summary>
		/// Holds the "Deal" and "Drop" clips. Its object is switched off and on before each play so
		/// the clip restarts from its first frame.
		/// </summary>
		public Animation aniDeal;
		public GameObject goCardPool;
		/// <summary>
		/// Highlight frame over the hand area. Its pivot and scale are rewritten by
		/// ResetHandPokerAreaLightWidth whenever it is shown or the selection changes.
		/// </summary>
		public GameObject goEf_PokerTip_HandPoker;
		/// <summary>
		/// Input blocker over the hand, shown while draws, deals and posts animate so the card
		/// order cannot change under a running tween.
		/// </summary>
		public GameObject goHandPokerMask;
		public GameObject goPlayAniMask;
		/// <summary>
		/// Card that is being posted or was just chosen for posting. It is set by drag release,
		/// double click, drop throw and declare, and cleared when the post finishes or is stopped.
		/// </summary>
		private Transform tfRemainPostPoker;

		/// <summary>
		/// Pooled highlight effect on the selected or dragged card. At most one exists at a time,
		/// because spawning it first despawns the old one.
		/// </summary>
		private Transform tfPokerLight;

		/// <summary>
		/// Transforms supplied once by the controller. _moveHandPoker reads the y of entry 0 as the
		/// top edge of the hand area during drags.
		/// </summary>
		private Transform[] tfPlayers;

		/// <summary>
		/// 牌局状态
		/// </summary>
		private CurPostPokerState m_postPokerState = CurPostPokerState.OTHER;

		/// <summary>
		/// 底牌变化前的type
		/// </summary>
		private CardType dragCardlastType = CardType.NORMAL;

		private float lastCardPosY = 0f;

		/// <summary>
		/// 手牌位置信息
		/// </summary>
		private List <Vector3> m_arrTwelveHandPokerPos = new List<Vector3>();
		private List <Vector3> m_arrThirteenHandPokerPos = new List<Vector3>();
		private List <Vector3> m_arrFourteenHandPokerPos = new List<Vector3>();

		/// <summary>
		/// Layout the full hand uses during a drag, chosen by _setCurHandPokerPos as a reference to
		/// one of the three tables above.
		/// </summary>
		private List <Vector3> m_curPokerPos = new List<Vector3>();
		/// <summary>
		/// Layout for the cards left behind when the dragged card is lifted above the hand, which
		/// is one card fewer than m_curPokerPos.
		/// </summary>
		private List <Vector3> m_curPokerPosAfterDragOutOfHandPoker = new List<Vector3>();

		//底牌数量
		private List<GameObject> m_goPokers = new List<GameObject>();

		private Transform tfEfDeclarePoker;

		/// <summary>
		/// 给HandCardCtrl响应的广播
		/// </summary>
		internal const string GET_PLAYER_TRANSFORM_INFO = "GET_PLAYER_TRANSFORM_INFO";

		/// <summary>
		/// Raised on the view's own dispatcher with the posted Poker, both after a drag-out release
		/// and after a double click.
		/// </summary>
		internal static string POST_DRAG_CARD = "POST_DRAG_CARD";

//===========================显示牌组组合=================================================
		/// <summary>
		/// 手牌组合提示容器
		/// </summary>
		private List <GameObject> m_arrHandPokerGroupTip = new List<GameObject> ();
		/// <summary>
		/// Light or dark effects spawned per card by ShowHandCardGroupLight and released together
		/// by DespawnHandCardGroupLight.
		/// </summary>
		private List <Transform> m_arrHandPokerGroupLight = new List<Transform> ();
		/// <summary>
		/// Maps each live tip frame to (start index, card count) in m_goPokers. Index p lies in a
		/// group when start ≤ p ≤ start + count − 1.
		/// </summary>
		public Dictionary<Transform, KeyValuePair<int, int>> dicGroupModelTipsInfo = new Dictionary<Transform, KeyValuePair<int, int>>();

		/// <summary>
		/// 记录上一局的分组信息
		/// </summary>
		public Dictionary<KeyValuePair<int, int>, PokerGroupTipType> dicLastGroupModelTipsInfo = new Dictionary<KeyValuePair<int, int>, PokerGroupTipType>();
//==================================================================
		private Vector3 v3FourTheenPokerInterval = Vector3.zero;
		private Vector3 v3TwelvePokerInterval = Vector3.zero;
		/// <summary>
		/// Snapshot of each card object's index, taken before a reorder. Drag code compares these
		/// old indices with the new list order to learn how far a card moved.
		/// </summary>
		private Dictionary<GameObject, int> dicCurHandPokerIndex = new Dictionary<GameObject, int> ();
		/// <summary>
		/// Card width and height, read lazily from the first card's RectTransform while x is still
		/// 0. Tip sizing reuses it afterwards.
		/// </summary>
		public Vector2 v2PokerSizeDelta = Vector2.zero;
		/// <summary>
		/// Set while card tweens run. Single clicks, drag starts and running drag loops are ignored
		/// while it is true.
		/// </summary>
		private bool isPlayPokerAni = false;
		/// <summary>
		/// Index the dragged card had before its latest move. It is read by the tip update on
		/// release and reset to -1 afterwards.
		/// </summary>
		private int lastDragIndex = -1;

		/// <summary>
		/// When DRAG_OUTOF_HANDPOKER, _getBottomCount leaves the lifted card out of the count used
		/// to size tips.
		/// </summary>
		private CardType m_bottomNumType = CardType.NORMAL;
//==================================================================

		private List <Transform> tfsStarAppearAni = new List<Transform>();

		/// <summary>
		/// Discard guidance arrow, loaded on the first request to show it and reused after that.
		/// </summary>
		public GameObject goEf_OutCardArrow;

		#region ================ 摆牌 ================ 

		/// <summary>
		/// Post animation clip name for each way a card can be posted, filled once by
		/// storePokerPokerAniName.
		/// </summary>
		private Dictionary<MySelfPostPokerType, string> dicMyselfPokerPokerAniName = new Dictionary<MySelfPostPokerType, string>();
		/// <summary>
		/// Chooses the clip for the next post. _playPostPokerAni resets it to DoubleClick after
		/// starting a post, so a post that sets no type uses the double-click clip.
		/// </summary>
		private MySelfPostPokerType m_postPokerType = MySelfPostPokerType.DoubleClick;

		/// <summary>
		/// 当前选择的扑克
		/// </summary>
		private List<PokerScripts> m_SelectCards;

		#endregion


		/// <summary>
		/// 当前手牌组合信息
		/// </summary>
		private PokerModelCombination m_PokerModelCombination;

		/// <summary>
		/// 当前的手牌
		/// </summary>
		private List<Poker_Card.Rummy.Poker> arrCurHandPoker = new List<Poker_Card.Rummy.Poker>();

		/// <summary>
		/// Card's index when the drag began. It is sent with the post message and compared with the
		/// drop index to decide whether a move command is needed.
		/// </summary>
		private int curStartDraglastIndex = -1;

		#endregion

		protected override void Start()
		{
			base.Start ();
			// The layout tables and clip names must exist before any hand arrives, so they are
			// built here rather than on first use.
			_init ();
		}

		/// <summary>
		/// 手牌打乱功能触发
		/// </summary>
		public void ProUserGroup() {
			// Indices are resnapshotted first so each selected card maps to its position in the
			// current order. Cards no longer in the hand are skipped.
			_setCurHandPokerIndex ();
			List<int> list = new List<int> ();
			var cur_ListHandPoker = this.m_SelectCards;
			for (int i = 0; i < cur_ListHandPoker.Count; i++) {
				var curPokerScript = cur_ListHandPoker [i];
				if (this.dicCurHandPokerIndex.ContainsKey(curPokerScript.gameObject)) {
					list.Add (dicCurHandPokerIndex[curPokerScript.gameObject]);
				}
			}

			// Asks the controller to form a user group from the selected indices. m_SelectCards
			// must already have been filled by SingleClickEvent.
			m_globalDispatcher.Dispatch (HandCardCtrlEvent.CMD_CARD_USER_GROUP,new UserGroupCommand.stUserGroupCommandData() { 
				groupIndexList = list
			});

			// Clearing the selection stops a second call from regrouping the same cards.
			if (m_SelectCards != null) {
				m_SelectCards.Clear();
			}
		}


		private void _init () {
			storeHandPokerPos ();
			storePokerPokerAniName();

			// Asks the controller for the player transforms that StorePlayerTransformInfo keeps.
			// Drag thresholds read them later.
			m_globalDispatcher.Dispatch (HandCardCtrlEvent.EVENT_GET_PLAYER_TRANSFORM_INFO);
		}


		/// <summary>
		/// Spawns a light effect under each listed card index and a dark effect under every other
		/// card. Calling this again without despawning first adds a second set, because the list is
		/// only appended to.
		/// </summary>
		public void ShowHandCardGroupLight(List<int> arrWaitToLightPokerIndex){
			if (arrWaitToLightPokerIndex == null){
				return ;
			}
			if (arrWaitToLightPokerIndex.Count == 0){
				return ;
			}

			for (int i = 0; i < m_goPokers.Count; i++) {
				if (i >= m_goPokers.Count) {
					continue;
				}

				// For example, with indices {0, 1, 2} and 13 cards, cards 0 to 2 get the light
				// prefab and cards 3 to 12 get the dark prefab.
				string prefabName = arrWaitToLightPokerIndex.Contains (i) ? PrefabName.EF_HandCardGroupLight_Name : PrefabName.EF_HandCardGroupDark_Name; 

				Transform tf = ObjectPoolHelper.Instance.SpawnPrefab(
					               ObjectPoolHelper.ParticlePoolName, 
					               prefabName,
					               m_goPokers[i].transform);

				// Every spawned effect is tracked so DespawnHandCardGroupLight can return it to
				// the particle pool.
				m_arrHandPokerGroupLight.Add(tf);
			}
		}



		public void DespawnHandCardGroupLight(){
			if (m_arrHandPokerGroupLight == null){
				return ;
			}
			if (m_arrHandPokerGroupLight.Count == 0){
				return ;
			}
			for (int i = 0; i < m_arrHandPokerGroupLight.Count; i++) {
				//这边是特效，所以用ParticlePoolName
				ObjectPoolHelper.Instance.DespawnPrefab (m_arrHandPokerGroupLight [i], ObjectPoolHelper.ParticlePoolName );
			}

			// The list is emptied after despawning so pooled transforms are not released twice.
			m_arrHandPokerGroupLight.Clear ();
		}


		public void ShowPlayAniMask(bool isShow)
		{
			if (null == goPlayAniMask) {
				TFDebugLog.Error("HandCardView:ShowHandPokerMask,goPlayAniMask is null!");
				return;
			}

			goPlayAniMask.SetActive (isShow);
		}

		public void ShowHandPokerMask(bool isShow)
		{
			if (null == goHandPokerMask) {
				TFDebugLog.Error("HandCardView:ShowHandPokerMask,goHandPokerMask is null!");
				return;
			}
			goHandPokerMask.SetActive (isShow);
		}
			

		public void ShowHandPokerAreaLightTip(bool isShow) {
			if (null == goEf_PokerTip_HandPoker) {
				TFDebugLog.Error("HandCardView:ShowHandPokerLightTip,goEf_PokerTip_HandPoker is null!");
				return;
			}

			// The frame's alignment is reset to left-aligned full width whenever it is toggled,
			// which undoes any narrowing done by a single-card selection.
			goEf_PokerTip_HandPoker.SetActive (isShow);

			ResetHandPokerAreaLightWidth (true);

			//关闭光效时同时关闭出牌指引
			if (!isShow) {
				// Hiding the area tip also hides the discard arrow, so the arrow never outlives
				// its frame.
				ShowOutCardArrow (false);
			}
		}

		public void ShowOutCardArrow(bool isShow){

			if (isShow && goEf_OutCardArrow == null){
				// Loaded on the first show only. It is parented next to the hand tip frame with a
				// fixed local position and size.
				goEf_OutCardArrow = LoadResourcePrefabHelper.Instance().LoadPrefab (
					PrefabName.OutCardArrowName, 
					PrefabName.TableGuiderPath, 
					ResourceType.Dynamic, 
					true
				);

				goEf_OutCardArrow.transform.SetParent (goEf_PokerTip_HandPoker.transform.parent);
				goEf_OutCardArrow.transform.localPosition = new Vector3 (328, -125, 0);
				goEf_OutCardArrow.GetComponent<RectTransform> ().sizeDelta = new Vector2 (345, 53);

			}

			if (goEf_OutCardArrow != null) {
				// First sibling, so it draws beneath the other children of that parent.
				goEf_OutCardArrow.transform.SetAsFirstSibling ();
				goEf_OutCardArrow.SetActive (isShow);
			}
			
		}


		private void ResetHandPokerAreaLightWidth(bool leftAlign = true, bool bNarrowWidth = false){
			if (null == goEf_PokerTip_HandPoker) {
				TFDebugLog.Error("HandCardView:ShowHandPokerLightTip,goEf_PokerTip_HandPoker is null!");
				return;
			}

			RectTransform rect = goEf_PokerTip_HandPoker.GetComponent<RectTransform> ();
			if (null == rect) {
				return;
			}

			// Scale is reset first so an earlier narrowing does not carry over.
			rect.localScale = Vector3.one;

			Vector3 pos = rect.localPosition;
			
			if (leftAlign){
				// With the pivot on the left edge at x = −width/2, the frame spans the same area
				// as a centred rect. For example, width 1400 spans −700 to 700. Only the side that
				// stays fixed when narrowed changes.
				rect.pivot = new Vector2 (0, 0.5f);
				pos.x = -rect.sizeDelta.x / 2;
			}else {
				// With the pivot on the right edge at +width/2 the span is the same, but a
				// narrowing scale now pulls in the left edge.
				rect.pivot = new Vector2(1, 0.5f);
				pos.x = rect.sizeDelta.x / 2;
			}

			rect.localPosition = pos;

			if (bNarrowWidth) {
				// Shrinks the frame to 93.1% toward its pivot. For width 1400 that trims about 97
				// units from the side away from the pivot.
				rect.localScale = new Vector3(0.931f,1,1);
			}
		}

		#region ==================== 摆牌 ==================== 
		private void storePokerPokerAniName() {
			// Each clip named here must exist on the card's Animation. If it is missing,
			// _playPostPokerAni returns 0 and the post does not animate.
			dicMyselfPokerPokerAniName.Add (MySelfPostPokerType.SingleClick,"Bottom_SingleClick_PostCard");
			dicMyselfPokerPokerAniName.Add (MySelfPostPokerType.DoubleClick,"Bottom_DoubleClick_PostCard");
			dicMyselfPokerPokerAniName.Add (MySelfPostPokerType.Drag,"Bottom_Drag_FallPoker");
		}
		#endregion

		private void storeHandPokerPos() {
			// Builds three world position tables from the slot objects. The 13-card table is the
			// slots themselves. The 12- and 14-card tables spread evenly from slot 0 so that entry
			// 11 or entry 13, respectively, lands on the last slot.
			if (goDealPositon.Count < 14 || null == goDealPositon) {
				return;
			}
			Vector3 beginPos = goDealPositon [0].transform.position;
			//三个的排列方式
			Vector3 v3TwelveTargetPos = beginPos;
			Vector3 v3ThirteenTargetPos = beginPos;
			Vector3 v3FourTheenTargetPos = beginPos;

			for (int i = 0; i < goDealPositon.Count; i++) {				
				// Full span from the first slot to the last. For example, first slot x=0 and last
				// slot x=1300.
				Vector3 interval = goDealPositon [goDealPositon.Count - 1].transform.position - beginPos;

				//维护12张情况下手牌的位置
				m_arrTwelveHandPokerPos.Add (v3TwelveTargetPos);
				// The 12-card step is span/11, about 118.2 in the example. Entries past index 11
				// lie beyond the last slot but are still stored.
				v3TwelvePokerInterval = interval / 11;

				v3TwelveTargetPos += v3TwelvePokerInterval;

				//维护13张情况下手牌的位置
				m_arrThirteenHandPokerPos.Add (goDealPositon[i].transform.position);

				//维护14张情况下手牌的位置
				m_arrFourteenHandPokerPos.Add (v3FourTheenTargetPos);
				// The 14-card step is span/13, which is 100 in the example, so entry 13 sits on
				// the last slot at x=1300.
				v3FourTheenPokerInterval = interval / 13;

				v3FourTheenTargetPos += v3FourTheenPokerInterval;
			}
		}
		
		public void StorePlayerTransformInfo(Transform[] tfPlayers){
			// Only the first non-null array is kept. Later calls are ignored, so the transforms
			// cannot be swapped once set.
			if (tfPlayers == null || this.tfPlayers != null) {
				return;
			}

			this.tfPlayers = tfPlayers;
		}



        

        #region ==================== 清除界面显示 ==================== 
        public void ClearView() {
			// Resets the view between rounds. ClearGroupTips snapshots tip ranges before
			// destroying them, so the next UpdateGroupModelTips can tell which groups are
			// unchanged.
			ClearPokerObjs ();
			tfsStarAppearAni.Clear ();
			ClearGroupTips ();
			ShowHandPokerAreaLightTip (false);
			_despawnHandPokerLight ();
			m_postPokerState = CurPostPokerState.OTHER;
			m_postPokerType = MySelfPostPokerType.DoubleClick;
			m_bottomNumType = CardType.NORMAL;
			tfRemainPostPoker = null;

			_changePostAniPlayState(false);

			ShowPlayAniMask (false);
			_despawnDeclarePokerEffect ();
			lastDragIndex = -1;

			DespawnHandCardGroupLight ();
		}

		/// <summary>
		/// 清除牌对象
		/// </summary>
		public void ClearPokerObjs() {
			if (null == m_goPokers) {
				return;
			}
			// Listeners are disabled before each card UI is handed back to PokerFactory.
			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject go = m_goPokers [i];
				RemoveListener (go);
				PokerFactory.Instance.DestroyCardUI (go);
			}

			m_goPokers.Clear ();
		}
		#endregion

		#region ======================== 牌组相关 ========================
		/// <summary>
		/// 保存上一把的分组信息
		/// </summary>
		public void StoreLastGroupTipsInfo(){
			if (null == dicLastGroupModelTipsInfo) {
				return;
			}
			// Rebuilds the (start, count) → tip type snapshot from the live tips. A range seen
			// twice is logged and only its first type is kept.
			dicLastGroupModelTipsInfo.Clear ();

			var keys = new List<Transform> (dicGroupModelTipsInfo.Keys);
			for (int i = 0; i < keys.Count; i++) {
				Transform tf = keys [i];
				HandPokerGroupTip comp = tf.GetComponent<HandPokerGroupTip> ();
				KeyValuePair<int, int> info = dicGroupModelTipsInfo [tf];

				if (dicLastGroupModelTipsInfo.ContainsKey (info)) {
					TFDebugLog.Error("HandCardView:StoreLastGroupTipsInfo,is Already exist KeyValuePair key: ", info.Key, " value: ", info.Value);
					continue;
				}

				dicLastGroupModelTipsInfo.Add (info, comp.tipType);
			}
		}


		/// <summary>
		/// 清除组牌提示
		/// </summary>
		public void ClearGroupTips() {

			// The snapshot has to come first, because the tip types are read from components that
			// the destroy loop removes.
			StoreLastGroupTipsInfo ();
			
			for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++) {
				PokerFactory.Instance.DestroyPokerGroupTip (m_arrHandPokerGroupTip[i]);
			}
			m_arrHandPokerGroupTip.Clear ();

			dicGroupModelTipsInfo.Clear();
		}


		/// <summary>
		/// 清除某个对组牌提示
		/// </summary>
		public void ClearOneGroupTip(GameObject goTip) {
			if (null == goTip) {
				return;
			}

			PokerFactory.Instance.DestroyPokerGroupTip (goTip);

			// Removed from both the tip list and the range dictionary, so tip loops never see a
			// destroyed frame.
			m_arrHandPokerGroupTip.Remove (goTip);

			dicGroupModelTipsInfo.Remove (goTip.transform);
		}
		#endregion

		#region ==================== 更新手牌 ==================== 
		public void SetCurPostPokerState(bool isEnable) {
			if (isEnable) {
				// MYSELF enables pool light dispatches, the discard button, drag-out posting and
				// the area tip, all of which OTHER suppresses.
				m_postPokerState = CurPostPokerState.MYSELF;
			} else {
				m_postPokerState = CurPostPokerState.OTHER;
			}
		}

		/// <summary>
		/// 玩家掉庄播放抽一张扑克动画
		/// </summary>
		public void UpdateSelfDropState() {
			// Lays up to 13 face-down, darkened cards into the slots. It stops at the first
			// missing slot, card, component or back image, so a shortfall leaves fewer cards.
			for (int i = 0; i < 13; i++) {
				if (goDealPositon.Count <= i) {
					return;
				}
				if (null == goDealPositon[i]) {
					return;
				}

				GameObject goPoker = PokerFactory.Instance.CreateCardUI(new Poker_Card.Rummy.Poker(2,5), goDealPositon[i].transform, CardProperty.BIG_CARD);
				if (null == goPoker) {
					return;
				}

				m_goPokers.Add (goPoker);

				Vector3 v3Pos = goPoker.transform.localPosition;
				// Lowered to local y −31 inside each slot.
				v3Pos.y = -31;
				goPoker.transform.localPosition = v3Pos;

				PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
				if (null == comp) {
					return;
				}
				comp.ShowPokerBack ();
				if (null == comp.goPokerBack) {
					return;
				}
				Image img = comp.goPokerBack.GetComponent<Image> ();
				if (null == img) {
					return;
				}

				// Tints the card back to about 39% grey at full opacity.
				img.color = new Color (0.392f, 0.392f, 0.392f, 1);
			}
		}


		public bool CheckPokerModelComb(PokerModelCombination comb) {
			if (comb == null || null == m_goPokers) {
				return false;
			}

			List <Poker_Card.Rummy.Poker> pokers = new List<Poker_Card.Rummy.Poker> ();
			comb.GetPokers(pokers);
			// Returns true only when the combination lists the same cards in the same order as the
			// current hand objects, compared position by position with isEqual.
			if (pokers.Count != m_goPokers.Count) {
				return false;
			}
			
			for (int i = 0; i < m_goPokers.Count; i++) {
				if (null == m_goPokers[i] || pokers[i] == null) {
					return false;
				}
				PokerScripts comp = m_goPokers [i].GetComponent<PokerScripts> ();
				if (null == comp) {
					return false;
				}
				bool isEqual = pokers [i].isEqual (comp.m_poker);
				if (!isEqual) {
					return false;
				}
			}
			return true;
		}




		/// <summary>
		/// 选牌之后重置手牌
		/// </summary>
		/// <param name="comb">Comb.</param>
		public float ResetHandcards(PokerModelCombination comb) {

			this.m_PokerModelCombination = comb;

			if (comb == null || null == comb.ModelGroups) {
				return 0;
			}
			float time = 0;
			
			List <Poker_Card.Rummy.Poker> pokers = new List<Poker_Card.Rummy.Poker> ();
			// The combination is flattened into its card order, which becomes the left-to-right
			// hand order.
			comb.GetPokers(pokers);

			//如果需要换整副牌
			if (m_goPokers.Count == 0 || m_goPokers.Count != pokers.Count) {
				//如果目标牌张数和现在不一样，那么就直接重置扑克
				MakeHandcards(pokers);
			} else {
				//如果目标牌张数和现在一样，那么就需要播动画
				time = MakeHandcardsWithAni (pokers);
			}

			// Tips are rebuilt from the combination's groups after the cards are placed or start
			// moving, so tip ranges follow the new order.
			UpdateGroupModelTips (comb);

			//如果不是自己台子，不显示
			if (m_postPokerState == CurPostPokerState.MYSELF) {
				// The area tip appears only on the local player's turn.
				ShowHandPokerAreaLightTip (true);
			}

			return time;
		}


		/// <summary>
		/// 生成手牌动画
		/// 来的牌卡一定等于13或者14张
		/// </summary>
		/// <returns>The hand card with animation.</returns>
		/// <param name="targetHandcards">Target handcards.</param>
		public float MakeHandcardsWithAni(List<Poker_Card.Rummy.Poker> targetHandcards) {
			// Reorders the existing card objects to match targetHandcards without recreating them,
			// then tweens them into place. It returns the move time, or 0 when nothing could be
			// done.
			if (null == this.m_goPokers || null == targetHandcards || targetHandcards.Count <= 0) {
				return 0;
			}

			//找下上一个的索引
			List<PokerScripts> cur_handPokerComList = new List<PokerScripts> ();
			List<bool> cur_handPokerUseList = new List<bool> ();
			// dicCurHandPokerIndex first holds each object's current index, then is overwritten
			// with its target index.
			this.dicCurHandPokerIndex.Clear ();
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				var m_goPoker = this.m_goPokers [i];
				if (null == m_goPoker) {
					continue;
				}
				PokerScripts comp = m_goPoker.GetComponent<PokerScripts> ();
				if (null == comp) {
					continue;
				}
				// Types are reset and running tweens killed so raised or dragged cards settle
				// cleanly.
				comp.m_curType = CardType.NORMAL;

				//停止动作
				ShortcutExtensions.DOKill(m_goPoker.transform,false);

				cur_handPokerComList.Add (comp);
				dicCurHandPokerIndex.Add (m_goPoker, i);
				cur_handPokerUseList.Add (false);
			}

			// If any object or PokerScripts was missing, the method returns 0 before reordering
			// anything.
			if (cur_handPokerComList.Count != this.m_goPokers.Count) {
				return 0;
			}
		

			//预备数据，找扑克对应动画的轨迹，以及计算出扑克的上一个位置
			for (int i = 0; i < targetHandcards.Count; i++) {
				Poker_Card.Rummy.Poker targetPoker = targetHandcards [i];
				for (int j = 0; j < this.m_goPokers.Count; j++) {
					// Each target card takes the first unused object with an equal value, so
					// duplicate cards map to distinct objects. For example, current [A,B,C] and
					// target [C,A,B] give C→0, A→1, B→2.
					if (cur_handPokerComList [j].m_poker.isEqual (targetPoker) && !cur_handPokerUseList[j]) {
						cur_handPokerUseList [j] = true;
						var m_goPoker = m_goPokers [j];
						if (dicCurHandPokerIndex.ContainsKey (m_goPoker)) {
							dicCurHandPokerIndex [m_goPoker] = i;
						}
						break;
					} else {
						continue;
					}
				}
			}

			cur_handPokerComList.Clear ();
			cur_handPokerUseList.Clear ();

			//这边把数据临时赋值一份，主要是解决手牌数据直接存储会导致数据不一致性，这边是需要等动画结束才能操作数据
			Dictionary<GameObject, int> dicSortedHandPokerIndex = new Dictionary<GameObject, int> (this.dicCurHandPokerIndex);

			// Sorting by target index produces the new m_goPokers order. A copy is sorted because
			// the tweens have not finished yet.
			var desc = from dic in dicSortedHandPokerIndex orderby dic.Value select dic;

			var ie = desc.GetEnumerator ();


			this.m_goPokers.Clear ();
			while (ie.MoveNext ()) {
				GameObject m_goPoker = ie.Current.Key;

				if (null == m_goPoker) {
					continue;
				} 

				this.m_goPokers.Add (m_goPoker);
			}

			float moveTime = 0.3f;
			// Reparents each card to its new slot and tweens it for 0.3 s into the layout for this
			// card count.
			_resetHandPokerPos (moveTime, this.m_goPokers.Count);

			return moveTime;
		}

		public void MakeHandcards(List<Poker_Card.Rummy.Poker> handcards) {

			// Destroys and recreates every card object, one per slot. Cards beyond the slot count
			// are dropped.
			if (null == this.m_goPokers || null == handcards || handcards.Count <= 0) {
				return;
			}

			//先清理牌对象
			ClearPokerObjs ();

			//再重新生成牌对象
			for (int i = 0; i < handcards.Count; i++) {
				
				//因为1.33的适配，会导致手牌的数量超过13，如果发现多于13张时，需要处理一下，不要让它崩溃出错
				if (i >= goDealPositon.Count) {
					// Protects against hands with more cards than there are slots.
					break;
				}
				GameObject go = PokerFactory.Instance.CreateCardUI (handcards[i], goDealPositon[i].transform, CardProperty.BIG_CARD);
				if (null == go) {
					continue;
				}

				// The card size is cached from the first card created, for later tip sizing.
				if (v2PokerSizeDelta.x == 0) {
					RectTransform rect = go.GetComponent<RectTransform>();
					if (null != rect) {
						v2PokerSizeDelta = rect.sizeDelta;
					}
				}

				AddListener (go);
				this.m_goPokers.Add (go);
				// A 14-card hand is moved onto the 14-card table. A 13-card hand stays where its
				// slot puts it.
				if (handcards.Count == 14 && i < m_arrFourteenHandPokerPos.Count) {
					go.transform.position = m_arrFourteenHandPokerPos [i];
				}
			}


		}

		/// <summary>
		/// 更新分组的结果
		/// </summary>
		public void UpdateGroupModelTips(PokerModelCombination comb) {
			// Creates one tip per valid group over consecutive index ranges. curPos runs over the
			// group card counts, so groups with sizes 3,4,3,3 give ranges
			// (0,3),(3,4),(7,3),(10,3).
			if (comb == null || null == comb.ModelGroups) {
				return;
			}

			//为了让提示更加明确，把显示组合的行为和点击事件结合起来（比如一个用户组掉组变成一个无效组，那么只显示一个绿框，如果是两个无效牌组，那么显示两个绿框）
			//2017-05-23 新的需求改为一样显示两个绿框

			//生成新的
			m_bottomNumType = CardType.DRAG;
			// DRAG makes _getBottomCount count the whole hand when MakeGroupModelTip sizes the
			// tips.
			int curPos = 0;
			// In a run of consecutive UserGroup groups, every second one is drawn yellow. For
			// example, groups UG,UG,UG give not yellow, yellow, not yellow. Any other group type
			// restarts the run.
			bool isPreYellowUserGroup = false;
			for (int i = 0; i < comb.ModelGroups.Count; i++) {
				var modelGroup = comb.ModelGroups [i];
				if (null == modelGroup || null == modelGroup.Cards) {
					continue;
				}

				bool isYellowUserGroup = false;
				if (modelGroup.Type == PokerModelType.UserGroup) {
					if (!isPreYellowUserGroup) {
						isPreYellowUserGroup = true;
					} else if (isPreYellowUserGroup) {
						isPreYellowUserGroup = false;
						isYellowUserGroup = true;
					}
				} else {
					isPreYellowUserGroup = false;
				}

				int curCount = modelGroup.Cards.Count;
				// A group that ends at the last card gets right-border sizing and placement.
				bool bStartIndexIsEqualLastIndex = (curPos + curCount == this.m_goPokers.Count);
				Vector2 tipSizeDelta = Vector2.zero;
				GameObject goTip = MakeGroupModelTip (m_goPokers, curPos, curCount, modelGroup.Type, bStartIndexIsEqualLastIndex, out tipSizeDelta, isYellowUserGroup);

				// Invalid groups produce no tip, but curPos still advances past their cards, so
				// later ranges stay aligned.
				if (null != goTip && curPos < this.m_goPokers.Count){
					GameObject goStartIndex = m_goPokers [curPos];
					if (null != goStartIndex) {
						float pokerWidth = 0;

						if (v2PokerSizeDelta.x == 0) {
							v2PokerSizeDelta = goStartIndex.GetComponent<RectTransform> ().sizeDelta;
						}
						pokerWidth = v2PokerSizeDelta.x;

						// Anchored at the group's first card in the layout table for the current
						// hand size.
						Vector3 targetPos = _getGroupTipTargetPos (curPos, this.m_goPokers.Count);

						Vector3 interval = this._getPokerInterval (this.m_goPokers.Count);

						SetGroupTipPosition (goTip, tipSizeDelta, targetPos, pokerWidth, interval.x, false, bStartIndexIsEqualLastIndex);

					}
					m_arrHandPokerGroupTip.Add (goTip);

					var curPair = new KeyValuePair<int, int> (curPos, curCount);
					PokerGroupTipType storeTipsType = PokerGroupTipType.None;
					HandPokerGroupTip comp = goTip.GetComponent<HandPokerGroupTip> ();
					if (null != comp) {
						// When this range had the same tip type in the last snapshot, the appear
						// animation is switched off so unchanged groups do not flash. New ranges
						// are added to the snapshot.
						if (dicLastGroupModelTipsInfo.TryGetValue (curPair, out storeTipsType)) {
							//如果分组信息没有发生变化，那么把动画在这边重置掉
							if (storeTipsType == comp.tipType) {
								comp.SetAnimationState (false);
							}
						} else {
							dicLastGroupModelTipsInfo.Add (curPair, comp.tipType);
 						}
					}
					dicGroupModelTipsInfo.Add (goTip.transform, curPair);
				}
				// Advances past this group's cards whether or not a tip was made.
				curPos += curCount;
			}
		}


		/// <summary>
		/// 更新某个分组的位置信息
		/// </summary>
		public void UpdateOneGroupModelTip(Transform tfPokerCombTip, KeyValuePair<int, int> pair) {
			if (null == dicGroupModelTipsInfo) {
				return;
			}

			KeyValuePair<int, int> info;

			// Only existing tips are updated. An unknown tip is logged and ignored, so this method
			// never adds a range.
			if (!dicGroupModelTipsInfo.TryGetValue (tfPokerCombTip, out info)) {
				//如果是没有找到，这种情况一般是发生在前后牌个数为0的情况下才会这样，这种情况下提示组个数为0，应该要执行清除
				TFDebugLog.Error("HandCardView:UpdateOneGroupModelTip,no tips");
				return;
			}

			dicGroupModelTipsInfo [tfPokerCombTip] = pair;
		}


		/// <summary>
		/// 通过牌的坐标索引值，找到对应的牌组组合
		/// </summary>
		public Transform GetCurPokerGroupModelTip(int pokerIndex) {
			// Returns the first tip whose inclusive range holds pokerIndex, or null. For example,
			// range (3,4) covers indices 3 to 6, and a tip with count 0 covers none.
			if (null == this.dicGroupModelTipsInfo || this.dicGroupModelTipsInfo.Count == 0) {
				return null;
			}

			var keys = new List<Transform> (this.dicGroupModelTipsInfo.Keys);

			for (int i = 0; i < keys.Count; i++) {
				var key = keys[i];
				if (pokerIndex >= this.dicGroupModelTipsInfo[key].Key) {
					if (pokerIndex <= this.dicGroupModelTipsInfo[key].Key + this.dicGroupModelTipsInfo[key].Value - 1) {
						return key;
					}
				}
			}
			return null;
		}

		///前提：必须是每次重发完牌，，然后clear掉所有组合提示了，而且只有一局，才会比较手牌前后的牌组变化，这点务必要注意
		public GameObject MakeGroupModelTip(
			List<GameObject> pokerObjs, 
			int startIndex, 
			int count, 
			PokerModelType type,
			bool bRightBorder,
			out Vector2 tipSizeDelta,
			bool isYellowUserGroup = false
		)
		{
			// The out size stays zero whenever no tip is returned.
			tipSizeDelta = Vector2.zero;

			// The range must lie fully inside pokerObjs. For example, start 12 with count 3 in a
			// 14-card hand is rejected.
			if (null == pokerObjs || pokerObjs.Count <= 0 || startIndex < 0 || startIndex >= pokerObjs.Count || count <= 0 || (startIndex + count > pokerObjs.Count)) {
				return null;
			}

			// Invalid group types get no tip frame.
			if (type == PokerModelType.Invalid || type == PokerModelType.InvalideThree || type == PokerModelType.InvalidStraight) {
				return null;
			}

			//把新的生成出来
			GameObject goNewGroupTip = PokerFactory.Instance.CreatePokerGroupTip (type, goCardPool.transform);
			if (null == goNewGroupTip) {
				return null;
			}

			HandPokerGroupTip groupTipComp = goNewGroupTip.GetComponent<HandPokerGroupTip> ();
			if (null == groupTipComp) {
				return null;
			}

			// Returns the detail child whose size sets the visible width.
			GameObject goNewGroupTipParent = groupTipComp.ShowPokerGroupType (type, isYellowUserGroup);

			//根据索引更改组牌提示的宽度、位置等信息
			float pokerWidth = 0;

			if (null != pokerObjs [0]) {
				if (v2PokerSizeDelta.x == 0) {
					v2PokerSizeDelta = pokerObjs[0].GetComponent<RectTransform> ().sizeDelta;
				}
				pokerWidth = v2PokerSizeDelta.x;

				//获取间隔，这边为啥不使用手牌对象来求的，因为第一局是重发的，还有动画
			}

			// The spacing comes from the card count rather than from the card objects' positions,
			// because those objects may still be moving.
			int bottomCount = _getBottomCount();
			Vector3 interval = this._getPokerInterval (bottomCount);


			// Sizes the tip from the card count. It is never given the left-border form here.
			tipSizeDelta  = ResizeGroupTipDetails (goNewGroupTip, goNewGroupTipParent, count, interval.x, pokerWidth, false, bRightBorder);
			return goNewGroupTip;
		}







		/// <summary>
		/// 设置组牌提示的位置信息
		/// </summary>
		public void SetGroupTipPosition(
			GameObject goTips, 
			Vector2 v2TipSizeDelta, 
			Vector3 startPokerPos, 
			float pokerWidth, 
			float interval, 
			bool bLeftBorder = false,
			bool bRightBorder = false, 
			float moveTime = 0
		)
		{
			// Places a tip so its left side lines up with the start card. moveTime 0 snaps it, and
			// a larger value tweens it.
			if (null == goTips) {
				return;
			}
			Vector3 targetPos = goTips.transform.position;
			targetPos.x = startPokerPos.x;

			// The start card's world x is converted into the tip parent's local space, and the
			// offsets below are applied in that space.
			Vector3 targetInRoot = goTips.transform.parent.InverseTransformPoint (targetPos);


			float dis = 0;


			// Left-border form: shifted by half card plus half tip, minus one spacing and 2.25.
			// Otherwise shifted by half tip minus half card. For example, tip 300 and card 120
			// give 90.
			if (bLeftBorder) {
				dis = pokerWidth/2 + v2TipSizeDelta.x/2 - interval - 2.25f;
			} else {
				dis = v2TipSizeDelta.x/2 - pokerWidth/2;
			}

			Vector3 endPos = targetInRoot;
			// Tips that are not on the right border get an extra 2.25, which gives 92.25 in that
			// example.
			if (bRightBorder) {
				endPos.x +=  dis;
			} else {
				endPos.x += dis + 2.25f;
			}
			if (moveTime == 0) {
				goTips.transform.localPosition = endPos;
			} else {
				goTips.transform.DOLocalMove (endPos, moveTime);
			}

		}

		/// <summary>
		/// 获取组合提示的位置
		/// </summary>
		public Vector3 _getGroupTipTargetPos(int targetIndex, int BottomCount) {

			// Counts 12 and 13 use their own tables. Any other count uses the 14-card table.
			List <Vector3> arrsPokerPos = null;
			Vector3 startPokerInterval = new Vector2(0, 0);
			if (BottomCount == 12) {
				arrsPokerPos = m_arrTwelveHandPokerPos;
			} else if (BottomCount == 13) {
				arrsPokerPos = m_arrThirteenHandPokerPos;
			} else {
				arrsPokerPos = m_arrFourteenHandPokerPos;
			}

			// An index outside the table yields Vector3.zero instead of throwing.
			if (null == arrsPokerPos || targetIndex >= arrsPokerPos.Count || targetIndex < 0) {
				return Vector3.zero;
			}

			return arrsPokerPos[targetIndex];
		}


		public Vector3 _getPokerInterval(int count) {
			// Spacing between neighbouring cards when count cards spread over the slot span in
			// local space.
			Vector3 endPos = goDealPositon [goDealPositon.Count - 1].transform.localPosition;
			Vector3 startPos = goDealPositon [0].transform.localPosition;
			Vector3 interval = endPos - startPos;

			// For example, a local span of 1200 with 13 cards gives 1200/12 = 100 per card.
			Vector3 realInterval = interval/(count-1);

			Vector3 res = realInterval;

			return res;
		}

		/// <summary>
		/// 根据组牌提示里的详情部分的大小重设父对象的大小
		/// </summary>
		public Vector2 ResizeGroupTipDetails(
			GameObject goParent,
			GameObject goDetails, 
			int count,
			float interval,
			float pokerWidth, 
			bool bLeftBorder = false,
			bool bRightBorder = false, 
			float moveTime = 0
		)
		{
			
			// Sets the tip detail width for count cards and copies it to the tip root. It returns
			// the target size, even when a tween is still running.
			if ((null == goParent) || null == goDetails) {
				return Vector2.zero;
			}

			RectTransform rectChild = goDetails.GetComponent<RectTransform> ();

			if (null == rectChild) {
				return Vector2.zero;
			}

			Vector2 newSizeDelta = rectChild.sizeDelta;

			// A group ending at the last card spans (count−1) steps plus a full card, so it covers
			// the whole last card. For example, spacing 90, card 120 and count 3 give 300.
			if (bRightBorder) {
				newSizeDelta.x = interval*(count - 1) + pokerWidth;
			} else {
				// Other groups take one step per card, 270 in that example, so neighbouring tips
				// abut.
				newSizeDelta.x = interval*count;
			}

			// Left-border form trims (card − spacing − 3). In the example that is 27, leaving 243.
			if (bLeftBorder) {
				newSizeDelta.x -= pokerWidth - interval - 3f;
			}


			// When animated, the root takes the detail's size only once the tween completes.
			if (moveTime > 0) {
				ShortcutExtensions46.DOSizeDelta (rectChild, (newSizeDelta), moveTime).OnComplete (
					() => {
						RectTransform rectParent = goParent.GetComponent<RectTransform>();
						if (null != rectParent) {
							rectParent.sizeDelta = rectChild.sizeDelta;
						}						
					}
				);
			} else {
				rectChild.sizeDelta = newSizeDelta;

				RectTransform rectParent = goParent.GetComponent<RectTransform>();
				if (null != rectParent) {
					rectParent.sizeDelta = rectChild.sizeDelta;
				}
			}
			return newSizeDelta;
		}



		#endregion

		#region 换牌动画
		public float MyselfGetPokerFromDeck(Poker_Card.Rummy.Poker m_poker, Transform tfHeapNumLayer) {
			// Adds a face-down card from the draw pile into the last slot and animates it in. It
			// returns the total draw and flip time.
			_showGroupBtn (false);

			Transform targetTransform = null;
			// The new card belongs in the last slot, which becomes index 13 in a 14-slot layout.
			if (goDealPositon.Count > 0) {
				targetTransform = goDealPositon [goDealPositon.Count - 1].transform;
			}
			
			GameObject goPoker = PokerFactory.Instance.CreateCardUI(m_poker, targetTransform, CardProperty.BIG_CARD);

			// The card is added to the hand before it moves, so index snapshots and tip updates
			// already count it.
			m_goPokers.Add (goPoker);

			PokerScripts m_Main_Pooer = goPoker.GetComponent<PokerScripts> ();
			if (null == m_Main_Pooer) {
				return 0;
			}
			m_Main_Pooer.ShowPokerBack ();

			// Starts at the pile position and tweens into the slot.
			goPoker.transform.position = tfHeapNumLayer.position;

			float moveTime = _playGetPokerFromDeck (goPoker, targetTransform);
			return moveTime;
		}


		private float _playGetPokerFromDeck(GameObject goPoker, Transform tfTarget){

			// Blocks input, updates tips, then moves the card and flips it. The clip named below
			// must be on the card's Animation, otherwise this returns 0 and nothing moves.
			float moveTime = 0.7f;

			// The collating buttons are disabled and the mask raised, so clicks cannot shift
			// positions while tips are being recomputed.
			EnableCollatBtnClickEvent (false);
			//点击手牌导致位置发生了变化，如果这个时候模型组合发生了变化，他的组牌组合会乱掉，因为位置变化了，这种情况是坚决不允许发生的------------2017-06-02
			ShowHandPokerMask (true);

			//计算提示动画
			_setCurHandPokerIndex ();
			// lastDragIndex 14 lies past the new card's index, so no group is jumped over. Only
			// the relayout runs, sizing every tip for goDealPositon.Count cards.
			DynamicUpdatePokerGroupTips (goPoker.transform, CardType.DRAG,	null, goDealPositon.Count, moveTime, 14);

			//设置为直接在movetime后即刻执行动画及点击
			string aniClip = "Bottom_GetCard_OpenPoker";
			Animation anipoker = goPoker.GetComponent<Animation> (); 
			if (anipoker != null) {
				AnimationClip clipOpenPoker = anipoker.GetClip (aniClip);
				if (null == clipOpenPoker) {
					return 0;
				}

				// The flip starts only after the move lands, so the two never overlap.
				goPoker.transform.DOMove (tfTarget.position, moveTime).OnComplete (() => {
					_playOpenPokerAni(goPoker, anipoker, clipOpenPoker);
				});
				AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);


				// The rest of the hand slides into the 14-card layout alongside the incoming card.
				_handPokerSetPosAfterGet(moveTime);

				// For example, a 0.5 s flip clip gives 0.5 + 0.7 = 1.2 s.
				float time = clipOpenPoker.length + moveTime;
				return time;
			}
			return 0;
		}

		private void _playOpenPokerAni(GameObject m_poker, Animation anipoker, AnimationClip ac){
			// Snapped to the slot origin before the flip plays, in case the tween stopped short.
			m_poker.transform.localPosition = Vector3.zero;

			anipoker.Play (ac.name);

			// Finishing is scheduled after the clip length, not on an animation event.
			Sequence sequence = DOTween.Sequence ();
			sequence.AppendInterval (ac.length).AppendCallback (() => {
				_setPlayOverParent(m_poker);
			});

		}

		/// <summary>
		/// Normalises the card transform, makes it clickable and draggable, shows the area tip and
		/// lifts the input block started by the draw.
		/// </summary>
		private void _setPlayOverParent(GameObject goPoker){
			//如果换牌比较快，两张牌会出现重合在一起的问题，重置牌的位置
			goPoker.transform.localPosition = Vector3.zero;
			goPoker.transform.localEulerAngles = Vector3.zero;
			goPoker.transform.localScale = Vector3.one;

			//这里是接过来了，可能就需要加光效了，因为现实了
			AddListener (goPoker);

			//换牌动画结束时，显示手牌提示光效，，有可能有2个光效，点击时也会申请光效，避免覆盖问题：
			ShowHandPokerAreaLightTip (true);

			//开启操作，，为什么不把当前选择的牌组取消掉，因为取得是用户的手动组合
			EnableCollatBtnClickEvent (true);

			ShowHandPokerMask (false);

		}

		public float MyselfGetPokerFromPorkPool(Poker_Card.Rummy.Poker lastPoker, Poker_Card.Rummy.Poker drawnPoker, Transform tfPoolNumLayer) {

			_showGroupBtn (false);

			ShowHandPokerMask (true);

			// Recreates the pool card that becomes the new top after the drawn card leaves,
			// provided lastPoker is valid.
			if (null != lastPoker && lastPoker.isValid ()){
				//贴上吃牌之前，底池剩余张数的牌层上的最后一张牌，数值是第二张
				//生成底牌
				PokerFactory.Instance.CreateCardUI (lastPoker, tfPoolNumLayer, CardProperty.BIG_CARD);
			}


			// The drawn card is created in the last slot, as a draw from the pile is.
			Transform targetTransform = null;
			if (goDealPositon.Count > 0) {
				targetTransform = goDealPositon [goDealPositon.Count - 1].transform;
			}
			//把第一张贴到最上面 下标告诉他，请自己取
			GameObject goDrawnPoker = PokerFactory.Instance.CreateCardUI(drawnPoker, targetTransform, CardProperty.BIG_CARD);

			if (null == goDrawnPoker) {
				return 0;
			}

			float moveTime = 0.6f;

			Transform tfCurPost = null;
			if (goDealPositon.Count > 0) {
				tfCurPost = goDealPositon [goDealPositon.Count - 1].transform;
			}

			m_goPokers.Add (goDrawnPoker);

			// Starts at the pool position and tweens 0.6 s into the last slot. Listeners are added
			// only when it lands.
			goDrawnPoker.transform.position = tfPoolNumLayer.position;
			EnableCollatBtnClickEvent (false);
			goDrawnPoker.transform.DOMove (tfCurPost.position, moveTime).OnComplete (() => {
				_commpleteGetPokerFromPorkPool (goDrawnPoker);
			});

			//播放获得扑克声音
			AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);

			// The existing cards move into the 14-card layout over 0.5 s.
			_handPokerSetPosAfterGet(0.5f);

			// Tips are updated as for a pile draw. With lastDragIndex 14, no ranges shift and only
			// the sizes and positions are recomputed.
			_setCurHandPokerIndex ();
			DynamicUpdatePokerGroupTips (goDrawnPoker.transform, CardType.DRAG,	null, goDealPositon.Count, moveTime, 14);
			return moveTime;
		}


		private void _commpleteGetPokerFromPorkPool(GameObject goDrawnPoker){

			// Runs when the pool draw lands, and undoes the button and mask block set when the
			// draw began.
			AddListener (goDrawnPoker.gameObject);
			//换牌动画结束时，显示手牌提示光效，，有可能有2个光效，点击时也会申请光效，避免覆盖问题：
			ShowHandPokerAreaLightTip (true);

			//开启操作
			EnableCollatBtnClickEvent (true);

			ShowHandPokerMask (false);
		}



		private void _handPokerSetPosAfterGet(float time = 0.5f){
			// Moves every card except the newly added last one onto the 14-card table. It does
			// nothing when there are more cards than table entries.
			if (m_goPokers.Count <= m_arrFourteenHandPokerPos.Count) {
				for (int i = 0; i < m_goPokers.Count - 1; i++) {
					GameObject go = m_goPokers [i];
					if (null == go) {
						continue;
					}
					go.transform.DOMove (m_arrFourteenHandPokerPos [i], time);

					PokerScripts comp = go.GetComponent <PokerScripts>();
					if (null == comp) {
						continue;
					}
					comp.m_curType = CardType.NORMAL;
				}
			}
		}

		private void _resetHandPokerPos(float moveTime = 0.5f, int curHandPokerCount = 13){
			// Each card is reparented to the slot that matches its list index before tweening, so
			// a 13-card hand can tween to local zero.
			for (int i = 0; i < m_goPokers.Count; i++) {
				if (null == m_goPokers[i]) {
					continue;
				}
				m_goPokers [i].transform.SetParent (goDealPositon[i].transform);
			}

			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject go = m_goPokers [i];
				if (null == go) {
					continue;
				}
				// The flag is raised per card and cleared by the tween callbacks. All cards share
				// moveTime, so they finish together.
				_changePlayPokerAniState (true);
				// A 13-card hand goes to slot origins. A 14-card hand goes to the 14-card table.
				// Any other count is reparented but not moved.
				if (curHandPokerCount == 13){
					go.transform.DOLocalMove (Vector3.zero, moveTime).OnComplete (() => {
						_changePlayPokerAniState (false);
					});
				}else if (curHandPokerCount == 14 && i < m_arrFourteenHandPokerPos.Count) {
					go.transform.DOMove (m_arrFourteenHandPokerPos [i], moveTime).OnComplete (() => {
						_changePlayPokerAniState (false);
					});
				}

				PokerScripts comp = go.GetComponent <PokerScripts>();
				if (null == comp) {
					return;
				}
				comp.m_curType = CardType.NORMAL;
			}
		}

		#endregion

		public void EnableCollatBtnClickEvent(bool isEnable) {
			// The controller enables or disables the collating buttons. Every animation that
			// reorders cards brackets itself with false and then true.
			m_globalDispatcher.Dispatch (HandCardCtrlEvent.CMD_ENABLE_COLLATING_BTN_EVENT, isEnable);
		}

		#region 游戏开始显示&发牌动画
		/// <summary>
		/// 播放星星出现的动画 这个是跳转结束之后
		/// </summary>
		public float PlayStarAppearAni() {
			// Plays a star spine animation on each wildcard's joker image and returns the duration
			// of the last one started, or 0 when there are none.
			float duringTime = 0;
			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject go = m_goPokers[i];
				if (null == go) {
					continue;
				}
				PokerScripts comp = go.GetComponent<PokerScripts> ();
				if (null == comp) {
					continue;
				}
				// Only wildcards that have a joker image get the effect.
				if (comp.m_poker.IsWildcardPoker && null != comp.goImageJoker) {
					duringTime = _spawnPrefab ("Star_Appear",comp.goImageJoker.transform);
					Sequence sequence = DOTween.Sequence ();
					// Each star schedules the same completion, and the first run empties the
					// effect list, so later runs find nothing to despawn.
					sequence.AppendInterval (duringTime).AppendCallback (_onCompleteStarAppearAni);
				}
			}
			return duringTime;
		}

		private void _onCompleteStarAppearAni(){
			// Shows the joker image on every wildcard, since DealCard hid it, and returns all star
			// effects to the pool.
			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject go = m_goPokers [i];
				if (null == go) {
					continue;
				}
				PokerScripts comp = go.GetComponent<PokerScripts> ();
				if (null == comp) {
					continue;
				}
				if (comp.m_poker.IsWildcardPoker) {
					comp.ShowImgJoker ();
				}
			}

			for (int i = 0; i < tfsStarAppearAni.Count; i++) {
				Transform tfAni = tfsStarAppearAni [i];
				if (null == tfAni) {
					continue;
				}
				ObjectPoolHelper.Instance.DespawnPrefab (ref tfAni, ObjectPoolHelper.ParticlePoolName);
			}

			tfsStarAppearAni.Clear ();
		}

		/// <summary>
		/// 播放需要的特效，并返回播放的时间
		/// </summary>
		private float _spawnPrefab(string aniName, Transform tfParent, bool isLoop = false) {
			// Spawns the EF_AfterDeclare prefab for any aniName. aniName only picks the spine
			// animation played on it.
			Transform tfStarAppearAni = ObjectPoolHelper.Instance.SpawnPrefab (ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfParent);
			if (null == tfStarAppearAni) {
				return 0;
			}

			tfsStarAppearAni.Add (tfStarAppearAni);

			float time = CommonTool.PlaySpineAni (aniName, tfStarAppearAni,isLoop);

			return time;
		}

		public float DealCard(List<Poker_Card.Rummy.Poker> m_pokers) {

			// Buttons stay disabled and the mask stays up until the deal clip has finished
			// playing.
			EnableCollatBtnClickEvent (false);

			//由于观众进来的动画是在1.5s之后爆发的，牌众提供了预制体，但是游戏进入时，将牌出来了，
			//所以先将数据和预制体都删了，然后再重新生成，无法重用也是醉了，欠思考，后面还需要修改
			ShowHandPokerMask (true);

			// One card per slot. Extra cards are dropped, and a failed creation aborts with 0.
			for (int i = 0; i < m_pokers.Count; i++) {

				if (goDealPositon.Count > i) {
					GameObject goPoker = PokerFactory.Instance.CreateCardUI (m_pokers [i], goDealPositon [i].transform, CardProperty.BIG_CARD);
					if (null == goPoker) {
						return 0;
					}
					PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
					// Joker images are hidden during the deal. PlayStarAppearAni reveals them
					// afterwards.
					if (null != comp && comp.m_poker.IsWildcardPoker) {
						comp.ShowImgJoker (false);
					}

					m_goPokers.Add (goPoker);
					AddListener (goPoker);
				}
			}

			if (null != aniDeal) {
				AnimationClip ac = aniDeal.GetClip ("Deal");
				if (null != ac) {
					// Toggling the object restarts the clip from its first frame.
					aniDeal.gameObject.SetActive (false);
					aniDeal.gameObject.SetActive (true);
					aniDeal.Play (ac.name);

					AudioManager.Instance.SoundPlay(AudioType.Table_DealCards);

					Sequence dealPokersequence = DOTween.Sequence ();
					// Re-enabling only when the clip ends keeps listeners and buttons from
					// reacting during the deal.
					dealPokersequence.AppendInterval (ac.length).AppendCallback (() => {
						//这样才不会发生监听事件迟迟无法释放
						EnableCollatBtnClickEvent(true);

						ShowHandPokerMask(false);
					});
					return ac.length;
				}
			}
			return 0;
		}
		#endregion


		#region ======================= 监听事件 ======================= 

		public void AddListener(GameObject goPoker) {
			if (null == goPoker) {
				return;
			}
			PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
			if (null == comp) {
				return;
			}

			// Resetting first clears any leftover drag or raised type before the card is enabled
			// again.
			RemoveListener (goPoker);

			comp.m_listenState = CardListenState.ENAABLE_LISTEN_EVENT;
			// Only click and drag callbacks are wired. A double click is handled through
			// DoubleClickEvent separately.
			ClickListenerEvent.Get(goPoker).onClick = SingleClickEvent;
			ClickListenerEvent.Get(goPoker).onBeginDrag = OnBeginDragPokerEvent;
			ClickListenerEvent.Get(goPoker).onEndDrag = OnEndDragPokerEvent;
		}


		/// <summary>
		/// 移除扑克上的监听事件
		/// </summary>
		public void RemoveListener(GameObject goPoker) {
			if (null == goPoker) {
				return;
			}
			PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
			if (null == comp) {
				return;
			}
			// The callbacks stay attached. The handlers check this state and ignore the card, and
			// its type is reset to NORMAL.
			comp.m_listenState = CardListenState.DISABLE_LISTEN_EVENT;
			//这个监听事件所处的节点的属性计算设置为非常规,这边是重置的，因为RemoveListener本身就披露的是状态变更
			comp.m_curType = CardType.NORMAL;
		}


		/// <summary>
		/// 牌的拖动事件
		/// </summary>
		public void OnBeginDragPokerEvent(GameObject go) {
			// Starts a drag on a hand card. It is ignored while cards animate or while the card's
			// listen state forbids dragging.
			if (isPlayPokerAni) {
				return;
			}
			//动画没有播完不允许点击事件
			PokerScripts dragCardComp = go.GetComponent<PokerScripts> ();
			if (null == dragCardComp) {
				return;
			}

			if (dragCardComp.m_listenState == CardListenState.DISABLE_LISTEN_EVENT ||
				dragCardComp.m_listenState == CardListenState.DISABLE_DRAG_EVENT) {
				return;
			}

			// Other raised cards are lowered at once, so only the dragged card can be off the
			// baseline.
			_resetHandPokerStateBeforeDrag (go);

			EnableCollatBtnClickEvent(false);

			ShowHandPokerAreaLightTip (false);
			_showGroupBtn (false);

			_spawnHandPokerLight (go.transform);

			//每次重置手牌位置前，先计算光效提示
			_setCurHandPokerIndex ();

			// The starting index comes from a fresh snapshot. If the card is missing, it stays at
			// 0 and an error is logged.
			curStartDraglastIndex = 0;
			if (!dicCurHandPokerIndex.TryGetValue (go, out curStartDraglastIndex)) {
				TFDebugLog.Error ("HandCardView:OnBeginDragPokerEvent,lastIndex is null");
			}
			// Picks the full-hand and lifted-out layouts for the current hand size before the
			// first move is computed.
			_setCurHandPokerPos ();

			dragCardlastType = dragCardComp.m_curType;
			_setPokerCurType (go, CardType.DRAG);

			// Reparenting to TfPanel as the last sibling draws the card above the hand while it
			// follows the touch.
			go.transform.SetParent (TfPanel);
			go.transform.SetAsLastSibling ();

			// The coroutine moves the card each frame until the touch ends.
			StartCoroutine(DragHandPoker (go.transform));
		}


		/// <summary>
		/// 扑克拖动以前，重置提示牌状态
		/// 逻辑：如果有个选中的牌，玩家没有掉过组，用户发起拖动，那么应该把组牌前选中的牌划下来，做好拖动时的方向判定
		/// </summary>
		public void _resetHandPokerStateBeforeDrag(GameObject goDragPoker){
			// Any card not in NORMAL state, other than the one being dragged, is snapped back down
			// with no tween.
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				GameObject goPoker = this.m_goPokers [i];

				if (null == goPoker) {
					continue;
				}
				if (goPoker == goDragPoker) {
					continue;
				}
				PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
				if (null == comp) {
					continue;
				}
				if (comp.m_curType == CardType.NORMAL) {
					continue;
				}

				UpPoker (goPoker, false);
			}
		}


		/// <summary>
		/// 设置手牌的位置，每次拖拽动作前，需要先把牌的索引找出来
		/// </summary>
		private void _setCurHandPokerIndex() {
			// Rebuilds the object → index map from the current list order. Null entries are
			// skipped, but they still take up an index.
			dicCurHandPokerIndex.Clear ();
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				var m_goPoker = this.m_goPokers [i];
				if (null == m_goPoker) {
					continue;
				}
				dicCurHandPokerIndex.Add (m_goPoker, i);
			}
		}

		/// <summary>
		/// With 13 cards the layouts are 13 and 12. With 14 they are 14 and 13. Other counts keep
		/// whatever was chosen before.
		/// </summary>
		private void _setCurHandPokerPos() {
			//存储拖拽牌弹出去之后的手牌位置信息
			if (m_goPokers.Count == 13){
				//如果是13张手牌，那么需要存12张牌的信息
				m_curPokerPosAfterDragOutOfHandPoker = m_arrTwelveHandPokerPos;
				m_curPokerPos = m_arrThirteenHandPokerPos;
			}else if (m_goPokers.Count == 14){
				//如果是14张，那么需要存13张牌的信息
				m_curPokerPosAfterDragOutOfHandPoker = m_arrThirteenHandPokerPos;
				m_curPokerPos = m_arrFourteenHandPokerPos;
			}else {

			}
		}


		/// <summary>
		/// 拖动扑克中......
		/// </summary>
		public IEnumerator DragHandPoker (Transform tfDragPoker) {
			
			// The card's screen depth is kept, so converting touch points back to world space
			// keeps it in the same plane.
			Vector3 ScreenSpace = Camera.main.WorldToScreenPoint (tfDragPoker.position);
			// Lifts the card 10 world units above the finger so it stays visible.
			Vector3 offset = new Vector3 (0, 10, 0);

			Vector3 oldPosition = Vector3.zero;
			// Runs while the first touch is held or moving. It stops when the touch ends or the
			// card is gone, or when a tween starts.
			while (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Moved) {

				if (null == tfDragPoker || isPlayPokerAni) {
					break;
				}
				Vector3 curTouchPos = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, ScreenSpace.z);

				Vector3 curPos = Camera.main.ScreenToWorldPoint (curTouchPos) + offset;

				tfDragPoker.position = curPos;

				_moveHandPoker (tfDragPoker);

				yield return Yielders.EndOfFrame;
			}

		}

		/// <summary>
		/// 在拖动中对手牌的运动进行调整
		/// 1.牌0 -- 牌7 过程中 上弹，显示牌组提示？
		/// 2.牌0 -- 牌8 过程中 向牌库中弹出
		/// 3.牌0 -- 牌8 过程中 向上弹出
		/// </summary>
		private void _moveHandPoker(Transform tfDragPoker) {

			// A local lastDragIndex holds the dragged card's index from before this frame's move.
			// It is copied into the field further down.
			int lastDragIndex = 0;
			Vector3 handPokerTfMax = Vector3.zero;
			Vector3 poolNumTfMin = Vector3.zero;
			Vector3 handPostPokerTfMax = Vector3.zero;
			// Only the y of tfPlayers[0] decides the drag. A card at or below it reorders within
			// the hand, and a card above it is treated as lifted out.
			if (tfPlayers != null && tfPlayers.Length == 5) {
				if (null != tfPlayers [0]) {
					handPokerTfMax = tfPlayers [0].position;
				}

				if (null != tfPlayers [1]) {
					poolNumTfMin = tfPlayers [1].position;
				}

				if (null != tfPlayers [4]) {
					handPostPokerTfMax = tfPlayers [4].position;
				}
			}

			float time = 0.2f;
			// Read from the snapshot before any reordering in this frame.
			dicCurHandPokerIndex.TryGetValue(tfDragPoker.gameObject, out lastDragIndex);

			// The tip the card belonged to before moving. DynamicUpdatePokerGroupTips uses it to
			// tell leaving a group from joining one.
			Transform tfCurGroupTipBeforeChange = this.GetCurPokerGroupModelTip (lastDragIndex);

			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject poker = m_goPokers [i];
				if (null == poker) {
					TFDebugLog.Error ("HandPokerView:_moveHandPoker,poker is null");
					return;
				}

				if (poker == tfDragPoker) {
					continue;
				}

				int curIndex = 0;
				dicCurHandPokerIndex.TryGetValue (poker, out curIndex);

				// The dragged card has crossed another card. Either it is now right of a card with
				// a higher index, or left of one with a lower index.
				if (tfDragPoker.transform.position.x > poker.transform.position.x && lastDragIndex < curIndex
					|| tfDragPoker.transform.position.x < poker.transform.position.x && lastDragIndex > curIndex
				) {

					//非常严格的修正条件是大于底牌区域高度的牌才能触发该效果
					//把拖动牌往前提，底池提示
					//这个时候还不能把底牌改掉，需要等到松手时才能改变
					if (tfDragPoker.position.y <= handPokerTfMax.y) {

						//把拖动牌往前提

						CardType cType = this._getPokerCurType (tfDragPoker.gameObject);
						// The pool light message is sent only on the transition into DRAG, so it
						// is not repeated every frame.
						if (m_postPokerState == CurPostPokerState.MYSELF && cType != CardType.DRAG) {
							bool lighta = false;
							bool lightb = false;

							m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP, new object[] { lighta, lightb });
						}

						_setPokerCurType (tfDragPoker.gameObject , CardType.DRAG);

						// The dragged card takes the crossed card's index. For example, moving
						// from 2 to 5 shifts the cards at 3 to 5 down to 2 to 4.
						m_goPokers.Remove (tfDragPoker.gameObject);
						m_goPokers.Insert (curIndex, tfDragPoker.gameObject);

						// 这边是保护代码，当牌区的位置少于牌数,
						// 如果是整局牌发巨变，可能涉及这种临界点的情况，比如开启新的一局，突然发现相交的索引不匹配，
						// 这个时候牌库的数量不对，索引就出错，导致无法赋值（正确的做法是，这边应该直接返回return 重发拿新的牌组）
						if (this.goDealPositon.Count < this.m_goPokers.Count) {
							TFDebugLog.Error ("HandCardView:_moveHandPoker,goDealPositon count is smaller m_goPokers");
							break;
						}


						// The other cards are reparented to the slots for their new indices and
						// tweened 0.2 s into the full-hand layout.
						for (int j = 0; j < m_goPokers.Count; j++) {
							GameObject go = m_goPokers [j];
							if (null == go || go == tfDragPoker.gameObject) {
								continue;
							}

							go.transform.SetParent (goDealPositon [j].transform);
							go.transform.DOMove (m_curPokerPos[j], time);
						}


						// The snapshot is refreshed so the next crossed card is compared against
						// the new order.
						_setCurHandPokerIndex ();

						continue;
					}

				}
				 
				// Lifting the card above the hand area puts it at the end of the list, and the
				// remaining cards close the gap.
				if (tfDragPoker.position.y > handPokerTfMax.y) {					

					CardType cType = this._getPokerCurType (tfDragPoker.gameObject);
					// Pool light (true, false) is sent only when the card first becomes
					// DRAG_OUTOF_HANDPOKER.
					if (m_postPokerState == CurPostPokerState.MYSELF && cType != CardType.DRAG_OUTOF_HANDPOKER) {
						bool lighta = true;
						bool lightb = false;

						m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_SHOW_POKER_POOL_LIGHT_TIP, new object[] { lighta, lightb });
					}
					_setPokerCurType (tfDragPoker.gameObject, CardType.DRAG_OUTOF_HANDPOKER);


					// Remove followed by insert at Count appends the card, so it takes the last
					// index.
					m_goPokers.Remove (tfDragPoker.gameObject);

					m_goPokers.Insert (m_goPokers.Count, tfDragPoker.gameObject);

					// The remaining cards tween to the one-fewer layout.
					for (int j = 0; j < m_goPokers.Count; j++) {
						GameObject go = m_goPokers [j];
						if (null == go || go == tfDragPoker.gameObject) {
							continue;
						}
						go.transform.SetParent (goDealPositon [j].transform);
						go.transform.DOMove (m_curPokerPosAfterDragOutOfHandPoker[j], time);
					}

					continue;
				}
			}

			PokerScripts dragCardComp = tfDragPoker.GetComponent<PokerScripts> ();
			if (null == dragCardComp) {
				return;
			}

			// The card's final type for this frame sets how many cards tips are sized for.
			m_bottomNumType = dragCardComp.m_curType;

			// For example, 14 cards with the dragged card lifted out gives 13.
			int bottomPokerCount = this._getBottomCount();

			//每次拖动时，都应该根据当前移动手牌的索引，找到自己该属于哪个组合提示，如果属于的组合和以前的组合不一样，就要做切换转变

			this.lastDragIndex = lastDragIndex;

			//对于提示组
			DynamicUpdatePokerGroupTips (tfDragPoker, this.m_bottomNumType, tfCurGroupTipBeforeChange, bottomPokerCount, time, lastDragIndex);

			// After a lift-out, the snapshot is refreshed so the card's end index is used next
			// frame.
			if (dragCardComp.m_curType == CardType.DRAG_OUTOF_HANDPOKER) {
				_setCurHandPokerIndex ();
			}
		}


		private int _getBottomCount() {
			// The hand size used to size tips, leaving out the lifted card when m_bottomNumType is
			// DRAG_OUTOF_HANDPOKER.
			return (m_bottomNumType == CardType.DRAG_OUTOF_HANDPOKER) ? m_goPokers.Count - 1 : m_goPokers.Count;
		}


		private bool _bIndexInPokerGroupTip(int index, KeyValuePair<int, int> pair) {
			// Inclusive range test. For example, index 6 is in (3,4) and index 7 is not.
			if (index >= pair.Key && index <= pair.Key + pair.Value - 1) {
				return true;
			}
			return false;
		}


		private bool _bTwoIndexOutOfGroupTip(int lastDragIndex, int curDragIndex, KeyValuePair<int, int> pair) {
			// True when a move from the first index to the second jumps over the whole range. For
			// example, 1 → 8 over (3,4) is true, and 1 → 6 is false.
			if (lastDragIndex < pair.Key && curDragIndex > pair.Key + pair.Value - 1) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 条件一：
		/// 当移动某扑克时，不应该影响到其他已经吃到的扑克，如果是底牌拖动正常区间的牌进来，导致吃到的部分牌位置发生变化则会出问题
		/// </summary>
		public void DynamicUpdatePokerGroupTips(Transform tfCurPoker, CardType cardType, Transform tfCurGroupTipBeforeChange, int totalBottomCount, float moveTime, int lastDragIndex = 14) {
			// Shifts, grows or shrinks tip ranges after one card moved from lastDragIndex to its
			// current index, then resizes and repositions every tip. Tips left with no cards are
			// removed. It does nothing if the card has no entry in the snapshot.
			int curDragIndex = 0;
			if (this.dicCurHandPokerIndex.TryGetValue (tfCurPoker.gameObject, out curDragIndex)) {
				//需要删除或者新生成
				//要判断属于哪个组，事实上该扑克属性  curIndex在该区间的才需要处理

				var curGroupTip = this.GetCurPokerGroupModelTip (curDragIndex);


				KeyValuePair<int, int> curGroupInfo;

				// DRAG means the card is still within the hand row. The four branches below depend
				// on whether it was in a group before moving and whether it is in one now.
				if (cardType == CardType.DRAG) {

					//没有悬离区存在时候，进行拖动
					if (null == tfCurGroupTipBeforeChange) {

						//拖动牌没有匹配上对应的牌组
						if (null == curGroupTip) {

							//遍历所有可遍历区域的组合提示，更改的它的左侧区间 现存条件：1.与这张牌的区域不重叠
							var keys = new List<GameObject> (this.m_arrHandPokerGroupTip);

							// The card was in no group and is still in none. Tips it jumped over
							// shift one place against the move. The loop stops at the first tip
							// that was not jumped.
							for (int i = 0; i < keys.Count; i++) {
								var key = keys [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									//看组合区间是否跨过他
									if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragIndex, curGroupInfo)) {
										// For example, moving 1 → 8 over (3,4) gives (2,4),
										// because the cards at 2 to 8 each moved down one.
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
									} else if (_bTwoIndexOutOfGroupTip(curDragIndex, lastDragIndex, curGroupInfo)) {
										// Moving left over a group shifts it one place right.
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value);
									} else {
										//如果发生了跨过的情况，那么组合一定是发生了右偏移，否则就是发生了左偏移
										//如果不发生跨过的情况，直接退出循环
										break;
									}

									// The shifted range is written back into the tip dictionary.
									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
								}
							}
						} else {
							//拖动牌匹配上了对应的牌组，那么可以遍历所有组合，如果组合区间和相关性符合条件才做处理
							var keys = new List<GameObject> (this.m_arrHandPokerGroupTip);

							// The card has moved into a group. Groups it jumped shift, and the
							// group it landed in grows by one.
							for (int i = 0; i < keys.Count; i++) {
								var key = keys [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {


									// Moving right into a group: start −1, count +1. For example,
									// 1 → 5 into (3,4) gives (2,5), covering 2 to 6.
									if (lastDragIndex < curDragIndex) {
										if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragIndex, curGroupInfo)) {
											//如果发生移动时，这个组没有起任何作用，那么就按照不是当前组的方式去修改组合区间
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
										} else if (_bIndexInPokerGroupTip(curDragIndex, curGroupInfo)) {
											//如果发生了拖动，但是并没有坐标跨越该组合怎么办,1.它既不在当前组（只重置提示区间，无需把它的bool值设置为true[代码省略中])
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value+1);
										}
									} else if (lastDragIndex > curDragIndex) {
										// Moving left into a group keeps the start and adds one
										// card.
										if (_bTwoIndexOutOfGroupTip(curDragIndex, lastDragIndex, curGroupInfo)) {
											//如果发生移动时，这个组没有起任何作用，那么就按照不是当前组的方式去修改组合区间
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value);
										} else if (_bIndexInPokerGroupTip(curDragIndex, curGroupInfo)) {
											//如果发生了拖动，但是并没有坐标跨越该组合怎么办,1.它既不在当前组（只重置提示区间，无需把它的bool值设置为true[代码省略中])
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value+1);
										}
									}

									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
								}
							}
						}
					} else {

						//拖动锚点比较前后大或者小的情况不一定和移动到右边或者左边一样，比如区间右边界上，向右移动，右边牌悬空，挤压当前区间 x 1 (2) 1 1 1 1 区间为（1，1），当前索引为 2 右移一位变为x x 1 1 1 1 1 区间为 1 1 1-------
						//--------遍历该数组，把当前的区间索引指向新的区间
						//为啥之前面提示合乎逻辑，而这边区间提示不合乎逻辑，原因在于滑动方向，比如
						//区间端点(x,y),相比较莫一个区间的端点（x1，y1）,如果两个区间相交，如果x1 < x,那么一定向做产生了悬空现象，否则向right移动产生了悬空现象

						if (null == curGroupTip) {

							//遍历所有可遍历区域的组合提示，更改的它的左侧区间 现存条件：1.与这张牌的区域不重叠
							var keys1 = new List<GameObject> (this.m_arrHandPokerGroupTip);

							// The card left a group and now belongs to none. The group it left
							// loses one card, and jumped groups shift.
							for (int i = 0; i < keys1.Count; i++) {
								var key = keys1 [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									// Moving right out of a group keeps its start and drops one
									// card from the count.
									if (lastDragIndex < curDragIndex) {
										if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragIndex, curGroupInfo)) {
											//如果发生了跨过的情况，那么组合一定是发生了右偏移，否则就是发生了左偏移
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
										} else if (_bIndexInPokerGroupTip(lastDragIndex, curGroupInfo)) {
											//如果发生了拖动，但是并没有坐标跨越该组合怎么办,1.它既不在当前组（只重置提示区间，无需把它的bool值设置为true[代码省略中])
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value-1);
										}

									} else if (lastDragIndex > curDragIndex) {
										// Moving left out of a group advances the start by one and
										// drops one card.
										if (_bTwoIndexOutOfGroupTip(curDragIndex, lastDragIndex, curGroupInfo)) {
											//如果发生了跨过的情况，那么组合一定是发生了右偏移，否则就是发生了左偏移
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value);
										} else if (_bIndexInPokerGroupTip(lastDragIndex, curGroupInfo)) {
											//如果发生了拖动，但是并没有坐标跨越该组合怎么办,1.它既不在当前组（只重置提示区间，无需把它的bool值设置为true[代码省略中])
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value-1);
										}
									}

									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);

								}
							}
						} else {
							//都不为空才处理
							var keys1 = new List<GameObject> (this.m_arrHandPokerGroupTip);

							//判断最基本的条件，组合方向问题和牌组多少和区间半径相关性的判定 牌组提示点和牌组当前滑动牌的相关性要做处理

							//需要处理四中类型
							//牌组提示左强交，牌组提示右强交，牌组提示无左右强交

							for (int i = 0; i < keys1.Count; i++) {
								// The card was in a group and is in one now. A move inside the
								// same group changes nothing. Leaving a group shrinks it, and
								// entering one grows it.
								var key = keys1 [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									// Moving right: jumped groups shift left, the group left
									// behind loses one card, and the group entered gains one card
									// with its start moved back.
									if (lastDragIndex < curDragIndex) {
										//如果是滑动前索引小牌在区间的左侧
										if (_bTwoIndexOutOfGroupTip(lastDragIndex, curDragIndex, curGroupInfo)) {
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
										} else {
											//滑动前后索引都在区间内，无须做任何处理，也不是跨域
											if (_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && _bIndexInPokerGroupTip (curDragIndex, curGroupInfo)) {
												continue;

											//滑动前索引在每个区间内，滑动后索引在区间外，导致左缩
											} else if (_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && !_bIndexInPokerGroupTip (curDragIndex, curGroupInfo)) {
												//滑动的牌离开该区间，缩短区间
												curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value - 1);

											//滑动前的索引不在每个区间中，滑动后索引在区间外，导致右拓
											} else if (!_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && _bIndexInPokerGroupTip (curDragIndex, curGroupInfo)){
												curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value + 1);
											}
										}
									} else if (lastDragIndex > curDragIndex) {
										// Moving left mirrors this. The group left behind moves
										// its start forward, and the group entered grows on the
										// right.
										if (_bTwoIndexOutOfGroupTip(curDragIndex, lastDragIndex, curGroupInfo)) {
											//如果发生了跨过的情况，那么组合一定是发生了右偏移，否则就是发生了左偏移
											curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value);
										} else {
											//滑动前后索引都在区间内，无须做任何处理，也不是跨域
											if (_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && _bIndexInPokerGroupTip (curDragIndex, curGroupInfo)) {
												continue;

											//滑动前索引在每个区间内，滑动后索引在区间外，导致左缩
											} else if (_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && !_bIndexInPokerGroupTip (curDragIndex, curGroupInfo)) {
												//滑动的牌离开该区间，缩短区间
												curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value-1);

											//滑动前的索引不在每个区间中，滑动后索引在区间外，导致右拓
											} else if (!_bIndexInPokerGroupTip (lastDragIndex, curGroupInfo) && _bIndexInPokerGroupTip (curDragIndex, curGroupInfo)){
												curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value + 1);
											}
										}
									}


									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
								}
							}
						}
 					}
				} else if (cardType == CardType.DRAG_OUTOF_HANDPOKER) {
					//拖动区间的部分

					if (null == tfCurGroupTipBeforeChange) {
						// Lifted out of no group: every group that starts after the card's index
						// shifts left by one to close the gap. Groups before it are untouched.
						if (null == curGroupTip) {
							//遍历所有可遍历区域的组合提示，更改的它的左侧区间 现存条件：1.与这张牌的区域不重叠
							var keys1 = new List<GameObject> (this.m_arrHandPokerGroupTip);

							for (int i = 0; i < keys1.Count; i++) {
								var key = keys1 [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									// For example, a card lifted from index 2 moves group (5,3) to
									// (4,3).
									if (curDragIndex < curGroupInfo.Key) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key - 1, curGroupInfo.Value);
										this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
									} else {
										//如果直接是悬空在右侧，那么就不做处理
										continue;
									}
								}

							}
						} else {
							//遍历所有可遍历区域的组合提示，更改的它的左侧区间 现存条件：1.与这张牌的区域不重叠
							var keys1 = new List<GameObject> (this.m_arrHandPokerGroupTip);

							// Lifted card counted in a group: that group gains one card, and later
							// groups shift right by one.
							for (int i = 0; i < keys1.Count; i++) {
								var key = keys1 [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									// A group containing the index gains one card. Groups starting
									// after it shift right, and earlier groups are skipped.
									if (_bIndexInPokerGroupTip(curDragIndex, curGroupInfo)) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value+1);
									} else if (curDragIndex < curGroupInfo.Key && curDragIndex >= 0) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key+1, curGroupInfo.Value);

									} else {
										continue;
									}
									
									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);

								}

							}
						}


					} else {
						// Lifted out of a group with nothing at its new index: the group it came
						// from loses one card, and every tip listed after it shifts left by one.
						if (null == curGroupTip) {
							//更新之前含有的区间 curGroupTip为null,无脑的把tfCurGroupTipBeforeChange的索引乘1
							//如果发生了左偏移，影响的也是右区间
							//如果发生了右偏移，影响到的是左区间
							//总之这句话的意思是悬空区，没有对象，称为null，所以他没有区间
							if (dicGroupModelTipsInfo.TryGetValue (tfCurGroupTipBeforeChange, out curGroupInfo)) {
								curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value-1);
								this.UpdateOneGroupModelTip (tfCurGroupTipBeforeChange, curGroupInfo);
							}

							int curTipIndex = -1;

							// Tips are listed left to right, as UpdateGroupModelTips created them.
							// Everything after the matching tip lies to the right of the lifted
							// card.
							for (int i = 0; i < this.m_arrHandPokerGroupTip.Count; i++) {
								var key = this.m_arrHandPokerGroupTip [i];

								// The matching tip is found by object name.
								if (tfCurGroupTipBeforeChange.name.Equals (key.name)) {
									curTipIndex = i;
								} else {
									if (curTipIndex < 0) {
										continue;
									}

									if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
										this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
									}
								}
							}
						} else {
							//都不为空才需要更新

							//遍历所有可遍历区域的组合提示，更改的它的左侧区间 现存条件：1.与这张牌的区域不重叠
							var keys1 = new List<GameObject> (this.m_arrHandPokerGroupTip);

							//两种情况
							//从当前组合区间跳出去了，那么应该左偏移
							//本来是区间外就的，而且一直都只有这张牌属于在区间外的情况，然后继续往左边推进，所以需要重置区间位置；
							for (int i = 0; i < keys1.Count; i++) {
								// Lifted card in a group both before and now: the group holding
								// the index loses one card, and groups starting after it shift
								// left by one.
								var key = keys1 [i];
								
								if (this.dicGroupModelTipsInfo.TryGetValue (key.transform, out curGroupInfo)) {
									if (_bIndexInPokerGroupTip(curDragIndex, curGroupInfo)) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key, curGroupInfo.Value-1);
									} else if (curDragIndex < curGroupInfo.Key && curDragIndex >= 0) {
										curGroupInfo = new KeyValuePair<int, int> (curGroupInfo.Key-1, curGroupInfo.Value);
									} else {
										continue;
									}

									this.UpdateOneGroupModelTip (key.transform, curGroupInfo);
								}

							}
						}

					}
				}

				// Spacing for the bottom count. Below, this spacing is passed as the interval and
				// the card width is passed separately.
				Vector3 interval = this._getPokerInterval(totalBottomCount);
				float pokerWidth = interval.x;

				// Tips left with no cards are collected first and destroyed after the loop,
				// because ClearOneGroupTip removes them from the list being walked.
				List <GameObject> removePokerTipCache = new List<GameObject> ();


				for (int i = 0; i < m_arrHandPokerGroupTip.Count; i++) {
					GameObject curPokerTip = m_arrHandPokerGroupTip [i];
					// A range with count 0 means the tip no longer covers any card.
					if (dicGroupModelTipsInfo.TryGetValue (curPokerTip.transform, out curGroupInfo)) {

						//如果是底牌区变化特别大，比如最左侧那个人牌变动时，之间的牌全部悬空，那么可以清理掉该组合，这一点很重要
						//反向思考，你当前报了一张牌不在组合区，那么这张牌必须处于某个组合区，要么是它的下一张牌，要么是当前牌，要么是上一张牌
						//如果没有，那么这张牌是悬空牌，你无法确认悬空牌的数量，只有这样才能保证样式不会抖动
						if (curGroupInfo.Value == 0) {

							//先找到当前组合的index，以方便
							removePokerTipCache.Add (curPokerTip);
						} else {
							HandPokerGroupTip comp = curPokerTip.GetComponent<HandPokerGroupTip> ();

							if (null == comp) {
								continue;
							}

							GameObject m_spFace = comp.GetDetailObj ();


							PokerScripts cardComp = tfCurPoker.GetComponent<PokerScripts> ();
							if (null == cardComp) {
								return;
							}

							//禁止发生这样的事情，就是当拖动牌发生转化的时候，如果拖动牌处于当前组合的前后两个端点时，那么在悬空状态，转化为前状态会发生问题
							//由于滑动牌接下来会自动排序，造成悬空牌对应的组合对象发生变化
							bool bStartIndexIsEqualLastIndex = (curGroupInfo.Key == lastDragIndex) && (curGroupInfo.Key != 0) && (cardComp.m_curType != CardType.NORMAL);

							// The left-border form applies when the tip starts where the dragged
							// card was, not at 0, while that card is still away from NORMAL. The
							// right-border form applies when the tip ends at the last card, or
							// ends at the dragged card's old index during an in-hand drag.
							bool bEndIndexIsEqualLastIndex = (curGroupInfo.Key + curGroupInfo.Value == totalBottomCount) ||
								(curGroupInfo.Key + curGroupInfo.Value == lastDragIndex && (cardType == CardType.DRAG) && (cardComp.m_curType != CardType.NORMAL));

							if (v2PokerSizeDelta.x == 0) {
								v2PokerSizeDelta = tfCurPoker.GetComponent<RectTransform> ().sizeDelta;
							}
							float curPokerWidth = v2PokerSizeDelta.x;



							//从左侧挪开了，但是需要右侧的端点先定位，然后再计算出移动后的起点
							//移动之前的位置

							Vector3 startOldIndexPos = _getGroupTipTargetPos (curGroupInfo.Key, totalBottomCount);

							// The end position is computed but only the start position anchors the
							// tip.
							Vector3 endOldIndexPos = _getGroupTipTargetPos(curGroupInfo.Key + curGroupInfo.Value - 1, totalBottomCount);


							// The resize and the move share moveTime, so the tip frame's size and
							// position change together.
							Vector2 v2Size = ResizeGroupTipDetails (curPokerTip, m_spFace, curGroupInfo.Value, 
								pokerWidth,
								curPokerWidth,
								bStartIndexIsEqualLastIndex,
								bEndIndexIsEqualLastIndex,
								moveTime
							);

							SetGroupTipPosition (curPokerTip, v2Size, startOldIndexPos, curPokerWidth, pokerWidth, bStartIndexIsEqualLastIndex, bEndIndexIsEqualLastIndex, moveTime);
						}
					}
				}

				// 不延时 
				for (int i = 0; i < removePokerTipCache.Count; i++) {
					// Empty tips are destroyed immediately, with no delay.
					ClearOneGroupTip (removePokerTipCache [i]);
				}
			}

		}

		public void OnEndDragPokerEvent(GameObject goEndDragPoker) {

			// Handles the release of a dragged card. It puts the card back into the hand, or on
			// the local player's turn above the hand, posts it.
			PokerScripts curEndPokerComp = goEndDragPoker.GetComponent<PokerScripts> ();

			if (null == curEndPokerComp) {
				return;
			}

			//必须是判断悬空态或者某state为green才行
			if (curEndPokerComp.m_curType != CardType.DRAG && curEndPokerComp.m_curType != CardType.DRAG_OUTOF_HANDPOKER) {
				return;
			}

			// Input stays blocked until the settle tween or the post animation completes.
			_changePostAniPlayState (true);

			//播动画时间
			float time = 0.3f;

			//处理数据的索引发生改变时的情况
			int targetIndex = 0;

			// Returned to the hand: on another player's turn, or on this player's turn if the card
			// is still within the hand row.
			if (m_postPokerState == CurPostPokerState.OTHER || ((m_postPokerState == CurPostPokerState.MYSELF) && curEndPokerComp.m_curType == CardType.DRAG)) {
				//把牌推回去
				
				//找到手牌上一个的索引，然后响应table/Rummy/WaitChooseState final
				//遍历dicCurHandPokerIndex，SimpleHandcardCtrl响应用：client hand poker's index --> min ... --> max
				if (curEndPokerComp.m_curType == CardType.DRAG) {
					// An in-hand drag keeps the index the card reached. If the snapshot lacks it,
					// the index is worked out from x positions.
					bool bCurFindIndex = dicCurHandPokerIndex.TryGetValue (goEndDragPoker.gameObject, out targetIndex);
					if (!bCurFindIndex) {
						//兼容模式，如果发现悬空区的的当前索引无法找到，那么就动态计算索引
						targetIndex = _getCurPokerIndex(goEndDragPoker);
					}
				}else if (curEndPokerComp.m_curType == CardType.DRAG_OUTOF_HANDPOKER){
					//这种情况是悬空的牌跑到了牌区部分，导致牌区数据发生异常
					targetIndex = _getCurPokerIndex(goEndDragPoker);
				}else {
					
				}

				//这个时候index生成完毕，并改变和牌区数值相关的操作
				//先将手牌列表中的值置换一下，myself_wait_choose_state中这边需要根据这个列表来寻找对应的值；
				m_goPokers.Remove (goEndDragPoker.gameObject);
				// A card lifted out sat at the end of the list, so its drop index is worked out
				// from x position instead.
				m_goPokers.Insert (targetIndex, goEndDragPoker.gameObject);

				// The snapshot is rebuilt after reinsertion so later index lookups match the list.
				_setCurHandPokerIndex ();

				//排序坐标数据，排序手牌
				if (goDealPositon.Count >= m_goPokers.Count && m_curPokerPos.Count >= m_goPokers.Count) {
					// Tweens run only when there are enough slots and layout positions for every
					// card.
					for (int i = 0; i < m_goPokers.Count; i++) {
						GameObject goPoker = m_goPokers [i];
						if (null == goPoker) {
							continue;
						}
						goPoker.transform.SetParent (goDealPositon [i].transform);
						goPoker.transform.DOMove (m_curPokerPos [i], time);

						_despawnHandPokerLight ();
					}
				}

				//设置状态，如果还原，则允许监听4个事件，如果拖动确认，则不允许监听任何事件
				curEndPokerComp.m_curType = CardType.NORMAL;

				//根据搜索到的上一个悬挂的index重新为下一个index的牌调节组合
				var curGroupTip = this.GetCurPokerGroupModelTip (lastDragIndex);
				// The final tip update uses the field lastDragIndex from the last drag frame as
				// the card's previous index.
				DynamicUpdatePokerGroupTips (goEndDragPoker.transform, CardType.DRAG, curGroupTip, this.m_goPokers.Count, time, lastDragIndex);

				//这边把索引区域置换一下
				lastDragIndex = -1;

				Sequence sequence = DOTween.Sequence ();
				// Once the 0.3 s settle finishes, buttons and the area tip return, the controller
				// is told about the move if the index changed, and input unblocks.
				sequence.AppendInterval (time).AppendCallback (() => {
					ShowHandPokerAreaLightTip ( m_postPokerState == CurPostPokerState.MYSELF );
					EnableCollatBtnClickEvent (true);

					_refreshPokerGroupInfo (goEndDragPoker, targetIndex);

					_changePostAniPlayState(false);
				});
			} else if (m_postPokerState == CurPostPokerState.MYSELF && curEndPokerComp.m_curType == CardType.DRAG_OUTOF_HANDPOKER) {

				// Kept as the card to post, and posted with the drag clip.
				tfRemainPostPoker = goEndDragPoker.transform;
				m_postPokerType = MySelfPostPokerType.Drag;

				// The local dispatcher gets the card value, and the global one gets the index the
				// card had when the drag began.
				dispatcher.Dispatch (POST_DRAG_CARD, curEndPokerComp.m_poker);

				if (curStartDraglastIndex < 0) {
					TFDebugLog.Error ("HandCardView:OnEndDragPokerEvent,curStartDraglastIndex is invalid");
					return;
				}

				// If the start index is negative, this message and the type reset are skipped
				// after the error log.
				m_globalDispatcher.Dispatch("Send_My_Post_Message_Event", curStartDraglastIndex );

				curEndPokerComp.m_curType = CardType.NORMAL;
			}


		}

		private void _refreshPokerGroupInfo(GameObject go, int curEndDragIndex){
			// Drop indices outside the hand are ignored.
			if (null == go || curEndDragIndex >= m_goPokers.Count) {
				return;
			}

			//不等的情况下才需要拿到新的组合
			if (curStartDraglastIndex != curEndDragIndex) {
				// Tells the controller to move the card from its start index to its drop index,
				// then asks it for a fresh model combination. Nothing is sent when the card ends
				// where it started.
				object curIndexObjs = new object[] {curStartDraglastIndex, curEndDragIndex};
				m_globalDispatcher.Dispatch (HandCardCtrlEvent.CMD_MOVE_HAND_CARDS, curIndexObjs);
				m_globalDispatcher.Dispatch (HandCardCtrlEvent.CMD_REQUEST_UPDATE_HANDCARD_MODEL_COMB);
			}
		}

		private int _getCurPokerIndex(GameObject goCurPoker){
			// Returns the last index whose card's x is at or left of the given card's x, stopping
			// at the first card to its right. For example, x=350 with cards at 0,100,200,300,400
			// gives 3, and a card left of every card gives 0.
			int res = 0;
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				var goPoker = this.m_goPokers [i];
				if (null == goPoker) {
					continue;
				}

				float posX = goPoker.transform.position.x;

				if (goCurPoker.transform.position.x >= posX) {
					res = i;
				} else {
					break;
				}

			}
			return  res;
		}

		/// <summary>
		/// 牌的单击事件
		/// </summary>
		public void SingleClickEvent(GameObject go) {
			// Toggles a card between raised and lowered, then updates selection, buttons and
			// highlights from every raised card.
			if (isPlayPokerAni) {
				return;
			}
			PokerScripts comp = go.GetComponent<PokerScripts> ();
			if (null == comp) {
				return;
			}

			if (comp.m_listenState == CardListenState.DISABLE_LISTEN_EVENT || comp.m_curType == CardType.DRAG || comp.m_curType == CardType.DRAG_OUTOF_HANDPOKER) {
				return;
			}

			//动画时间
			float time = 0.1f;

			PokerScripts dragCardComp = go.GetComponent<PokerScripts> ();
			// A NORMAL card is raised, and any other card is lowered.
			bool isTraget = dragCardComp.m_curType == CardType.NORMAL;

			UpPoker (dragCardComp.gameObject, isTraget, time);

			//检测手牌上浮个数，收集用户至少两个扑克牌在上浮状态的情况，如果有这个数量的大于2并且都是手动属性的，那么都组合；
			//如果没有就显示请选择牌

			//一次获得所有上升的扑克
			var lsit = new List<PokerScripts> ();

			// After the toggle, all SINGLECLICK cards form the selection, in hand order.
			for (int i = 0; i < m_goPokers.Count; i++) {
				GameObject m_goPoker = this.m_goPokers [i];
				PokerScripts pokerComp = m_goPoker.GetComponent<PokerScripts> (); 

				if (null == pokerComp){
					continue;
				}

				if (pokerComp.m_curType == CardType.SINGLECLICK) {
					lsit.Add (pokerComp);
				}
			}

			//动作结束时触发
			//1.行为属性的改变 
			//2.批量属性在单个牌被点击的时候触发
			m_SelectCards = lsit;

			//显示组牌按钮判断
			bool showGroupBtnSW = lsit.Count > 1;

			// The group button needs two or more selected cards.
			_showGroupBtn (showGroupBtnSW);

			// The discard button needs exactly one selected card and the local player's turn.
			bool isShowDiscardBtn = ((lsit.Count == 1) && (m_postPokerState == CurPostPokerState.MYSELF));

			_showDiscardBtn (isShowDiscardBtn);


			// On the local player's turn the area tip shows for at most one selected card. With
			// none, the card light is removed. With one, the light moves to that card and the
			// frame is narrowed on the side away from it. With more, the light is removed.
			if (m_postPokerState == CurPostPokerState.MYSELF) {
				//根据上浮的扑克个数显示提示
				for (int i = 0; i < m_goPokers.Count; i++) {
					GameObject m_goPoker = this.m_goPokers [i];

					if (null == m_goPokers) {
						continue;
					}

					//根据获取到的个数来判断显示某个特效或不显示
					ShowHandPokerAreaLightTip (lsit.Count <= 1);

					//这边案头问题主要有两个
					//1.第一次玩时，肯定还没开始拖动协程取消点击特效，当startDrag
					//2。有牌被摆出去了，比如切换牌还没开始拖动协程取消点击特效，当startDrag
					//3.过河拆桥掉牌时，扣牌无明显光效，需要开始拖动协程取消点击特效牌，当startDrag
					//所以在这边vs拖动协程只能保留一个
					if (lsit.Count == 0) {
						_despawnHandPokerLight ();

						//还需要把光效区域重置为左对齐
						ResetHandPokerAreaLightWidth(true, false);
					} else if (lsit.Count == 1) {
						//由于用户选中牌也加光效，这边特将逻辑区分开

						PokerScripts poker = lsit [0];
						if (null == poker) {
							continue;
						}
						_spawnHandPokerLight (poker.transform);

						// For the first card the frame right-aligns and narrows, so its left edge
						// pulls in. For the last card it left-aligns and narrows. Any other card
						// gets the full width.
						int index = _getCurPokerIndex (poker.gameObject);

						//如果用户第一张牌被取管了，那么需要注意显示框的位置
						if (index == 0) {
							ResetHandPokerAreaLightWidth (false, true);
						} else if (m_goPokers.Count - 1 == index) {
							ResetHandPokerAreaLightWidth (true, true);
						} else {
							ResetHandPokerAreaLightWidth (true, false);
						}
					} else {
						_despawnHandPokerLight ();
					}
				}
			}
		}

		private void _showDiscardBtn(bool bShow) {
			m_globalDispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, bShow);
		}

		private void _showGroupBtn(bool bShow) {
			m_globalDispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, bShow);
		}

		/// <summary>
		/// 牌动作处理
		/// </summary>
		public void UpPoker(GameObject goPoker, bool bUp, float moveTime = 0) {
			// Raised cards sit at local y 30 and lowered cards at 0. The type changes along with
			// the position so clicks and drags read the new state.
			float tarPosY =  bUp ? 30f : 0;

			CardType type = bUp ? CardType.SINGLECLICK : CardType.NORMAL;

			// Input is blocked only during the tween. The immediate path clears the flag straight
			// away.
			_changePlayPokerAniState (true);

			//行为状态
			_setPokerCurType (goPoker, type);

			if (moveTime == 0) {
				goPoker.transform.localPosition = new Vector3 (goPoker.transform.localPosition.x, tarPosY, goPoker.transform.localPosition.z);
				_changePlayPokerAniState (false);
			} else {
				goPoker.transform.DOLocalMoveY(tarPosY, moveTime).SetEase(Ease.Linear).OnComplete(() => {
					_changePlayPokerAniState (false);
				});
			}
		}
		#endregion

		#region ======================= 双击出牌，图板动画 ======================= 

		/// <summary>
		/// 双击发牌 找到，
		/// 1.目标拖动路径上的牌，每张牌应该去什么地方，那么优先动画方式就设计成从当前位置到目标位置的方式，[目前不优先设计方案]
		/// 2.用父级节点只需要直接回到自己的父级，管理者权限ccase在父级；
		/// 3.管他下降 7 还是 6 ，都没有关系，这里一视同仁；
		/// 4.依序播放 由于handcardctrl meidiator是继承自BOOT的context范围内，所以可以派发广播，由于需要等待其行为结束才触发下一层操作，
		/// ---------------由于这个是可用的，所以默认不做等待时间操作
		/// </summary>
		public void DoubleClickEvent () {

			// Posts the single raised card. It does nothing on another player's turn.
			if (this.m_postPokerState == CurPostPokerState.OTHER) {
				return;
			}

			PokerScripts dragCardComp = null;
			//双击发现目前只能交一张牌
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				// If several cards are raised, the last one in hand order is posted.
				PokerScripts comp = m_goPokers [i].GetComponent<PokerScripts> ();
				if (null == comp) {
					continue;
				}
				if (comp.m_curType == CardType.SINGLECLICK) {
					dragCardComp = comp;
				}
			}

			//如果找不到出牌，返回
			if (null == dragCardComp) {
				// When no card is raised, a short tip asks the player to choose a card first.
				TipsHelper.Instance.ShowTips (Language.Instance.getStringWithKey("TableTips.WaitChooseCard"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);

				return;
			}

			//行为属性
			_setPokerCurType (dragCardComp.gameObject, CardType.NORMAL);

			// Running tweens on the card are killed so it posts from where it stands.
			dragCardComp.gameObject.transform.DOKill (false);

			tfRemainPostPoker = dragCardComp.transform;

			// The index comes from x position, so it matches the card's place in the hand.
			int curPostPokerIndex = _getCurPokerIndex (tfRemainPostPoker.gameObject);
			if (curPostPokerIndex < 0) {
				TFDebugLog.Error ("HandCardView:DoubleClickEvent,curPostPokerIndex is invalid");
				return;
			}



			// m_postPokerType is left as it is, so the post uses the double-click clip unless
			// another type was set.
			dispatcher.Dispatch (POST_DRAG_CARD, dragCardComp.m_poker);

			m_globalDispatcher.Dispatch("Send_My_Post_Message_Event",curPostPokerIndex);
		}


		/// <summary>
		/// 活动状态切换
		/// </summary>
		private void _changePostAniPlayState(bool isPlayPokerAni) {
			// Sets the animation flag and shows or hides the hand mask, so input and visuals block
			// together.
			_changePlayPokerAniState (isPlayPokerAni);
			ShowHandPokerMask (isPlayPokerAni);
		}

		/// <summary>
		/// 改变扑克是否处于播放状态
		/// </summary>
		private void _changePlayPokerAniState(bool isPlayPokerAni) {
			this.isPlayPokerAni = isPlayPokerAni;
		}

		#region ======= 属性获取封装 ======= 
		public void _setPokerCurType(GameObject goPoker, CardType type) {
			PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
			if (null == comp) {
				return ;
			}

			comp.m_curType = type;

		}
		/// <summary>
		/// A card without PokerScripts reads as NORMAL.
		/// </summary>
		public CardType _getPokerCurType(GameObject goPoker) {
			PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
			if (null == comp) {
				return CardType.NORMAL;
			}

			return comp.m_curType;
		}

		#endregion
		#endregion

		#region ======================= 自己掉庄动画 ======================= 
		public float PlaySelfDropAni() {
			// Plays the drop clip after taking all input away. Buttons are disabled, card
			// listeners removed and group lights released first.
			if (null == aniDeal) {
				TFDebugLog.Error ("HandCardView:PlaySelfDropAni,aniDeal is null");
				return 0;
			}

			EnableCollatBtnClickEvent (false);

			_disableHandPokerListenEvent ();

			DespawnHandCardGroupLight();

			// Toggling the object plus Stop restarts the clip from its first frame.
			aniDeal.gameObject.SetActive (false);
			aniDeal.gameObject.SetActive (true);
			AnimationClip ac = aniDeal.GetClip ("Drop");
			if (null != ac) {
				aniDeal.Stop();
				aniDeal.Play(ac.name);

				return ac.length;
			}

			return 0;
		}

		private void _disableHandPokerListenEvent() {
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				RemoveListener (m_goPokers [i]);
			}
		}

		public float PlayMyDropThrowPoker(Poker_Card.Rummy.Poker m_poker, Transform tfPoolPoint) {

			// Searches from the right, so with duplicate cards the rightmost equal one is thrown.
			for (int i = this.m_goPokers.Count - 1; i >= 0; i--) {
				GameObject j = m_goPokers [i];
				if (null == j) {
					continue;
				}

				PokerScripts comp = j.GetComponent<PokerScripts> ();

				if (comp.m_poker.isEqual (m_poker)) {
					tfRemainPostPoker = j.transform;
					break;
				}
			}

			if (null == tfRemainPostPoker) {
				TFDebugLog.Error ("HandCardView:PlayMyDropThrowPoker,tfRemainPostPoker is null");
				return 0;
			}

			// The thrown card uses the drag post clip.
			m_postPokerType = MySelfPostPokerType.Drag;
			float time = PlayMySelfPostPokerAni (m_poker, tfPoolPoint);
			return time;
		}


		public Transform GetPokerByIndex(int index) {
			// Indices at or past the hand size return null.
			if (index >= this.m_goPokers.Count) {
				return null;
			}

			return m_goPokers [index].transform;
		}
		#endregion

		#region ======================= 胜负方摆牌 ======================= 
		public float MyselfWinnerPostDeclarePoker(int declareIndex, Transform tfParent) {
			// The winner's declared card is chosen by index and posted with the drag clip and the
			// declare flourish.
			tfRemainPostPoker = GetPokerByIndex (declareIndex);
			if (null == this.tfRemainPostPoker) {
				TFDebugLog.Error ("HandCardView:MyselfWinnerDeclare() poker is not found");
				return 0;
			}

			m_postPokerType = MySelfPostPokerType.Drag;

			PokerScripts comp = this.tfRemainPostPoker.GetComponent<PokerScripts> ();
			if (null == comp) {
				return 0;
			}

			Poker_Card.Rummy.Poker m_poker = comp.m_poker;
			float time = PlayMySelfPostPokerAni (m_poker, tfParent, true);
			return time;
		}

		public void _showDeclarePokerEffect(Transform tfCard) {
			// Only one declare effect exists at a time. It needs a child named "Image_PokerFace"
			// to attach to, and despawns itself after 1.5 s.
			if (null != tfEfDeclarePoker) {
				_despawnDeclarePokerEffect ();
			}

			if (null == tfCard) {
				return;
			}

			var tfPokerFace = tfCard.transform.Find ("Image_PokerFace");
			if (null == tfPokerFace) {
				return ;
			}

			this.tfEfDeclarePoker = ObjectPoolHelper.Instance.SpawnPrefab (
				ObjectPoolHelper.ParticlePoolName, 
				PrefabName.EF_DeclarePoker_Name,
				tfPokerFace
			);

			if (null == tfEfDeclarePoker) {
				return;
			}

			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval (1.5f).AppendCallback(_despawnDeclarePokerEffect);
		}

		private void _despawnDeclarePokerEffect(){
			ObjectPoolHelper.Instance.DespawnPrefab (ref tfEfDeclarePoker, ObjectPoolHelper.ParticlePoolName);
		}
		#endregion

		#region ======================= 摆牌相关 ======================= 
		/// <summary>
		/// 播放摆牌动作
		/// </summary>
		public float PlayMySelfTrusteePostPokerAni(Poker_Card.Rummy.Poker m_poker, Transform tfPoolPoint) {

			// A post made on the player's behalf uses the single-click clip.
			m_postPokerType = MySelfPostPokerType.SingleClick;

			float time = PlayMySelfPostPokerAni(m_poker, tfPoolPoint);

			return time;
		}

		/// <summary>
		///  胜者亮牌时
		/// </summary>
		public float PlayMySelfPostPokerAni(Poker_Card.Rummy.Poker m_poker, Transform tfPoolPoint, bool isDeclare = false) {

			// Animates the chosen card into the pool, updates tips as if the card had been lifted
			// out, then removes it from the hand. It returns the declare clip length plus the post
			// time.
			EnableCollatBtnClickEvent (false);
			//当播放摆牌动画的时候，隐藏组合按钮，无法打冲脚，取消扣牌标志位
			_showGroupBtn (false);
			_showDiscardBtn (false);

			// With no card chosen yet, the first card equal to m_poker is used. A chosen card must
			// equal m_poker, or the post is refused with 0.
			if (null == tfRemainPostPoker) {

				for (int i = 0; i < this.m_goPokers.Count; i++) {
					GameObject goPoker = m_goPokers [i];
					if (null == goPoker) {
						continue;
					}
					PokerScripts comp = goPoker.GetComponent<PokerScripts> ();
					if (null == comp) {
						continue;
					}
					if (comp.m_poker.isEqual (m_poker)) {
						tfRemainPostPoker = goPoker.transform;
						break;
					}
				}

			} else {
				//如果是执行双击出牌，可能会走该条件，手牌并不会重置，也就是说lastCard还是上一次的牌集合
				PokerScripts comp = tfRemainPostPoker.GetComponent<PokerScripts> ();
				if (null == comp) {
					return 0;
				}

				if (!comp.m_poker.isEqual (m_poker)) {				
					TFDebugLog.Error ("HandCardView:PlayMySelfPostPokerAni,tfRemainPostPoker is not equal m_poker");
					return 0;
				}
			}
			//会走上面，然后又会进来
			if (null == tfRemainPostPoker) {
				return 0;
			}

			float declareFallPokerClipLength = 0;

			// The declare clip length is added to the returned time. The clip plays later, after
			// the card lands in the pool.
			if (isDeclare) {
				var clipName = "Declare_PostPoker";
				Animation ani = tfRemainPostPoker.GetComponent<Animation> ();

				if (null != ani) {
					declareFallPokerClipLength = ani [clipName].clip.length;
				}
			}

			ShowHandPokerAreaLightTip (false);
			_despawnHandPokerLight ();

			//表现部分 
			float postPokerTime = _playPostPokerAni (tfRemainPostPoker, tfPoolPoint, isDeclare);

			//动态获取到索引，动态生成相关牌组合包括动画，这种情况下如果手牌数据比较完整，只会找到最后一张牌做move动画，
			//并且增加组提示动画；
			//如果不完整，会导致其他手牌也做位置修正
			int index = _getIndexByObj (tfRemainPostPoker.gameObject);
			// Tips are updated against a fixed 13-card bottom. lastDragIndex 14 is past every
			// index there, so no tip takes the left-border form.
			if (index >= 0) {

				//对等刷新，否则会导致currenthandpoker无法持久性修改，在后续的修改中会发生错乱
				_setCurHandPokerIndex ();

					
				int targetIndex = -1;
				// If the card has no snapshot entry, the index stays -1 and no group tip is found
				// for it.
				dicCurHandPokerIndex.TryGetValue (tfRemainPostPoker.gameObject, out targetIndex);

				var curGroupTip = this.GetCurPokerGroupModelTip (targetIndex);
				DynamicUpdatePokerGroupTips (tfRemainPostPoker.transform, CardType.DRAG_OUTOF_HANDPOKER, curGroupTip, 13, postPokerTime, 14);
			}


			//置空以后可能会对上述约定条件过滤掉，临界点失效，导致无法获取指定对应关系数据动作
			m_goPokers.Remove (tfRemainPostPoker.gameObject);

			//这边因为还没有播放相关性的动画，所以需要在这边先忽略掉，也无法做逻辑推导，当动作播放完毕，可以根据具体的逻辑将tipPostion还原掉；
			//可以逻辑推导，因为阈值会在前面产生
			//[这边要做逻辑推导，因为手牌删除的时机比较特殊，导致索引无法走] fix on 2017-06-07
			_resetHandPokerPos(0.5f, 13);

			// The card has left m_goPokers by this point, and the others are tweening into slots
			// for a 13-card hand.
			return declareFallPokerClipLength + postPokerTime;
		}

		private int _getIndexByObj(GameObject goPoker) {
			// Looks the card up by reference, giving -1 when absent.
			for (int i = 0; i < this.m_goPokers.Count; i++) {
				if (this.m_goPokers [i] == goPoker) {
					return i;
				}
			}
			return (-1);
		}



		/// <summary>
		/// 停止摆牌动画
		/// </summary>
		public void StopPostPokerAni () {
			// Cancels a post midway. The card's tweens and clip are stopped and its UI destroyed,
			// and input is restored.
			if (null == tfRemainPostPoker) {
				return;
			}

			//另外还要注意另外一个问题，当执行摆牌的动作时，如果报牌动作刚好是这个扑克，导致扑克的坐标不在原先的状态，
			//就会发生错乱，这时候需要先强行停止动画，再回到原来的位置，把问题规避掉
			//当界面发生转换时 CompleteKill
			tfRemainPostPoker.DOKill (false);

			// A card without an Animation returns here and is not destroyed.
			Animation ani = tfRemainPostPoker.GetComponent<Animation> ();
			if (null == ani) {
				return ;
			}

			ani.Stop ();

			PokerFactory.Instance.DestroyCardUI (tfRemainPostPoker.gameObject);

			_changePostAniPlayState (false);

			ShowHandPokerAreaLightTip (m_postPokerState == CurPostPokerState.MYSELF);

			tfRemainPostPoker = null;
		}

		/// <summary>
		/// 播放摆牌动画
		/// </summary>
		private float _playPostPokerAni(Transform tfRemainPostPoker, Transform tfPoolPoint, bool isDeclare) {

			//表现部分 
			string clipName = string.Empty;
			float clipLength = 0;


			// The clip comes from m_postPokerType. If the name or clip is missing, it returns 0
			// and starts nothing.
			if (!dicMyselfPokerPokerAniName.TryGetValue (m_postPokerType, out clipName)) {
				return 0;
			}

			Animation ani = tfRemainPostPoker.GetComponent<Animation> ();
			if (null == ani) {
				return 0;
			}

			AnimationClip targetClip = ani.GetClip (clipName);
			if (null == targetClip) {
				return 0;
			}

			// The card stops responding to input as soon as its post begins.
			RemoveListener (tfRemainPostPoker.gameObject);

			_changePostAniPlayState (true);

			ani.Play (clipName);
			clipLength = targetClip.length;

			// Declare adds 0.167 s and slides the face and panel up inside the card. Other posts
			// play the post sound.
			if (isDeclare) {
				//表现问题
				//加动画使得摆牌接口与移动动画一起播放
				clipLength += 0.167f;

				PokerScripts comp = tfRemainPostPoker.GetComponent<PokerScripts> ();
				if (null == comp) {
					return 0;
				}

				if (null == comp.goPokerFace || null == comp.goPanel) {
					return 0;
				}

				//添加动画使得牌面从遮盖牌中弹出
				comp.goPokerFace.transform.DOLocalMove (new Vector3 (5,22.3f,0), clipLength);
				comp.goPanel.transform.DOLocalMove (new Vector3(5.8f,21.7f,0), clipLength);
			} else {
				//必败方丢牌
				AudioManager.Instance.SoundPlay(AudioType.Table_PostPoker);
			}

			// The move to the pool lasts as long as the clip. The post type returns to DoubleClick
			// right after this move starts.
			tfRemainPostPoker.DOMove (tfPoolPoint.position, clipLength).OnComplete (() => {
				_onCompletePostPokerAni (tfPoolPoint, isDeclare);
			});

			//生成动画完成的话，恢复默认双击出牌
			m_postPokerType = MySelfPostPokerType.DoubleClick;

			return clipLength;
		}

		private void _onCompletePostPokerAni(Transform tfPoolPoint, bool isDeclare = false){
			// Runs when the posted card reaches the pool. Only tfRemainPostPoker is handled, so a
			// post that was stopped does nothing here.
			if (null == tfRemainPostPoker) {
				return;
			}

			Animation ani = tfRemainPostPoker.GetComponent<Animation> ();
			if (null == ani) {
				return;
			}

			if (ani.isPlaying) {
				ani.Stop ();
			}

			// The controller updates the pool's count layer before the card is reparented into it.
			m_globalDispatcher.Dispatch (HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER, tfPoolPoint);

			// The card becomes a child of the pool point with its transform reset, so it sits
			// exactly on it.
			tfRemainPostPoker.SetParent (tfPoolPoint);
			tfRemainPostPoker.localPosition = Vector3.zero;
			tfRemainPostPoker.localEulerAngles = Vector3.zero;
			tfRemainPostPoker.localScale = Vector3.one;

			float time = 0;
			// For a declare, cleanup waits for the fall clip. Otherwise it runs on the next tween
			// update.
			if (isDeclare) {
				time = _playDeclareFallPokerAni (tfRemainPostPoker);
			}

			Sequence sequence = DOTween.Sequence ();

			// Every other card under the pool point is destroyed, leaving the posted card as the
			// only one shown there.
			sequence.AppendInterval (time).AppendCallback(()=>{
				PokerScripts[] scripts = tfPoolPoint.GetComponentsInChildren<PokerScripts>(true);
				for (int i = 0; i < scripts.Length; i++) {
					if (scripts[i].gameObject == tfRemainPostPoker.gameObject) {
						continue;
					}

					PokerFactory.Instance.DestroyCardUI(scripts[i].gameObject);
				}

				tfRemainPostPoker = null;
				EnableCollatBtnClickEvent (true);

				_changePostAniPlayState(false);
				// Clears the posted card, unblocks input and tells the guidance mask that the post
				// step is done.
				m_globalDispatcher.Dispatch(GuidanceMaskMediator.EventType.Group);
			});


		}

		public float _playDeclareFallPokerAni(Transform tfCard) {
			// Plays the declare fall clip and returns its length. The sound and effect are timed
			// from this length.
			Animation ani = tfCard.GetComponent<Animation> ();
			if (null == ani) {
				return 0;
			}
			var clipName = "Declare_PostPoker";
			AnimationClip clip = ani.GetClip (clipName);

			if (null == clip) {
				return 0;
			}

			ani.Play (clipName);

			// The coroutine plays the sound 0.1 s before the clip ends, and the effect when the
			// clip ends.
			StartCoroutine (waitPlayDeclarePostPokerFinish(clip.length - 0.1f, tfCard));


			return clip.length;
		}

		private IEnumerator waitPlayDeclarePostPokerFinish(float waitTime, Transform tfCard) {
			yield return Yielders.GetWaitForSeconds (waitTime);

			AudioManager.Instance.SoundPlay(AudioType.Table_DeclarePokerPoker);

			yield return Yielders.GetWaitForSeconds (0.1f);
			_showDeclarePokerEffect (tfCard);
		}

		#endregion

		#region ======================= 手牌活动区光效 ======================= 

		/// <summary>
		/// 这个是给指引提供的，如果不是指引中，可以不设置tfparent为null
		/// </summary>
		/// <param name="tfParent">Tf parent.</param>
		private void _spawnHandPokerLight(Transform tfParent) {
			// Only on the local player's turn. The old light is despawned first, so at most one
			// exists.
			if (null == tfParent || m_postPokerState != CurPostPokerState.MYSELF) {
				return;
			}

			_despawnHandPokerLight ();

			this.tfPokerLight = ObjectPoolHelper.Instance.SpawnPrefab (
				ObjectPoolHelper.ParticlePoolName, 
				PrefabName.EF_PokerTipOperated_Name,
				tfParent
			);
		}

		public void _despawnHandPokerLight() {
			// Passing the field by reference lets the pool helper clear it after despawning.
			if (null == this.tfPokerLight) {
				return;
			}

			ObjectPoolHelper.Instance.DespawnPrefab (ref this.tfPokerLight, ObjectPoolHelper.ParticlePoolName);
		}


		#endregion 
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

	}
}
