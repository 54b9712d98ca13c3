/*
 * Serializes scene switches and performs the asynchronous loads and unloads behind them.
 * LoadSceneSequence is a singleton wired up by Init that listens for LOAD_SCENE. It forwards each
 * LoadSceneParam as CMD_EXECUTE_SWITCH_SCENE at once only when no switch is in progress and
 * nothing is queued; otherwise it queues the param and releases one queued item per
 * EVENT_SWITCH_SCENE_COMPLETE. LoadSceneCommand takes a LoadSceneParam and loads or unloads
 * through SceneManager. While work is pending it clears the load and unload flags in
 * SceneSwitchComplete, and coroutines on the context view set them back. When the switch is
 * complete it dispatches EVENT_SWITCH_SCENE_COMPLETE, which advances the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Gaple;
using strange.extensions.context.api;
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Lobby;

namespace ObdaVel.Main
{
    public class LoadSceneSequence
    {
        /// <summary>
        /// Created eagerly when the class is first used; Init must run before it handles any
        /// events.
        /// </summary>
        private static readonly LoadSceneSequence _instance = new LoadSceneSequence();
        private strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher _dispatcher;
        private ISceneStatus _gSceneStatus = null;
        private Queue<LoadSceneParam> _switchSceneParamQueue = new Queue<LoadSceneParam>();

        public static LoadSceneSequence Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Listeners are registered only when a dispatcher is given. sceneStatus must be non-null
        /// before the handlers run, because both handlers read it directly.
        /// </summary>
        public void Init(strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher, ISceneStatus sceneStatus)
        {
            _dispatcher = dispatcher;
            _gSceneStatus = sceneStatus;
            if (null != _dispatcher)
            {
                _dispatcher.AddListener(MainEvent.LOAD_SCENE, _onTrySwitchScene);
                _dispatcher.AddListener(MainEvent.EVENT_SWITCH_SCENE_COMPLETE, _onSwitchSceneComplete);
            }
        }

        private void _onTrySwitchScene(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            LoadSceneParam sceneParam = evt == null ? null : evt.data as LoadSceneParam;
            if (null == sceneParam)
            {
                TFDebugLog.Error("[onLoadSceneFailed] Invalid param");
                return;
            }

            // Dispatches directly only when idle and the queue is empty, so a new request never
            // overtakes older queued ones. For example, if A is queued and B arrives while idle, B
            // goes behind A.
            if (_gSceneStatus.SceneSwitchComplete.IsSwitchComplete && _switchSceneParamQueue.Count <= 0)
            {
                _dispatcher.Dispatch(MainEvent.CMD_EXECUTE_SWITCH_SCENE, sceneParam);
            }
            else
            {
                _switchSceneParamQueue.Enqueue(sceneParam);
            }
        }

        /// <summary>
        /// Starts at most one queued request per completion event; the next request waits for the
        /// completion event of the switch just started.
        /// </summary>
        private void _onSwitchSceneComplete()
        {
            if (_gSceneStatus.SceneSwitchComplete.IsSwitchComplete && _switchSceneParamQueue.Count > 0)
            {
                LoadSceneParam param = _switchSceneParamQueue.Dequeue();
                if (null != param)
                {
                    _dispatcher.Dispatch(MainEvent.CMD_EXECUTE_SWITCH_SCENE, param);
                }
            }
        }
    }

    /// <summary>
    /// strName is the scene to load, or to unload when bLoad is false; strReplace names a scene to
    /// unload after an additive load.
    /// </summary>
    public class LoadSceneParam
    {
        public string strName = string.Empty;
        public string strReplace = string.Empty;
        public LoadSceneMode loadMode = LoadSceneMode.Additive;
        public bool bLoad = true;
    }

    public class LoadSceneCommand : EventCommand
    {
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IDialogPoolManager m_manage { get; set; }

        /// <summary>
        /// Reports completion only when IsSwitchComplete says both sides are done; otherwise a
        /// later coroutine will call this again.
        /// </summary>
        private void checkSceneSwitchComplete()
        {
            if (_gSceneStatus.SceneSwitchComplete.IsSwitchComplete)
            {
                dispatcher.Dispatch(MainEvent.EVENT_SWITCH_SCENE_COMPLETE);
            }
        }

        private void loadSceneComplete()
        {
            dispatcher.Dispatch(MainEvent.EVENT_LOAD_SCENE_COMPLETE);
        }

        /// <summary>
        /// Waits for the load, marks it done, and starts unloading the replaced scene if there is
        /// one, all before checking completion. EVENT_LOAD_SCENE_COMPLETE is sent on every finished
        /// load, even while that unload is still running.
        /// </summary>
        IEnumerator _onLoadSceneProgress(AsyncOperation _op, ISceneStatus status, string unloadName)
        {
            yield return _op;
            if (_op.isDone)
            {
                status.SceneSwitchComplete.bLoadCompleted = true;
                if (!string.IsNullOrEmpty(unloadName))
                {
                    UnLoadScene(unloadName);
                }
                checkSceneSwitchComplete();
                loadSceneComplete();
            }
        }

        /// <summary>
        /// Waits for the unload, marks it done, then checks whether the whole switch is complete.
        /// </summary>
        IEnumerator _onUnloadSceneProgress(AsyncOperation _op, ISceneStatus status)
        {
            yield return _op;
            if (_op.isDone)
            {
                status.SceneSwitchComplete.bUnLoadCompleted = true;
                checkSceneSwitchComplete();
            }
        }

        public override void Execute()
        {
            try
            {
                // The panel stack is cleared on every execution, before the param is validated.
                PanelStackSingleton.Instance.ClearPancelStack();
                LoadSceneParam sceneParam = evt.data as LoadSceneParam;
                if (null == sceneParam)
                {
                    throw new System.Exception("[LoadSceneCommand] failed because of invalid param");
                }

                if (string.IsNullOrEmpty(sceneParam.strName))
                {
                    throw new System.Exception("Can't load a module with a null or empty filepath.");
                }

                if(sceneParam.bLoad)
                {
                    string unload = string.Empty;
                    // strReplace is honoured only for additive loads; with Single mode Unity
                    // itself unloads the other loaded scenes.
                    if (sceneParam.loadMode == LoadSceneMode.Additive && sceneParam.strReplace != string.Empty)
                    {
                        unload = sceneParam.strReplace;
                    }

                    SceneType type = GlobalSceneStatus.GetType(sceneParam.strName);

                    // With no scene status the scene is always loaded. Otherwise the load is
                    // skipped when the target type is already current; a repeated request then
                    // only unloads strReplace, or just re-signals completion.
                    bool bLoadScene = true;
                    if (null != _gSceneStatus)
                    {
                        if (_gSceneStatus.CurrentScene != type)
                        {
                            _gSceneStatus.LastScene = _gSceneStatus.CurrentScene;
                            _gSceneStatus.CurrentScene = type;
                            bLoadScene = true;
                        }
                        else
                        {
                            bLoadScene = false;
                        }
                    }

                    if (bLoadScene)
                    {
                        LoadScene(sceneParam.strName, sceneParam.loadMode, unload);
                    }
                    else if (!string.IsNullOrEmpty(unload))
                    {
                        UnLoadScene(unload);
                    }
                    else
                    {
                        // Nothing to load or unload, so completion is checked immediately to let
                        // LoadSceneSequence move on to its next queued request.
                        checkSceneSwitchComplete();
                    }
                }
                else
                {
                    UnLoadScene(sceneParam.strName);
                }
            }
            catch (System.Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }

        private void LoadScene(string loadName, LoadSceneMode mode, string unloadName)
        {
            // Only one load at a time: while bLoadCompleted is false this call returns without
            // starting another load.
            if (!_gSceneStatus.SceneSwitchComplete.bLoadCompleted)
            {
                return;
            }
            _gSceneStatus.SceneSwitchComplete.bLoadCompleted = false;
            AsyncOperation _op = SceneManager.LoadSceneAsync(loadName, mode);
            // Coroutines need a MonoBehaviour host, which is taken from the context view.
            MonoBehaviour mb = contextView.gameObject.GetComponent<MonoBehaviour>();
            if (null != mb)
            {
                mb.StartCoroutine(_onLoadSceneProgress(_op, _gSceneStatus, unloadName));
            }
        }

        private void UnLoadScene(string sceneName)
        {
            // Only one unload at a time, guarded by bUnLoadCompleted in the same way as loading.
            if (!_gSceneStatus.SceneSwitchComplete.bUnLoadCompleted)
            {
                return;
            }
            _gSceneStatus.SceneSwitchComplete.bUnLoadCompleted = false;
            AsyncOperation _op = SceneManager.UnloadSceneAsync(sceneName);
            MonoBehaviour mb = contextView.gameObject.GetComponent<MonoBehaviour>();
            if (null != mb)
            {
                mb.StartCoroutine(_onUnloadSceneProgress(_op, _gSceneStatus));
            }
        }
    }
}
