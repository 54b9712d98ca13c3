/*
 * Hosts one shared xLua environment and connects C# to Lua scripts. Init creates the environment
 * once and installs a loader that reads each required script as a text asset from an asset bundle.
 * The loader prefers the bundle under the persistent data path over the one under streaming
 * assets. StartMain then runs the Lua entry module and caches two dispatch functions from the Lua
 * network service. The static HttpNetworkDispatchEvent and PbNetworkDispatchEvent use those
 * functions to push responses into Lua. The environment and the cached functions are static, so
 * every instance shares them.
 */
using System;
using System.Text;
using UnityEngine;
using Gaple;
using XLua;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using UnityEngine.UI;
using ObdaVel.Lobby;

namespace ObdaVel.Main
{
  public class XLuaService : IXLuaService
  {
    private static XLuaService service;
    /// <summary>
    /// Creates the shared instance with new on first use, so nothing in this call fills the
    /// [Inject] properties.
    /// </summary>
    public static XLuaService GetInstance()
    {
      if (service == null)
      {
        service = new XLuaService();
      }

      return service;
    }

    [Inject] public ObdaVel.Http.IHttpNetworkService httpNetworkService { get; set; }
    /// <summary>
    /// The LuaTable argument is passed as self, matching a Lua function defined with colon syntax
    /// on the network service table.
    /// </summary>
    [XLua.CSharpCallLua]
    public delegate bool NetworkDispatchEvent(LuaTable self, int eventID, ObdaVel.Http.HttpResponseData reponseBody);
    [XLua.CSharpCallLua]
    public delegate bool PbNetworkDispatchEventDelegate(LuaTable self, int msgid, string data);
    [Inject] public ObdaVel.Lobby.IDialogPoolManager m_manager { get; set; }
    private static XLua.LuaEnv luaEnv = null;
    private static NetworkDispatchEvent funcNetworkDispatchEvent;
    private static PbNetworkDispatchEventDelegate funcPbkDispatchEvent;
    private static LuaTable luaNetwork;

    /// <summary>
    /// Builds a require call in the form the custom loader reads, "return require('ui/login')"
    /// without a bundle or "return require('ui/login|lua_ui|')" with one, and returns the module's
    /// results. Needs Init to have run first, since luaEnv is null before it.
    /// </summary>
    public static object[] DoFile(string strLuaPath, string strABName = "")
    {
      string strScriptFullPathOri = string.Empty;
      if (strABName == string.Empty)
      {
        strScriptFullPathOri = ObdaVel.Utils.StringBuilderHelper.GetString(128, "return require('", strLuaPath, "')");
      }
      else
      {
        strScriptFullPathOri = ObdaVel.Utils.StringBuilderHelper.GetString(128, "return require('", strLuaPath, "|", strABName, "|')");
      }

      return luaEnv.DoString(strScriptFullPathOri);
    }
    public static XLua.LuaEnv LuaEnv
    {
      get
      {
        return luaEnv;
      }
    }
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher crossDispatcher { get; set; }
    public void Init()
    {
      // The environment and its loader are created only on the first call, but the built-in
      // libraries are registered again on every call.
      if (null == luaEnv)
      {
        luaEnv = new XLua.LuaEnv();

        _setLoader();
      }
      luaEnv.AddBuildin("rapidjson", XLua.LuaDLL.Lua.LoadRapidJson);
      luaEnv.AddBuildin("lpeg", XLua.LuaDLL.Lua.LoadLpeg);
      luaEnv.AddBuildin("protobuf.c", XLua.LuaDLL.Lua.LoadProtobufC);
    }
    public static void Update()
    {
      if (luaEnv != null)
      {
        luaEnv.Tick();
      }
    }
    private void _setLoader()
    {
      XLua.LuaEnv.CustomLoader luaLoadHandle = CustomLoader;
      luaEnv.AddLoader(luaLoadHandle);
    }
    public void DoString(string str)
    {
      luaEnv.DoString(str);
    }
    /// <summary>
    /// Must run after Init. The Lua module main has to define CNetworkService; its instance and its
    /// dispatchHttpEvent and dispatchPbEvent functions are cached for the static dispatch methods.
    /// </summary>
    public void StartMain()
    {
      luaEnv.DoString("require('main')");
      object[] networkObjs = luaEnv.DoString("return CNetworkService.Instance()");
      if (networkObjs == null || networkObjs.Length <= 0)
      {
        TFDebugLog.Error("CNetworkService.Instance() == null");
      }
      luaNetwork = networkObjs[0] as LuaTable;
      luaNetwork.Get("dispatchHttpEvent", out funcNetworkDispatchEvent);
      if (funcNetworkDispatchEvent == null)
      {
        TFDebugLog.Error("NetworkService.dispatchHttpEvent");
      }

      luaNetwork.Get("dispatchPbEvent", out funcPbkDispatchEvent);
      if (funcPbkDispatchEvent == null)
      {
        TFDebugLog.Error("NetworkService.dispatchPbEvent");
      }
    }
    /// <summary>
    /// Logs and returns false while the Lua function is not cached, that is, before StartMain has
    /// run. Otherwise it returns whatever the Lua function returns.
    /// </summary>
    public static bool HttpNetworkDispatchEvent(int eventID, ObdaVel.Http.HttpResponseData responseData)
    {
      if (funcNetworkDispatchEvent == null)
      {
        TFDebugLog.Error(128, "NetworkDispatchEvent == null, eventID=", eventID);
        return false;
      }
      return funcNetworkDispatchEvent(luaNetwork, eventID, responseData);
    }

