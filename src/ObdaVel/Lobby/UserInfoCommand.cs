/*
 * Requests the full user base info, decodes a successful reply into the shared GlobalUserBaseInfo
 * object and announces it. NotifyUserInfoUpdate is also called by QueryModifyUserInfoCommand for
 * the same broadcast. Execute retains the command and subscribes before querying. The handler
 * unsubscribes and releases the command in every case.
 */
using UnityEngine;
using LitJson;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;
using ObdaVel.Personal;
using ObdaVel.Http;
using ObdaVel.Utils;
using ObdaVel.Main;
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    public class UserInfoCommand : EventCommand
    {
        [Inject]
        public IPersonalHttpService service { get; set; }

        /// <summary>
        /// Stores the info in the global holder before dispatching, so a listener that reads
        /// GlobalUserBaseInfo gets the same object that the event carries.
        /// </summary>
        public static void NotifyUserInfoUpdate(IEventDispatcher dispatcher, UserBaseInfo info)
        {
            GlobalUserBaseInfo.GetInstance().SetUserInfo(info);
            dispatcher.Dispatch(PersonalCenterEvent.EVENT_USER_INFO_UPDATED, info);
        }

        public override void Execute()
        {
            this.Retain();
            service.dispatcher.AddListener(PersonalServiceEvent.EVENT_USER_BASE_INFO_UPDATE, onComplete);
            service.QueryUserBaseInfo(true);
        }

        private void onComplete(IEvent evt)
        {
            service.dispatcher.RemoveListener(PersonalServiceEvent.EVENT_USER_BASE_INFO_UPDATE, onComplete);

            HttpResponseData respData = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(respData))
            {
                Release();
                return;
            }
            parseUserInfo(respData);

            Release();
        }

        private int parseUserInfo(HttpResponseData resp)
        {
            if (resp == null)
            {
                TFDebugLog.Error("response is null");
                return -1;
            }

            if (resp.flag == HttpRespCode.SUCCESS)
            {
                UserBaseInfo info = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                // Decode runs on the instance that GetUserInfo returns; the update is broadcast
                // only when Decode reports true.
                bool rett = info.Decode(resp.responseBody);

                if (rett)
                {
                    NotifyUserInfoUpdate(dispatcher, info);
                }
            }

            return 0;
        }
    }
}
