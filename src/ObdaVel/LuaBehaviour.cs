/*
 * Binds a Lua mediator script to a GameObject through xLua. OnOpen plays the LuaView entry, clears
 * any earlier binding, then Initialize runs the script file. Initialize registers the returned
 * table with the script's RegistSelf under a fresh instance ID and caches its callbacks as C#
 * delegates. Unity lifecycle methods forward to those delegates when they are set. OnClose and
 * OnDestroy call the Lua close handler, unregister the instance, collect Lua garbage and dispose
 * the held tables. The static RegistUIEvent wires UGUI button, toggle, input field and
 * EventTrigger events to Lua functions. It looks each function up by name at the moment the event
 * fires.
 */
using System;
using DG.Tweening;
using Gaple;
using LitJson;
using UnityEngine;
using XLua;

namespace ObdaVel
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class LuaBehaviour : LuaView
    {
        /// <summary>
        /// Each delegate type is one that Lua functions are converted to. The first parameter
        /// receives the mediator table, which is `self` on the Lua side.
        /// </summary>
        [CSharpCallLua]
        public delegate void LuaMediatorBaseFun(XLua.LuaTable self);
        [CSharpCallLua]
        public delegate LuaTable LuaMediatorRegist(XLua.LuaTable self, bool bRegist, string strInstanceID);
        [CSharpCallLua]
        public delegate void LuaUIEventFunc1(XLua.LuaTable self, UnityEngine.GameObject obj);
        [CSharpCallLua]
        public delegate void LuaUIEventFunc2(XLua.LuaTable self, UnityEngine.GameObject obj, System.Object value1);
        [CSharpCallLua]
        public delegate void LuaUIEventFunc3(XLua.LuaTable self, UnityEngine.GameObject obj, System.Object value1, System.Object value2);

        

        /// <summary>
        /// Set only after Initialize has bound every callback. OnOpen and OnClose check it before
        /// calling into Lua.
        /// </summary>
        protected bool m_bLuaLoaded = false;
        /// <summary>
        /// Lua 的全名
        /// </summary>
        [SerializeField]
        public string ABName = string.Empty;
        // 记录 Lua 的全路径
        [SerializeField]
        public string luaScriptPath = string.Empty;

        /// <summary>
        /// Holds the GUID-derived part of the instance ID, which keeps two instances of the same
        /// mediator apart.
        /// </summary>
        string m_strHashCode;
        [SerializeField]
        [HeaderAttribute("以下不用填写，提供给调试用")]
        public string m_strInstanceID = string.Empty;
        /// <summary>
        /// Derived from the script path in Initialize. "UI/Shop/Shop" gives "Shop", combined with
        /// "Mediator".
        /// </summary>
        public string m_strMediatorName = string.Empty;

        // 记录 View
        protected LuaTable m_tableView;

        //记录 Mediator
        protected LuaTable m_tableMediatorSelf;

        // UserData
        protected LuaTable m_tableUserData;

        /// <summary>
        /// Cached in Initialize from fields of the mediator table. Each one stays null when the
        /// script does not define that field.
        /// </summary>
        private LuaMediatorBaseFun   funcOnOpen;
        private LuaMediatorBaseFun   funcOnClose;

        private LuaMediatorBaseFun funcAwake;
        private LuaMediatorBaseFun funcStart;
        private LuaMediatorBaseFun funcUpdate;
        private LuaMediatorBaseFun funcFixedUpdate;
        private LuaMediatorBaseFun funcLateUpdate;
        private LuaMediatorBaseFun funcOnEnable;
        private LuaMediatorBaseFun funcOnDisable;
        private LuaMediatorBaseFun funcOnDestroy;
        private LuaMediatorBaseFun funcOnAnimFinished;
        private LuaMediatorRegist funcMediatorRegistSelf;

        /// <summary>
        /// These are static and shared by every registered UI event. Each event dispatch overwrites
        /// them with the function it just looked up, so they only ever hold the latest lookup.
        /// </summary>
        private static LuaUIEventFunc1 funcUIEvent1;
        private static LuaUIEventFunc2 funcUIEvent2;
        private static LuaUIEventFunc3 funcUIEvent3;

        /// <summary>
        /// Clears the lifecycle delegates and disposes the three LuaTable references, releasing the
        /// handles C# holds into Lua. Unity also calls a method with this name in the editor when
        /// the component is reset.
        /// </summary>
        private void Reset()
        {
            funcOnOpen                = null;
            funcOnClose               = null;

            funcAwake                 = null;
            funcStart                 = null;
            funcUpdate                = null;
            funcFixedUpdate           = null;
            funcLateUpdate            = null;
            funcOnEnable              = null;
            funcOnDisable             = null;
            funcOnDestroy             = null;
            funcMediatorRegistSelf    = null;

            if (null != m_tableView)
            {
                m_tableView.Dispose();
                m_tableView = null;
            }

            if (null != m_tableMediatorSelf)
            {
                m_tableMediatorSelf.Dispose();
                m_tableMediatorSelf = null;
            }

            if (null != m_tableUserData)
            {
                m_tableUserData.Dispose();
                m_tableUserData = null;
            }
          
        }


        /// <summary>
        /// 打开界面
        /// </summary>
        public void OnOpen()
        {
            try
            {
                // The open animation starts first. Reset then drops any binding left from a
                // previous open before Initialize rebinds.
                base.OnEnter();
                Reset();
                Initialize();

                if (m_bLuaLoaded)
                {
                    // Runs only once Initialize has finished, so a script that failed to load gets
                    // no onOpen call.
                    funcOnOpen(m_tableMediatorSelf);
                }
                // collectgarbage("count") reports Lua heap size in kilobytes. This only logs it.
                Main.XLuaService.LuaEnv.DoString("print(\"open,Lua mem:\",collectgarbage(\"count\"))");
            }
            catch (Exception e)
            {
                TFDebugLog.Error(e);
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void OnClose()
        {
            try
            {
                // The order matters here. The Lua handlers run and the instance is unregistered
                // while the tables are still valid, and only then does Reset dispose them.
                if (m_bLuaLoaded)
                {
                    funcOnClose(m_tableMediatorSelf);
                    funcMediatorRegistSelf(m_tableMediatorSelf, false, m_strInstanceID);
                    Main.XLuaService.LuaEnv.GC();
                    Main.XLuaService.LuaEnv.DoString("print(\"close,Lua mem:\",collectgarbage(\"count\"))");
                }
                Reset();
            }
            catch (Exception e)
            {
                TFDebugLog.Error(e);
            }
        }

        /// <summary>
        /// 设置用户数据
        /// </summary>
        public void SetUserData(LuaTable table)
        {

        }


        /// <summary>
        /// 初始化 Lua
        /// </summary>
        protected void Initialize()
        {
            // An empty path leaves the component unbound. The Lua lifecycle forwards then stay
            // inert.
            if(luaScriptPath != string.Empty)
            {
                object[] objs = Main.XLuaService.DoFile(luaScriptPath, ABName);
                // The script must return the mediator table as its first value. Otherwise binding
                // stops here and m_bLuaLoaded keeps its previous value.
                if(objs == null || objs.Length == 0)
                {
                    TFDebugLog.Error("ObdaVel.LuaBehaviour.Initialize.if.if.TFDebugLog.Error");
                    return;
                }

                m_tableMediatorSelf = objs[0] as LuaTable;

                // Takes the text after the last '/' so that folders do not appear in the mediator
                // name.
                int lastSplitPos = luaScriptPath.LastIndexOf('/');
                if(lastSplitPos != -1)
                    m_strMediatorName = Utils.StringBuilderHelper.GetString(256, luaScriptPath.Substring(lastSplitPos + 1), "Mediator");
                else
                    m_strMediatorName = Utils.StringBuilderHelper.GetString(256, luaScriptPath, "Mediator"); ;

                m_strHashCode = Public.CSGuid.GuidTo16String();
                m_strInstanceID = Utils.StringBuilderHelper.GetString(256, m_strMediatorName, m_strHashCode);  
                // RegistSelf is called with true and the generated ID. The table it returns
                // replaces the one the file produced, so every later read and write goes to the
                // registered instance.
                m_tableMediatorSelf.Get<string, LuaMediatorRegist>("RegistSelf", out funcMediatorRegistSelf);
                m_tableMediatorSelf = funcMediatorRegistSelf(m_tableMediatorSelf, true, m_strInstanceID);
                m_tableUserData = m_tableMediatorSelf.Get<LuaTable>("userData");

                m_tableView = m_tableMediatorSelf.Get<LuaTable>("view");
              
                // Exposes the host object to Lua as plain fields, which the script can reach as
                // self.gameObject and self.transform.
                m_tableMediatorSelf.Set<string, UnityEngine.GameObject>("gameObject", this.gameObject);
                m_tableMediatorSelf.Set<string, Transform>("transform", this.transform);

                // Each callback is looked up once here, so a script that replaces a function later
                // keeps the old one bound until the next Initialize.
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("onOpen", out funcOnOpen);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("onClose", out funcOnClose);

                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("Awake",    out funcAwake);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("Start",    out funcStart);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("Update",   out funcUpdate);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("FixedUpdate", out funcFixedUpdate);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("LateUpdate", out funcLateUpdate);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("OnEnable", out funcOnEnable);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("OnDisable", out funcOnDisable);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("OnDestroy", out funcOnDestroy);
                m_tableMediatorSelf.Get<string, LuaMediatorBaseFun>("OnAnimFinished", out funcOnAnimFinished);


                m_bLuaLoaded = true;
            }
        }


        //增加UI组件的点击事件处理
        public static void RegistUIEvent(int uiEventID, UnityEngine.GameObject ctrlObj, XLua.LuaTable callTable, string callBackFunc, XLua.LuaTable param)
        {
            // Every validation failure throws into the outer catch, which logs and prints a Lua
            // trace. The method never propagates an exception to the Lua caller.
            try
            {
                if (ctrlObj == null)
                {
                    throw new Exception("ctrlObj == null");
                }
                if (ctrlObj.transform == null)
                {
                    throw new Exception("ctrlObj.transform == null");
                }
                if (callTable == null)
                {
                    throw new Exception("callTable == null");
                }
                if (string.IsNullOrEmpty(callBackFunc))
                {
                    throw new Exception("callBackFunc == null");
                }

                // uiEventID is cast straight to the enum. IDs that match no case reach the default
                // branch.
                switch ((enmLuaUGUICtrlEvent)uiEventID)
                {
                    case enmLuaUGUICtrlEvent.OnClick:
                        {
                            var btn = ctrlObj.GetComponent<UnityEngine.UI.Button>();
                            if (btn == null)
                            {
                                throw new Exception("btn == null");
                            }
                            // RemoveAllListeners drops only listeners added at runtime, so
                            // registering the same control again replaces the earlier Lua handler.
                            // Handlers wired in the inspector stay.
                            btn.onClick.RemoveAllListeners();
                            btn.onClick.AddListener(() =>
                            {
                                // With a param table the function is called with it as an extra
                                // argument. Without one, the shorter form without it is used.
                                if (param != null)
                                {
                                    // The Lua function is resolved by name on every click, so
                                    // redefining it in Lua after registration takes effect at
                                    // once.
                                    callTable.Get<string, LuaUIEventFunc2>(callBackFunc, out funcUIEvent2);
                                    funcUIEvent2(callTable, ctrlObj, param);
                                }
                                else
                                {
                                    callTable.Get<string, LuaUIEventFunc1>(callBackFunc, out funcUIEvent1);
                                    funcUIEvent1(callTable, ctrlObj);
                                }
                            }
                            );
                        }
                        break;
                    case enmLuaUGUICtrlEvent.OnValueChanged_Toggle:
                        {
                            var toggle = ctrlObj.GetComponent<UnityEngine.UI.Toggle>();
                            if (toggle == null)
                            {
                                throw new Exception("toggle == null");
                            }
                            toggle.onValueChanged.RemoveAllListeners();
                            toggle.onValueChanged.AddListener((isOn) =>
                            {
                                if (param != null)
                                {
                                    callTable.Get<string, LuaUIEventFunc3>(callBackFunc, out funcUIEvent3);
                                    // The toggle state is boxed into value1, ahead of param.
                                    funcUIEvent3(callTable, ctrlObj, isOn, param);
                                }
                                else
                                {
                                    callTable.Get<string, LuaUIEventFunc2>(callBackFunc, out funcUIEvent2);
                                    funcUIEvent2(callTable, ctrlObj, isOn);
                                }
                            }
                            );
                        }
                        break;
                    // These two IDs are accepted and bind nothing.
                    case enmLuaUGUICtrlEvent.OnClickComboBox:
                        break;
                    case enmLuaUGUICtrlEvent.OnClickComboBoxDownList:
                        break;
                    case enmLuaUGUICtrlEvent.OnValueChanged_InputField:
                        {
                            var inputfield = ctrlObj.GetComponent<UnityEngine.UI.InputField>();
                            if (inputfield == null)
                            {
                                throw new Exception("inputfield == null");
                            }
                            inputfield.onValueChanged.RemoveAllListeners();
                            inputfield.onValueChanged.AddListener((str) =>
                            {
                                if (param != null)
                                {
                                    callTable.Get<string, LuaUIEventFunc3>(callBackFunc, out funcUIEvent3);
                                    // The input field's current text is passed in value1.
                                    funcUIEvent3(callTable, ctrlObj, str, param);
                                }
                                else
                                {
                                    callTable.Get<string, LuaUIEventFunc2>(callBackFunc, out funcUIEvent2);
                                    funcUIEvent2(callTable, ctrlObj, str);
                                }
                            }
                            );
                        }
                        break;
                    case enmLuaUGUICtrlEvent.OnPointerClick_EventTrigger:
                        {
                            // The component is fetched before the null check and the entry is
                            // built first. Only the check below decides whether it can be used.
                            var trigger = ctrlObj.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                            var eventTrigger = new UnityEngine.EventSystems.EventTrigger.Entry();
                            eventTrigger.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
                            if (trigger == null)
                            {
                                throw new Exception("trigger == null");
                            }
                            // The entry is newly created, so this clear has nothing to remove.
                            // Earlier pointer-click entries are removed before this one is
                            // appended, so binding again replaces the handler.
                            eventTrigger.callback.RemoveAllListeners();
                            eventTrigger.callback.AddListener((data) =>
                            {                               
                                if (param != null)
                                {
                                    callTable.Get<string, LuaUIEventFunc2>(callBackFunc, out funcUIEvent2);
                                    // trigger.gameObject is the same object as ctrlObj, because
                                    // the trigger came from ctrlObj.
                                    funcUIEvent2(callTable, trigger.gameObject, param);
                                }
                                else
                                {
                                    callTable.Get<string, LuaUIEventFunc1>(callBackFunc, out funcUIEvent1);
                                    funcUIEvent1(callTable, trigger.gameObject);
                                }
                            }
                            );
                            // Removing earlier PointerClick entries before adding keeps one click
                            // handler per trigger.
                            trigger.triggers.RemoveAll(e => e.eventID == UnityEngine.EventSystems.EventTriggerType.PointerClick);
                            trigger.triggers.Add(eventTrigger);
                        }
                        break;
                    default:
                        // An unknown ID logs the value and prints a Lua trace rather than
                        // throwing.
                        TFDebugLog.Error(256, "uiEventID:", uiEventID);
                        Main.XLuaService.GetInstance().DoString("TracePrint()");
                        break;
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Error(e.Message, e.StackTrace);
                Main.XLuaService.GetInstance().DoString("TracePrint()");
            }

        }


        /// <summary>
        /// These forward only after Initialize has bound the functions. Callbacks that Unity sends
        /// before OnOpen therefore reach no Lua code.
        /// </summary>
        protected void Awake()
        {
            if(funcAwake != null)
            {
                funcAwake(m_tableMediatorSelf);
            }
        }

        protected void Start()
        {
            if(funcStart != null)
            {
                funcStart(m_tableMediatorSelf);
            }
        }

        /// <summary>
        /// Crosses into Lua once per frame, but only when the script defines Update.
        /// </summary>
        protected void Update()
        {
            if(funcUpdate != null)
            {
                funcUpdate(m_tableMediatorSelf);
            }
        }

        protected void LateUpdate()
        {
            if(funcLateUpdate != null)
            {
                funcLateUpdate(m_tableMediatorSelf);
            }
        }

        protected void FixedUpdate()
        {
            if(funcFixedUpdate != null)
            {
                funcFixedUpdate(m_tableMediatorSelf);
            }
        }

        protected void OnEnable()
        {
            if(funcOnEnable != null)
            {
                funcOnEnable(m_tableMediatorSelf);
            }
        }

        protected void OnDisable()
        {
            if(funcOnDisable != null)
            {
                funcOnDisable(m_tableMediatorSelf);
            }
        }

        /// <summary>
        /// After OnClose, Reset has set m_tableMediatorSelf to null, so this close-and-unregister
        /// block runs only for an instance destroyed while still open.
        /// </summary>
        protected void OnDestroy()
        {
            if(funcOnDestroy != null)
            {
                funcOnDestroy(m_tableMediatorSelf);
            }

            if(m_tableMediatorSelf != null)
            {
                // A script without onClose leaves the delegate null, and nothing is called.
                if(funcOnClose != null)
                {
                    funcOnClose(m_tableMediatorSelf);
                }
                funcMediatorRegistSelf(m_tableMediatorSelf, false, m_strInstanceID);
                // FullGc runs a complete Lua collection, while OnClose uses the lighter GC call.
                Main.XLuaService.LuaEnv.FullGc();
                Main.XLuaService.LuaEnv.DoString("print(\"now,Lua内存为:\",collectgarbage(\"count\"))");
            }
            Reset();
        }

        /// <summary>
        /// The base call sets the finished flag and strips the clip event before the Lua handler
        /// runs.
        /// </summary>
        protected override void EnterAnimFinished()
        {
            base.EnterAnimFinished();
            // A script without OnAnimFinished leaves the delegate null, and nothing is called.
            if(funcOnAnimFinished != null)
            {
                funcOnAnimFinished(m_tableMediatorSelf);
            }
        }
    }
}
