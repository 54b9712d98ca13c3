/*
 * Asks a backup endpoint for a host and stores the reply in the shared disaster-recovery model.
 * RequestBackupDomainUrl sends a BestHTTP request with a 15-second connect timeout.
 * onResponseCallBack parses the JSON body into the model's host, tips, button code, button text
 * and url, then dispatches EVENT_DISASTER_RECOVERY_RESPONSE with SUCCESS or FAIL. Listeners should
 * read the model after that event, because each response overwrites its fields.
 */
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using ObdaVel.GameCfg;
using ObdaVel.Json;
using ObdaVel.Pattern;
using LitJson;
using BestHTTP;
using ObdaVel.Utils;

namespace ObdaVel.Login
{
    public class LoginDnsDoaminService : ILoginDnsDoaminService
    {
        /// <summary>
        /// This is the context-wide dispatcher, so the response event reaches listeners anywhere in
        /// the context, not only those on a command's local dispatcher.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public ILoginDiasterRecoveryModel diasterRecoveryModel { get; set; }

        public LoginDnsDoaminService()
        {

        }

        public void RequestBackupDomainUrl()
        {
            string reqHost = null;
            {
                reqHost = reqHost = Singleton<MainConfig>.Instance.CurrentDomain;
                reqHost = MainConfig.PhpDomainBackupHost;
            }
            // new Uri throws if the host is not an absolute URI. That would happen here, before
            // the request is sent and outside the callback's try block.
            Uri uri = new Uri(reqHost);
            HTTPRequest request = new HTTPRequest(uri, new Action<HTTPRequest, HTTPResponse>(onResponseCallBack));
            // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, which
            // gives a 15-second connect timeout.
            request.ConnectTimeout = new TimeSpan(0, 0, 0, 15, 0);
            request.Send();
        }

        /// <summary>
        /// BestHTTP calls this for both success and failure. A null response or an empty body gives
        /// FAIL. Any exception in the try block, such as malformed JSON, is logged and reported as
        /// FAIL.
        /// </summary>
        private void onResponseCallBack(HTTPRequest req, HTTPResponse response)
        {
            try
            {
                LoginDnsDomainResponseCode nResponseCode = LoginDnsDomainResponseCode.NONE;

                if (response == null)
                    nResponseCode = LoginDnsDomainResponseCode.FAIL;
                else if (string.IsNullOrEmpty(response.DataAsText))
                    nResponseCode = LoginDnsDomainResponseCode.FAIL;
                else
                {
                    var json = JsonMapper.ToObject(response.DataAsText);

                    string jsonName = "host";
                    diasterRecoveryModel.PhpHost = JsonHelper.GetStringFromObj(json, jsonName);
                    string phpHost = diasterRecoveryModel.PhpHost;
                    if (!string.IsNullOrEmpty(phpHost)
                        && !phpHost.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                        && !phpHost.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        diasterRecoveryModel.PhpHost = StringBuilderHelper.GetPathString(req.Uri.Scheme + "://", phpHost);
                    }

                    jsonName = "tips";
                    diasterRecoveryModel.TipsMessage = JsonHelper.GetStringFromObj(json, jsonName);

                    jsonName = "btnCode";
                    diasterRecoveryModel.BtnCode = JsonHelper.GetIntFromObj(json, jsonName);

                    jsonName = "btnText";
                    diasterRecoveryModel.BtnText = JsonHelper.GetStringFromObj(json, jsonName);

                       
                    jsonName = "url";
                    diasterRecoveryModel.BtnUrl = JsonHelper.GetStringFromObj(json, jsonName);

                                   
                    // Only a non-empty host decides success. Tips, button code, button text and
                    // url may all be missing and the result is still SUCCESS.
                    nResponseCode = string.IsNullOrEmpty(diasterRecoveryModel.PhpHost) ? LoginDnsDomainResponseCode.FAIL : LoginDnsDomainResponseCode.SUCCESS;
                }
                diasterRecoveryModel.ResponseCode = nResponseCode;
                g_dispatcher.Dispatch(LoginDnsDomainEvent.EVENT_DISASTER_RECOVERY_RESPONSE, diasterRecoveryModel.ResponseCode);
            }
            catch (Exception sex)
            {
                TFDebugLog.Exception(sex);
                diasterRecoveryModel.ResponseCode = LoginDnsDomainResponseCode.FAIL;
                g_dispatcher.Dispatch(LoginDnsDomainEvent.EVENT_DISASTER_RECOVERY_RESPONSE, diasterRecoveryModel.ResponseCode);
            }
        }
    }
}
