/*
 * Finishes a table entry attempt. It does its work only while IsEnterTableInitCompleted is false,
 * sets that flag, and ends any match-room retry cycle. It then either builds the table or handles
 * the failure code left by the entry flow. Success loads the Rummy panel, then audio and object
 * pools, and resumes table state. Disconnect and chip failures tear down the session and return to
 * the lobby after a short timer. Timeout, weak-network and invalid-host failures show a dialog
 * whose buttons either leave for the lobby or request the match again and restart entry init.
 */
using UnityEngine;
using ObdaVel.Main;
using ObdaVel.Lobby;
using Gaple.Table;
using Gaple;
using ObdaVel.UI;
using strange.extensions.context.api;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using PathologicalGames;
using ObdaVel.DCenter;
using ObdaVel.Utils;

namespace ObdaVel.Table{
	public class EnterTableInitCompleteCommand : strange.extensions.command.impl.EventCommand
	{
		/// <summary>
		/// Timer key under which the delayed lobby transition is registered with TimerManager.
		/// </summary>
		private string Goto_Lobby_Delay_Timer = "Goto_Lobby_Delay_Timer";

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView{get; set;}

		[Inject]
		public ISceneStatus _gSceneStatus {get;set;}
		[Inject]
		public ITableState tableState{get; set;}
		[Inject]
		public ITableModel m_model{get; set;}
		[Inject]
		public IDialogPoolManager m_manager{get; set;}
		[Inject]
		public IServiceMsgHandler m_servEvtListener {get; set;}
		[Inject]
		public ITableService service {get; set;}
		[Inject(ContextKeys.CONTEXT)]
		public IContext oContext {get;set;}

		[Inject]
		public ObdaVel.Table.Rummy.IPokerPoolModel pokermodel { get; set; }

		public override void Execute () 
		{
			// Any later completion event returns here, so the panel and pools are built at most
			// once while the flag stays set.
			if (_gSceneStatus.IsEnterTableInitCompleted) {
				return;
			}
			_gSceneStatus.IsEnterTableInitCompleted = true;

			// Ends the retry cycle on both success and failure, so the next unfinished request in
			// EnterGameCommand starts a fresh retry budget.
			Gaple.Table.NetworkStateModel.DcMatchRoomCompleted ();
			if (_gSceneStatus.LastEnterRoomFailedCode == EnterTableErrorCode.SUCCESS) {
				_enterTableSucceed ();
			} else {
				_enterTableFailed (_gSceneStatus.LastEnterRoomFailedCode);
			}
		}

		private	void _enterTableSucceed () {
			_initPanel ();
			tableState.Resume ();
			m_model.SetShowSeatHilightTips (true);
			// The top tip appears only when the entry came from LoginGobackLastRoom.
			if (DCenterModel.LastEnterMatchRoomType == EnterRoomType.LoginGobackLastRoom) {
				TipsHelper.Instance.ShowTips (Language.Instance.getStringWithKey("CommonPopView.GobackToLastRoomSuccess"), CommonTips.TipsType.TopTips,CommonTips.AppearType.FadeOutAndIn, 2);
			}
		}

