/*
 * Switches the player between the lobby, guidance and table scenes without loading anything
 * directly: every step is a dispatched event. The four static methods share one order: check the
 * origin scene, ask listeners to save timers, disable input, then dispatch LOAD_SCENE with the
 * target scene and the scene it replaces. A false return means the current scene was not the
 * expected origin and nothing was dispatched. A true return only means the load was requested, not
 * that it finished. LobbyGotoTable is the only instance method; it reaches the table path
 * indirectly through CMD_LOBBY_GOTO_TABLE after a short delay.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.OnlineState;
using Gaple;
using ObdaVel.DCenter;

using DG.Tweening;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Scene-switch helpers; each checks the current scene, saves timers, disables input and loads
    /// additively.
    /// </summary>
    public class LobbyControlHelper
    {
        /// <summary>
        /// Created eagerly in the static initializer, so Instance never returns null and needs no
        /// lock.
        /// </summary>
        private static readonly LobbyControlHelper _instance = new LobbyControlHelper();

        public static LobbyControlHelper Instance 
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 进入桌
        /// </summary>
        /// <param name="dispatcher"></param>        
        public void LobbyGotoTable(IDispatcher dispatcher,int roomId,String host)
        {
            // The 0.1 s delay lets the current frame finish before the table command fires.
            DG.Tweening.Sequence tweenSeq = DOTween.Sequence();
            // roomId and host are captured by the closure, so the dispatch carries the values
            // passed at call time even though it fires later.
            tweenSeq.AppendInterval(0.1f).AppendCallback(
                () =>
                {
                    //处理跳转
                    object[] enterRoomData = new object[] { roomId, host };
                    dispatcher.Dispatch(LobbyEvent.CMD_LOBBY_GOTO_TABLE, enterRoomData);
                }
            );
        }

        /// <summary>
        /// The guard reads CurrentScene, so whatever updates the scene status decides when a second
        /// call is refused.
        /// </summary>
        public static bool LobbySceneGotoTableScene(IDispatcher dispatcher, ISceneStatus sceneState)
        {
            // Guards against double entry while the table is already loaded or loading.
            if (sceneState.CurrentScene != SceneType.SCENE_LOBBY)
            {
                TFDebugLog.Error("LobbySceneGotoTableScene Failed: already in Table or loading to Table. ");
                return false;
            }

            // Timers are saved before the scene swap so countdowns survive the change.
            dispatcher.Dispatch(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            dispatcher.Dispatch(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);
            // Input is disabled during the load to block further clicks.
            dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, false);

            LoadSceneParam loadSceneParam = new LoadSceneParam();
            // Scene names are plain strings repeated in all four methods, so renaming a scene
            // means editing every matching literal.
            loadSceneParam.strName = "Rummy";
            // strReplace names the scene to unload once the additive load is done.
            loadSceneParam.strReplace = "Lobby";
            loadSceneParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;

            // LOAD_SCENE goes last so that saving and input blocking are requested before any load
            // begins.
            dispatcher.Dispatch(MainEvent.LOAD_SCENE, loadSceneParam);
            return true;
        }

        /// <summary>
        /// The reverse of LobbyGotoRummyGuidanceScene: the lobby is loaded and the guidance scene
        /// is named for unloading.
        /// </summary>
        public static bool RummyGuidanceSceneGotoLobbyScene(IDispatcher dispatcher, ISceneStatus sceneState)
        {
            // Returns false without logging, unlike the lobby-to-table path.
            if (sceneState.CurrentScene != ObdaVel.Public.SceneType.SCENE_RUMMY_GUIDANCE)
            {
                return false;
            }
            dispatcher.Dispatch(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            dispatcher.Dispatch(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);
            dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, false);

            LoadSceneParam loadSceneParam = new LoadSceneParam();
            loadSceneParam.strName = "Lobby";
            loadSceneParam.strReplace = "RummyGuidance";
            loadSceneParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;

            dispatcher.Dispatch(MainEvent.LOAD_SCENE, loadSceneParam);
            return true;
        }


        /// <summary>
        /// Goes from the guidance scene straight to the table, skipping the lobby, with the same
        /// save and input steps.
        /// </summary>
        public static bool RummyGuidanceSceneGotoTableScene(IDispatcher dispatcher, ISceneStatus sceneState)
        {
            if (sceneState.CurrentScene != ObdaVel.Public.SceneType.SCENE_RUMMY_GUIDANCE)
            {
                return false;
            }

            dispatcher.Dispatch(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            dispatcher.Dispatch(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);
            dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, false);

            LoadSceneParam loadSceneParam = new LoadSceneParam();
            loadSceneParam.strName = "Rummy";
            loadSceneParam.strReplace = "RummyGuidance";
            loadSceneParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;

            dispatcher.Dispatch(MainEvent.LOAD_SCENE, loadSceneParam);
            return true;
        }

        /// <summary>
        /// Quick play calls this for tutorial players and ignores the result, so a call outside the
        /// lobby silently does nothing.
        /// </summary>
        public static bool LobbyGotoRummyGuidanceScene(IDispatcher dispatcher, ISceneStatus sceneState)
        {
            if (sceneState.CurrentScene != ObdaVel.Public.SceneType.SCENE_LOBBY)
            {
                return false;
            }

            dispatcher.Dispatch(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            dispatcher.Dispatch(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);
            dispatcher.Dispatch(MainEvent.DISENABLE_INPUT_STATE, false);

            LoadSceneParam loadSceneParam = new LoadSceneParam();
            loadSceneParam.strName = "RummyGuidance";
            loadSceneParam.strReplace = "Lobby";
            loadSceneParam.loadMode = UnityEngine.SceneManagement.LoadSceneMode.Additive;

            dispatcher.Dispatch(MainEvent.LOAD_SCENE, loadSceneParam);

            return true;
        }
    }
}
