/*
 * Creates the scene's audio manager object from a prefab once all asset bundles are loaded. Init
 * either loads it at once or waits for the bundle-complete event. The loader then replaces any
 * earlier object and passes the new one to the game scene through the global dispatcher.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;

namespace ObdaVel.Audio
{
    public class AudioHelper : IAudioHelper
    {

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        private static readonly AudioHelper _Instance = new AudioHelper();
        
        public static AudioHelper Instance {
            get {
                return _Instance;
            }
        }
        
        //声音控制的GameObject.
        public GameObject m_audio;


        public void Init()
        {
            if(mainModel.completeLoadAllBundle == false)
            {
                m_globalDispatcher.AddListener(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _loadAudioPanel);
            }
            else
            {
                _loadAudioPanel();
            }
        }

        private void _loadAudioPanel()
        {
            // The listener is removed first, so the load runs once per Init even if the event is
            // dispatched again.
            m_globalDispatcher.RemoveListener(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _loadAudioPanel);

            if (mainModel.completeLoadAllBundle == false)
                return;

            if (null !=  Instance.m_audio && Instance!=null)
            {
                // The object is kept on the static Instance, so the earlier one is destroyed
                // before a new one is loaded.
                UnityEngine.Object.Destroy(Instance.m_audio);
            }

            if (null != LoadResourcePrefabHelper.Instance())
            {
                GameObject objLoadPrefab = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.AudioManagerName, PrefabName.AudioManagerPath, ResourceType.NotSure);
                objLoadPrefab.transform.SetAsFirstSibling();
                if (null != objLoadPrefab)
                {
                    Instance.m_audio = objLoadPrefab;
                    m_globalDispatcher.Dispatch(MainEvent.CMD_ADD_TO_GAMESCENE, objLoadPrefab);
                }
            }
        }

    }
}
