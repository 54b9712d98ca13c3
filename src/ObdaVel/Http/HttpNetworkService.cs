/*
 * Sends an HTTP request through HttpClientHelper and forwards each reply to Lua through
 * XLuaService.HttpNetworkDispatchEvent, tagged with the caller's event id.
 */
using UnityEngine;
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using XLua;
using ObdaVel.Lobby;
using ObdaVel;
using ObdaVel.Main;

namespace ObdaVel.Http
{
  public class HttpNetworkService : IHttpNetworkService
  {
    public HttpNetworkService()
    {

    }
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }
    /// <summary>
    /// The response callback passes the reply to Lua, which must already be started, or the call
    /// fails.
    /// </summary>
    public void Request(int responseEvent, string tag, string module, string page, string jsonStr = "", bool bWaitResponse = true, string php_domain = "", HttpSendParam httpSentUnit = null)
    {
      // The lambda captures responseEvent, so each reply goes to the event id given for its own
      // request. The other arguments pass through unchanged.
      HttpClientHelper.Request(tag, module, page,
          (HttpResponseData responseData) =>
          {
            // This is false when StartMain has not cached the Lua dispatch function. XLuaService
            // logs that case.
            bool ret = XLuaService.HttpNetworkDispatchEvent(responseEvent, responseData);
            if(!ret)
            {
              return;
            }
          },
          jsonStr, bWaitResponse, php_domain, httpSentUnit
      );
    }
  }
}
