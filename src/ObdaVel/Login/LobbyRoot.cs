/*
 * Boots the lobby scene. Awake loads the lobby panel and builds the context in manual-launch mode,
 * Start launches it and announces scene entry, and OnDestroy announces scene exit.
 */
using ObdaVel.Main;
using UnityEngine;

namespace ObdaVel.Login
{
    public class LobbyRoot : strange.extensions.context.impl.ContextView
    {
        private void Awake()
        {
            // The panel is placed under this path, moved to first sibling so later siblings draw
            // over it, and renamed Lobby_Panel.
            Transform layerParent = this.gameObject.transform.Find("Layer_Root/Lobby_Layer_Root");
            GameObject uiPanel = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.LobbyPanelName, PrefabName.LobbyPanelPath, ResourceType.NotSure, true, layerParent);
            uiPanel.transform.SetAsFirstSibling();
            uiPanel.name = "Lobby_Panel";
            //这里改成手动LaunchContext,这样可以最后启动Launch方法,避免多次调用context.inject
            this.context = new LobbyContext(this, strange.extensions.context.api.ContextStartupFlags.MANUAL_LAUNCH);
        }

        private void Start()
        {
            // Launch runs here, after Awake has created the context, and the enter-scene event,
            // carrying this root and its name, follows it.
            this.context.Launch();
            (this.context as strange.extensions.context.impl.MVCSContext).dispatcher.Dispatch(MainEvent.EVENT_ENTER_SCENE_START, new SceneInfo(this, "LobbyRoot"));
        }

        protected override void OnDestroy()
        {
            // The exit event is sent after the base cleanup, with the same scene name used on
            // entry.
            base.OnDestroy();
            (this.context as strange.extensions.context.impl.MVCSContext).dispatcher.Dispatch(MainEvent.EVENT_OUT_SCENE_DESTROY, new SceneInfo(this, "LobbyRoot"));
        }
    }
}
