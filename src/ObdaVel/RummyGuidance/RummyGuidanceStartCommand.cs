/*
 * Starts the rummy guidance scene and drives its scripted opening. Execute shows a loading
 * overlay, stores the player's user info in the guidance model and requests the post-guidance
 * reward. It then waits for EVENT_FINISH_GET_AWARD, and only after that is the guidance panel
 * loaded. When the panel prefab arrives, audio starts, object pools are prepared and the time
 * config is overridden. A DOTween sequence then initializes table state, seats the player and a
 * robot and updates room info, and later deals cards and activates a player.
 */
using UnityEngine;

using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using DG.Tweening;

using ObdaVel.UI;
using ObdaVel.LoadRes;
using ObdaVel.Lobby;

using ObdaVel.Personal;
using ObdaVel.Public;
using ObdaVel.Main;

using Gaple;
using Gaple.Table;

using ObdaVel.Table.Rummy;
namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceStartCommand : EventCommand
	{
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IRummyGuidanceServiceMsgHandler m_msgHandle { get; set; }

        [Inject]
        public ITableModel m_model { get; set; }
        //桌子状态
        [Inject]
        public ITableState tableState
        {
            get;
            set;
        }

        [Inject]
        public IRummyGuidanceModel m_guidanceModel { get; set; }

        public override void Execute()
        {
            LoadResourcePrefabHelper.Instance().SetContextView(contextView);
            // The overlay stays up until _InitPanelSuccessed receives a panel or
            // RummyGuidanceMsgProxy falls back to the lobby.
            LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true, null, null, 15f);
            UserBaseInfo selfinfo = ObdaVel.Public.GlobalUserBaseInfo.GetInstance().GetUserInfo();
            m_guidanceModel.SetGuidanceSelfUserInfo(selfinfo.CloneInfo());

            //请求模拟教程结束后的奖励
            Pattern.Singleton<RummyGuidanceHttpService>.Instance.RequestAwardAfterRummyGuidance();
           
            // The listener is added after the request has started; init runs on the first
            // EVENT_FINISH_GET_AWARD seen on this command's dispatcher.
            dispatcher.AddListener(RummyGuidanceEvent.EVENT_FINISH_GET_AWARD, init);
        }
        private void init()
        {
            // Removing the listener first keeps a repeated EVENT_FINISH_GET_AWARD from loading the
            // panel again.
            dispatcher.RemoveListener(RummyGuidanceEvent.EVENT_FINISH_GET_AWARD, init);
            _initPanel();
        }
        private void _initPanel()
        {
            // The panel is parented under the context view's Layer_Root/Rummy_Layer_Root and
            // reported back through _InitPanelSuccessed.
            Transform go_root = contextView.transform.Find("Layer_Root/Rummy_Layer_Root");
            LoadResourcePrefabHelper.Instance().LoadScencePanelPrefab(PrefabName.RummyGuidancePanelName, PrefabName.RummyGuidancePanelPath, _InitPanelSuccessed, ResourceType.Root, true, go_root, false); 
        }

        private void _InitPanelSuccessed(GameObject go)
        {
            // A null object means the panel did not load. The error is logged and the method
            // returns before hiding the loading overlay or starting the table.
            if (null == go)
            {
                TFDebugLog.Error("_InitPanelSuccessed : Creat Rummy_Guidance_Layer_Root Prefab failed!");
                return;
            }
            LoadingHelper.Instance.HideLoading(true);

            go.name = "Rummy_Guidance_Panel";
  
            // Audio and pools are prepared before _enterRummyGuidance schedules seating and
            // dealing.
            _initAudio();
            _LoadObjPool();
            //桌子状态初始化
            _enterRummyGuidance();
            
        }

        private void _initAudio()
        {
            AudioManager.Instance.PlayBgMusic(false);
            AudioManager.Instance.SoundPlay(AudioType.Table_EnterRoom, 1);
        }

        /// <summary>
        /// Prefers a cached pool prefab and instantiates it under Layer_Root. If the cache has
        /// none, the prefab is requested through the loader with no callback. _InitRummyPool runs
        /// afterwards on both paths.
        /// </summary>
        private void _LoadObjPool()
        {
            //缓存中找对象池
            GameObject prefab = null;
            string pathString = Utils.StringBuilderHelper.GetPathString(PrefabName.Rummy_Pool_Path, PrefabName.Rummy_Pool_Name);
            bool isFound = LoadResourceMgr.Instance.TryGetPrefabObj(pathString, out prefab);

            //从cache中取PokerPool
            if (isFound && null != prefab)
            {
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                if (null != go)
                {
                       go.transform.SetParent(contextView.transform.Find("Layer_Root"));

                }
            }                
            else
            {
                   //重新加载对象池
                LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Rummy_Pool_Name, PrefabName.Rummy_Pool_Path, ResourceType.Root, true, null, false);
            }

              _InitRummyPool();
        }


        /// <summary>
        /// Initializes the rummy dialogs, then the particle SpawnPool, then the poker SpawnPool.
        /// </summary>
        private void _InitRummyPool()
        { 
             //初始化桌子
            //添加对象池
              m_manager.InitRummy();
              _initParticlePool();
              _initPokerPool();
        }

        /// <summary>
        /// Records 1001 and 100 as the last table id and blind, then rewrites the model's time
        /// config. WaitDrawCardTime and WaitPostCardTime become 10 * 1000 * 1000 = 10,000,000, the
        /// scoring and prepare waits become 10, and the loser-declare wait becomes 15.
        /// </summary>
        private void _enterRummyGuidance()
        {
            GlobalUserBaseInfo.GetInstance().SetLastTableId(1001);
            GlobalUserBaseInfo.GetInstance().SetLastTableBlind(100);

            TimeConfig t_config = m_model.GetTimeConfig();
            t_config.WaitDrawCardTime = 10 * 1000 * 1000;
            t_config.WaitPostCardTime = 10 * 1000 * 1000;
            t_config.WaitScoringTime = 10;
            t_config.WaitLoserDeclareTime = 15f;
            t_config.WaitPrepareTime = 10;
            m_model.SetTimeConfig(t_config);

            // Sequence steps run one after another. The first callback fires after 0.5 s, and the
            // second interval of t_time + 1 = 1.5 s follows it, so dealing starts about 2 s in.
            Sequence sequence = DOTween.Sequence();
            float t_time = 0.5f;
            //第一个时间线得延迟，确保界面完全加载(主机首次创建渲染比较耗时)
            sequence.AppendInterval(t_time).AppendCallback(() =>
            {
                // The message handler and table state are initialized before the views are cleared
                // and the players are seated.
                m_msgHandle.Init();
                tableState.Init();
                //初始化界面，清除之前的痕迹
                _clearAllView();
                _playerSitDown();
                // Room info is fetched, changed to id 1005 and blind 100, and written back before
                // Play_Update_Room_Info is dispatched, here without data.
                RoomInfo roomInfo = m_model.GetRoomInfo();
                roomInfo.Id = 1005;
                roomInfo.Blind = 100;
                m_model.SetRoomInfo(roomInfo);
                dispatcher.Dispatch("Play_Update_Room_Info");
            });
            //发牌时间线
            sequence.AppendInterval(t_time + 1).AppendCallback(() =>
            {
                dispatcher.Dispatch(RummyGuidanceEvent.EVENT_DEAL_CARDS);
                // After dealing, CMD_ACTIVITE_PLAYER goes out with data 0 and is handled by
                // RummyGuidanceApplyActivePlayerCommand.
                dispatcher.Dispatch(RummyGuidanceEvent.CMD_ACTIVITE_PLAYER, 0);
            });

        }


        /// <summary>
        /// Dispatches one clear event per layer: player info, hand cards, poker pool, seats,
        /// buttons and table pop views.
        /// </summary>
        private void _clearAllView()
        {
                  //玩家信息层
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_PLAYERINFO_VIEW);
            //手牌层
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW);
            //牌堆层
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW);
            //座位层
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_SEAT_VIEW);
            //操作按钮区域按钮
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_BUTTON_VIEWS);
            //移除表情牌局
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.EVENT_REMOVE_TABLE_POP_VIEWS);
        }


        /// <summary>
        /// Seats the player first, using the user info stored in Execute. It then seats a robot
        /// built with a fixed id, name, chip count and image index and an empty image URL.
        /// </summary>
        private void _playerSitDown()
        { 
            //玩家坐下   
            UserBaseInfo selfinfo = m_guidanceModel.GetGuidanceSelfUserInfo();
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_SIT_DOWN, selfinfo);
            
            //自动坐下NPC
            UserBaseInfo robotInfo = new UserBaseInfo();
            robotInfo.userID = 10000111;
            robotInfo.userName = "Michael";
            robotInfo.userTotalChips = 16000;
            robotInfo.userImgId = 2;
            robotInfo.userImgUrl = string.Empty;
            dispatcher.Dispatch(RummyGuidanceEvent.EVENT_SIT_DOWN, robotInfo);
        }
        private void _initParticlePool()
        {
            PathologicalGames.SpawnPool t_particlePool = null;
            // If PoolManager has no SpawnPool named ParticlePool, no effect prefabs are added.
            if (PathologicalGames.PoolManager.Pools.TryGetValue("ParticlePool", out t_particlePool))
            {
                //特效
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.Head_Effect_Name, 2, 1);
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_AfterDeclare, 20, 1);
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_Joker, 1, 1);
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_PokerTipOperated_Name, 1, 1);
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_DeclarePoker_Name, 1, 1);
                ///理牌效果
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_HandCardGroupLight_Name, 15, 1);
                _addToPool(t_particlePool, PrefabName.Rummy_Effect_Path, PrefabName.EF_HandCardGroupDark_Name, 15, 1);
            }
        }

        /// <summary>
        /// 初始化牌堆
        /// </summary>
        private void _initPokerPool()
        { 
            //牌堆
             PathologicalGames.SpawnPool t_pokerPool = null;
            // The same rule applies to PokerPool. Each of the two card prefabs is capped at 65
            // instances and the group tip at 10, with one of each preloaded.
            if (PathologicalGames.PoolManager.Pools.TryGetValue("PokerPool", out t_pokerPool))
            {
                //注意修改了牌堆对象池的大小
                _addToPool(t_pokerPool, PrefabName.HandPokerPath, PrefabName.PokerUIName, 65, 1);
                _addToPool(t_pokerPool, PrefabName.HandPokerPath, PrefabName.SmallPokerUIName, 65, 1);
                _addToPool(t_pokerPool, PrefabName.HandPokerPath, PrefabName.HandPokerGroupTipName, 10, 1);
            }
        }

        /// <summary>
        /// Builds one PrefabPool per prefab. It looks the prefab up in LoadResourceMgr's cache,
        /// falls back to loading the asset directly, and skips the entry if neither yields a
        /// prefab. With limitInstances on, limitAmount caps the instance count and preloadAmount
        /// sets how many are created up front; for example, PokerUIName gets 65 and 1.
        /// </summary>
        private void _addToPool(PathologicalGames.SpawnPool pool, string prefabPath, string prefabName, int limitAmount, int preloadAmount)
        {
            string pathString = Utils.StringBuilderHelper.GetPathString(prefabPath, prefabName);
            GameObject prefab = null;
            bool isFound = LoadResourceMgr.Instance.TryGetPrefabObj(pathString, out prefab);

            if (!isFound && null == prefab)
            {
                prefab = ObdaVel.Main.AssetsLodHelper.Instance().LoadAsset<GameObject>(pathString);
            }
            if (prefab != null)
            {
                PathologicalGames.PrefabPool perPrefabPool = new PathologicalGames.PrefabPool(prefab.transform);
                perPrefabPool.limitInstances = true;
                perPrefabPool.limitAmount = limitAmount;
                perPrefabPool.preloadAmount = preloadAmount;
                // The options object is added to _perPrefabPoolOptions before CreatePrefabPool is
                // called with that same object.
                pool._perPrefabPoolOptions.Add(perPrefabPool);
                pool.CreatePrefabPool(perPrefabPool);
            }
        }
    }
}