    public void OpenView(int uiid)
    {
      m_manager.OpenView((PoolViewType)uiid);
    }
    public void CloseView(int uiid)
    {
      m_manager.CloseView((PoolViewType)uiid);
    }

    public static bool PbNetworkDispatchEvent(int msgid, string data)
    {
      if (funcPbkDispatchEvent == null)
      {
        TFDebugLog.Error(128, "dispatchPbEvent == null, msgid=", msgid);
        return false;
      }
      return funcPbkDispatchEvent(luaNetwork, msgid, data);
    }
    /// <summary>
    /// Called by xLua for each require. A null result tells xLua that this loader has no script for
    /// the name.
    /// </summary>
    static byte[] CustomLoader(ref string filename)
    {
      byte[] res = null;
      if (filename == string.Empty)
      {
        return res;
      }
      var Filename = filename.Trim();
      Filename = Filename.Replace('\\', '/');
      // A name with no bundle part uses the default Lua scripts bundle. For example, "ui/login"
      // splits into one part, so the default bundle is used and "ui/login" is the asset path.
      string assetBundleName = AppConst.strLuaScriptsBundleName;
      string[] LoadInfo = Filename.Split('|');
      // The name may read "path|bundle|". The second part chooses the bundle, and the first
      // part, slashes included, is used for the asset lookup.
      if (LoadInfo != null && LoadInfo.Length > 1)
      {
        assetBundleName = LoadInfo[1];
      }
      if (assetBundleName == string.Empty)
      {
        TFDebugLog.Error(128, "lua load filename:", filename, "failed");
        return res;
      }
      string strLuaPath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", assetBundleName);
      // A bundle under the persistent data path takes precedence. The streaming assets copy is
      // used only when no such file exists.
      if (!System.IO.File.Exists(strLuaPath))
      {
        strLuaPath = ObdaVel.Utils.StringBuilderHelper.GetPathString(Application.streamingAssetsPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", assetBundleName);
      }
      AssetBundle _scriptAB = AssetBundle.LoadFromFile(strLuaPath);
      if (null == _scriptAB)
      {
        TFDebugLog.Error("load file failed:", strLuaPath);
        return res;
      }
      // The asset name is the module path with each slash replaced by the replace flag, followed
      // by ".lua.txt".
      string strLuaScriptPath = ObdaVel.Utils.StringBuilderHelper.GetPathString(LoadInfo[0].Replace("/", AppConst.strLuaOnlyNameReplaceFlag), ".lua.txt");
      TextAsset ta = _scriptAB.LoadAsset<TextAsset>(strLuaScriptPath);
      if (null == ta)
      {
        TFDebugLog.Error("load lua file failed:", strLuaScriptPath);
        _scriptAB.Unload(false);
        return res;
      }
      res = (byte[])Encoding.UTF8.GetBytes(ta.text).Clone();

      // The bundle is loaded and unloaded on every require. Unload(false) releases the bundle
      // after its text has been turned into the returned bytes.
      _scriptAB.Unload(false);
      return res;
    }
  }
}
