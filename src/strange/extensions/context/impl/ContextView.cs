/*
 * MonoBehaviour that holds a Strange context and links its event dispatcher with Lua through XLua.
 * Lua code calls updateEventListen to add or remove named functions on Lua tables for each event
 * ID. The first registration for an event subscribes _luaAddEventCallBack to the MVCSContext
 * dispatcher, and removing the last one unsubscribes it. When an event fires, _luaAddEventCallBack
 * finds that event's registrations in dicLuaCallBackInfo and calls each function with the event
 * data. dispatchEvent sends events the other way, and CallLuaFunction calls a Lua global function
 * by its path.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using Gaple;
using XLua;
using System;
using ObdaVel.Main;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using ObdaVel.Utils;

namespace strange.extensions.context.impl
{
    /// <summary>
    /// Default view context bootstrapper for installing Strange
    /// </summary>
    public class ContextView : MonoBehaviour, IContextView, IView
    {
        /// <summary>
        /// Dispatch the event to the lua listener.
        /// </summary>
        public ListenDelegate listenDelegate;
        /// <summary>
        /// Static, so it holds whichever function the most recent CallLuaFunction call resolved.
        /// </summary>
        public static CallLuaDelegate callLuaDelegate;

        [CSharpCallLua]
        public delegate void CallLuaDelegate(LuaTable luaTable, object arg);

        /// <summary>
        /// Used for Lua listeners. When a first return value is present it is read as a bool, and
        /// true stops the rest of that table's functions for the event.
        /// </summary>
        [CSharpCallLua]
        public delegate object[] ListenDelegate(LuaTable luaTable, object data);

        /// <summary>
        /// Registrations for one event ID: each Lua table maps to its function names in the order
        /// they were added, and duplicate names are kept.
        /// </summary>
        public class LuaCallBackInfo
        {
            public object eventID;
            public Dictionary<LuaTable, List<string>> dicCallBack = new Dictionary<LuaTable, List<string>>();
        }

        /// <summary>
        /// Keyed by event ID. As updateEventListen maintains it, an entry exists only while it has
        /// at least one table with at least one function, which ties each entry to one dispatcher
        /// subscription.
        /// </summary>
        public Dictionary<object, LuaCallBackInfo> dicLuaCallBackInfo = new Dictionary<object, LuaCallBackInfo>();


        public IContext context
        {
            get;
            set;
        }

        public bool requiresContext
        {
            get;
            set;
        }

        public bool registeredWithContext
        {
            get;
            set;
        }

        public bool autoRegisterWithContext
        {
            get;
            set;
        }

        /// <summary>
        /// Takes this view's context out of the first context, but only when both exist.
        /// </summary>
        virtual protected void OnDestroy()
        {
            if (context != null && Context.firstContext != null)
            {
                Context.firstContext.RemoveContext(context);
            }

        }

        public void dispatchEvent(object eventID, object eventData)
        {
            // Goes through the same dispatcher that updateEventListen subscribes to, so Lua
            // listeners receive these events as well.
            MVCSContext mvcsContext = context as MVCSContext;
            mvcsContext.dispatcher.Dispatch(eventID, eventData);
        }

        /// <summary>
        /// Adds (bAdd true) or removes one function name for a table under an event ID. Returns
        /// false on a null or empty argument, on a context that is not an MVCSContext, or on a
        /// removal whose event or table has no entry. Example: adding "OnHit" on table T for a new
        /// event E creates E's entry and subscribes the callback, and removing it later empties
        /// both levels, deletes E and unsubscribes.
        /// </summary>
        public bool updateEventListen(bool bAdd, object eventID, LuaTable tableCallLua, string funcCallback)
        {
            if (eventID == null)
            {
                TFDebugLog.Error("updateEventListen failed, eventID == null");
                return false;
            }

            if (tableCallLua == null)
            {
                TFDebugLog.Error("updateEventListen failed, tableCallLua == null");
                return false;
            }

            if (string.IsNullOrEmpty(funcCallback))
            {
                TFDebugLog.Error("updateEventListen failed, funcCallback == null or empty");
                return false;
            }

            MVCSContext mainContext = context as MVCSContext;
            if (mainContext == null)
            {
                TFDebugLog.Error("updateEventListen failed, MainContext == null");
                return false;
            }

            bool bAddEventNew = false;
            bool bRemoveEvent = false;
            LuaCallBackInfo info = null;
            // Only an add may create the event entry, and bAddEventNew records it so the
            // dispatcher is subscribed once per event.
            if (!dicLuaCallBackInfo.TryGetValue(eventID, out info))
            {
                if (bAdd)
                {
                    info = new LuaCallBackInfo();
                    info.eventID = eventID;
                    dicLuaCallBackInfo.Add(eventID, info);
                    bAddEventNew = true;
                }
                else
                {
                    return false;
                }
            }

            List<string> listCallBackFunction = null;
            // Finds this table's function list by comparing each key with Equals.
            var enm = info.dicCallBack.GetEnumerator();
            while (enm.MoveNext())
            {
                if (enm.Current.Key.Equals(tableCallLua))
                {
                    listCallBackFunction = enm.Current.Value;
                    break;
                }
            }

            if (listCallBackFunction == null)
            {
                if (bAdd)
                {
                    listCallBackFunction = new List<string>();
                    listCallBackFunction.Add(funcCallback);
                    info.dicCallBack.Add(tableCallLua, listCallBackFunction);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (bAdd)
                {
                    // A name that is already present is appended again, so it is called twice per
                    // event.
                    listCallBackFunction.Add(funcCallback);
                }
                else
                {
                    // Removes only the first matching name, and the table's entry goes once it has
                    // no names left.
                    listCallBackFunction.Remove(funcCallback);
                    if (listCallBackFunction.Count == 0)
                    {
                        info.dicCallBack.Remove(tableCallLua);
                    }
                }
            }

            // Reached only after a removal emptied the last table, because an add always leaves at
            // least one entry.
            if (info.dicCallBack.Count == 0)
            {
                dicLuaCallBackInfo.Remove(eventID);
                bRemoveEvent = true;
            }

            // The dispatcher is subscribed only on the first add and unsubscribed only when the
            // event's last registration goes, so this path keeps at most one _luaAddEventCallBack
            // per event ID.
            if (bAdd)
            {
                if (bAddEventNew)
                {
                    mainContext.dispatcher.UpdateListener(bAdd, eventID, _luaAddEventCallBack);
                }
            }
            else
            {
                if (bRemoveEvent)
                {
                    mainContext.dispatcher.UpdateListener(bAdd, eventID, _luaAddEventCallBack);
                }
            }
            return true;
        }

        /// <summary>
        /// Dispatcher listener for every Lua-registered event; evt.type is the key into
        /// dicLuaCallBackInfo.
        /// </summary>
        private void _luaAddEventCallBack(IEvent evt)
        {
            object eventName = evt.type;
            MVCSContext mainContext = context as MVCSContext;
            if (mainContext == null)
            {
                return;
            }
            LuaCallBackInfo info = null;
            if (!dicLuaCallBackInfo.TryGetValue(eventName, out info))
            {
                return;
            }

            // Iterates over a copy, so a Lua callback that calls updateEventListen and changes
            // dicCallBack does not break this loop.
            var enm = new List<KeyValuePair<LuaTable, List<string>>>(info.dicCallBack).GetEnumerator();
            while (enm.MoveNext())
            {
                List<string> listFunctions = enm.Current.Value;
                for (int i = 0; i < listFunctions.Count; i++)
                {
                    object[] arrReturns = null;
                    string funcCallback = listFunctions[i];

                    // Looks up the function by name on the table on every call, stores it in the
                    // shared listenDelegate field, then calls it with the table as self and the
                    // event data.
                    enm.Current.Key.Get(funcCallback, out listenDelegate);
                    arrReturns = listenDelegate(enm.Current.Key, evt.data);
                    // A true first return skips the remaining functions on this table only; later
                    // tables still run.
                    if (arrReturns != null && (bool)arrReturns[0])
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Call lua function, can't support function with return value!
        /// </summary>
        public static void CallLuaFunction(string luaTableName, string luaFunctionName, object arg)
        {
            LuaEnv luaEnv = XLuaService.LuaEnv;
            string path = StringBuilderHelper.GetPathString(luaTableName, ".", luaFunctionName);

            // Looks up the function by its dotted path among the Lua globals, then passes the
            // table itself as the first argument, as a call with self would.
            callLuaDelegate = luaEnv.Global.GetInPath<CallLuaDelegate>(path);

            LuaTable luaTable = luaEnv.Global.GetInPath<LuaTable>(luaTableName);
            callLuaDelegate(luaTable, arg);
        }
    }
}