		private void _enterTableFailed(EnterTableErrorCode code) {
			// Codes not listed here fall to default and leave the scene as it is.
			switch (code) {
			case EnterTableErrorCode.FAILED_NETWORK_DISCONNECT:
			case EnterTableErrorCode.FAILED_CHIP_NOT_ENOUGH:
				_startGobackToLobby ();
				break;
			case EnterTableErrorCode.FAILED_TIMEOUT:
			case EnterTableErrorCode.FAILED_WEAK_NETWORK:
			case EnterTableErrorCode.FAILED_INVALID_HOST:
				LoadingHelper.Instance.HideLoading (true);
				_showRetryEnterTableDlg ();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Teardown order: pending message handling is cleared, table state is reset and paused,
		/// and the session is closed. Only then is the lobby switch scheduled for 0.2 seconds
		/// later.
		/// </summary>
		private void _startGobackToLobby(GameObject obj = null) {
			m_servEvtListener.Clear ();
			tableState.Reset ();
			tableState.Pause ();
			service.CloseSession ();
			// HACK: 广播关闭了MainLayerRootObj，所有直接回去大厅逻辑经常会出现找不到component的问题，所以我们延迟0.2s后回去大厅
			TimerManager.Instance.Register (Goto_Lobby_Delay_Timer, 1, 0.2f, null, _goBackToLobby);
		}

		// 这个函数在退出逻辑里执行较长时间没关系，但enter里不可执行此函数
		private void _goBackToLobby() {
			// EVENT_ENTER_LOBBY is dispatched only when the helper reports success; on false,
			// nothing further happens here.
			bool succ = TableControlHelper.TableSceneGotoLobbyScene(dispatcher, _gSceneStatus);
			if (succ) {
				// will goto lobby
				dispatcher.Dispatch (LobbyEvent.EVENT_ENTER_LOBBY);
			}
		}

		/// <summary>
		/// Re-sends the match request only if the earlier one did not finish. It picks blind match
		/// when the last entry type was BlindMatch and auto match for any other type. Entry init
		/// restarts in every case.
		/// </summary>
		private void _retryToEnterTable(GameObject obj = null) {
			// 检查是否有发起匹配房间请求
			var state = _gSceneStatus.GetRequestEnterRoomState ();
			if (state != ObdaVel.Public.EnterTableState.FINISHED) {
				if (DCenter.DCenterModel.LastEnterMatchRoomType == EnterRoomType.BlindMatch) {
					dispatcher.Dispatch(MainEvent.CMD_DC_BLIND_MATCH_ROOM);
				} else {
					dispatcher.Dispatch(MainEvent.CMD_DC_AUTO_MATCH_ROOM);
				}
			}
			dispatcher.Dispatch (TableCtrlEvent.CMD_START_TO_ENTER_TABLE_INIT);
		}

		private void _showRetryEnterTableDlg() {
			ObdaVel.UI.CommonPopUp.PopParam param = new ObdaVel.UI.CommonPopUp.PopParam();
			param.content = Language.Instance.getStringWithKey("CommonPopView.NetworkErrorTips");
			param.leftBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToExit");
			param.rightBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToRetry");;
			// Each button handler first unloads the dialog root, found two parents above the
			// clicked button, and then acts.
			param.leftDelegate = (GameObject go) => {
				GameObject dlgRootGo = go.transform.parent.parent.gameObject;
				LoadResourcePrefabHelper.Instance().UnLoadPrfab(dlgRootGo);
				_startGobackToLobby ();
			};
			param.RightDelegate = (GameObject go) => {
				GameObject dlgRootGo = go.transform.parent.parent.gameObject;
				LoadResourcePrefabHelper.Instance().UnLoadPrfab(dlgRootGo);
				_retryToEnterTable ();
			};
			// With close and Escape both disabled, the player must choose Exit or Retry.
			param.bShowCloseBtn = false;
			param.bEnableCloseUseEscape = false;
			ObdaVel.UI.CommonPopUp.CommonPopHelper.Instance.ShowCommonPopUp (param);
		}

		// MARK: 进入牌桌注入Rummy_Panel.....
		void _initPanel(){
			
			Transform rummyPanelUnderTransform = contextView.transform.Find ("Layer_Root/Rummy_Layer_Root");
			string fulePath = StringBuilderHelper.GetPathString (PrefabName.RummyPanelPath, PrefabName.RummyPanelName);

			GameObject prefab = null;
			// Uses the already loaded prefab when the resource manager has it, instantiating and
			// parenting it synchronously. Otherwise it loads the panel through the helper with
			// _InitPanelSuccessed as the callback.
			bool succBool = LoadRes.LoadResourceMgr.Instance.TryGetPrefabObj (fulePath, out prefab);
			if (succBool && prefab!= null) {
				GameObject go = GameObject.Instantiate (prefab) as GameObject;
				if (go != null) {
					LoadResourcePrefabHelper.Instance()._AddToScene (go,
						ResourceType.NotSure,
						rummyPanelUnderTransform,
						true);
					_InitPanelSuccessed (go);
				}
			} else {
				LoadResourcePrefabHelper.Instance().LoadScencePanelPrefab (
					PrefabName.RummyPanelName,
					PrefabName.RummyPanelPath,
					_InitPanelSuccessed,
					ResourceType.Root, true);
			}
		}

		/// <summary>
		/// Audio and pool setup run only once a non-null panel exists; a null result logs and stops
		/// here.
		/// </summary>
		void _InitPanelSuccessed(GameObject go){
			if (go == null) {
				TFDebugLog.Error (new object[]{"_InitPanelSuccessed : Creat Rummy_Layer_Root Prefab failed!"});
				return;
			}
			go.name = "Rummy_Panel";

			_initAudio();
			_LoadObjPool ();
		}

		void _initAudio()
		{
			AudioManager.Instance.PlayBgMusic(false);
			AudioManager.Instance.SoundPlay (AudioType.Table_EnterRoom);
		}

		// MARK: OBJ POOL
		void _LoadObjPool(){
			GameObject prefab = null;
			string fulePath = StringBuilderHelper.GetPathString (PrefabName.Rummy_Pool_Path, PrefabName.Rummy_Pool_Name);
			// Same cached-or-load pattern as the panel, but the load branch takes no callback;
			// _InitRummyPool and _initChestListData run right after in either branch.
			bool succBool = LoadRes.LoadResourceMgr.Instance.TryGetPrefabObj (fulePath, out prefab);
			if (succBool && prefab!= null) {
				GameObject go = GameObject.Instantiate (prefab) as GameObject;
				if (go != null) {
					go.transform.SetParent (contextView.transform.Find ("Layer_Root"));
				}
			} else {
				LoadResourcePrefabHelper.Instance().LoadPrefab (PrefabName.Rummy_Pool_Name,
					PrefabName.Rummy_Pool_Path,
					ResourceType.Root, true);
			}
			_InitRummyPool ();
			_initChestListData();
		}

		void _initChestListData(){
			// A pool that is not registered yet, or is registered as null, is skipped.
			SpawnPool gLevelPool = null;
			if(!PoolManager.Pools.TryGetValue("RummyPoolManager", out gLevelPool) || gLevelPool == null)
				return;

			// Searches the pool's children for the chest button and enables it; if none is found,
			// nothing changes.
			var chestBtn = gLevelPool.transform.GetComponentInChildren<ChestBtnView>();
			if(chestBtn == null)
				return;

			chestBtn.enabled = true;
		}

		/// <summary>
		/// Order: dialog pools via m_manager.InitRummy, then the particle, prop and poker pools.
		/// Each pool step is skipped if its SpawnPool is not registered.
		/// </summary>
		void _InitRummyPool(){
			m_manager.InitRummy ();
			_initParticlePool ();
			_InitPropPool ();
			_initPokerPool ();
		}

		void _InitPropPool(){
			SpawnPool propPool = null;
			if (PoolManager.Pools.TryGetValue ("PropPool", out propPool)) {
				for (int i = 0; i < PrefabName.Prop_Anim_Array.Length; i++) {
					_addToPool (propPool, PrefabName.Prop_Anim_Path, PrefabName.Prop_Anim_Array [i], 20, 1);
				}
			}
		}

		void _initParticlePool() {
			SpawnPool particlePool = null;
			if (PoolManager.Pools.TryGetValue ("ParticlePool", out particlePool)) {
				// Each cap bounds live instances of that effect, for example 20 after-declare
				// effects and 15 each of the light and dark hand-group effects, with one of each
				// preloaded.
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.Head_Effect_Name, 2, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_AfterDeclare, 20, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_Joker, 1, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_PokerTipOperated_Name, 1, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_DeclarePoker_Name, 1, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_HandCardGroupLight_Name, 15, 1);
				_addToPool (particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_HandCardGroupDark_Name, 15, 1);
			}
		}

		void _initPokerPool(){
			SpawnPool pokerPool = null;
			if (PoolManager.Pools.TryGetValue ("PokerPool", out pokerPool)) {
				// Allows 65 full-size and 65 small card views plus 15 group tips, each preloading
				// one.
				_addToPool (pokerPool, PrefabName.HandPokerPath, PrefabName.PokerUIName, 65, 1);
				_addToPool (pokerPool, PrefabName.HandPokerPath, PrefabName.SmallPokerUIName, 65, 1);
				_addToPool (pokerPool, PrefabName.HandPokerPath, PrefabName.HandPokerGroupTipName, 15, 1);
			}
		}

		// 牌局中仅每个牌局预加载某几个，没必要现在加载出来就占用内存资源
		void _addToPool(SpawnPool pool, string prefabPath, string prefabName, 
			int limitAmount, int preloadAmount) {
			// A prefab the resource manager has not cached is skipped with no log, so that entry
			// gets no pool. Example: PokerUIName with limit 65 and preload 1 creates one instance
			// now, and limitInstances caps the pool at 65.
			string fulePath = StringBuilderHelper.GetPathString (prefabPath, prefabName);
			GameObject prefab = null;
			bool succBool = LoadRes.LoadResourceMgr.Instance.TryGetPrefabObj (fulePath, out prefab);
			if (succBool && prefab != null) {
				PrefabPool prefabOption = new PrefabPool (prefab.transform);
				prefabOption.limitInstances = true;
				prefabOption.limitAmount = limitAmount;
				prefabOption.preloadAmount = preloadAmount;
				// The option is both recorded in the pool's per-prefab list and used to create the
				// prefab pool.
				pool._perPrefabPoolOptions.Add (prefabOption);
				pool.CreatePrefabPool (prefabOption);
			}
		}
	}
}
