using ObdaVel.Main;
using ObdaVel.Public;

using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.dispatcher.api;
using System;


namespace ObdaVel.Table
{
    public class TableControlHelper
    {
        /// <summary>
        /// Returns false and does nothing unless the current scene is the table. Otherwise it asks
        /// the main context to load the lobby additively and unload the Rummy scene once loaded.
        /// </summary>
        public static bool TableSceneGotoLobbyScene(IDispatcher dispatcher, ISceneStatus sceneState)
        {
            if (sceneState.CurrentScene != SceneType.SCENE_TABLE)
            {
                return false;
            }
            LoadSceneParam _param = new LoadSceneParam();
            _param.strName = "Lobby";
            _param.strReplace = "Rummy";
            _param.loadMode = LoadSceneMode.Additive;
            dispatcher.Dispatch(MainEvent.LOAD_SCENE, _param);
            return true;
        }
    }
}
