/*
 * Sends a request to change the user's name, sex and avatar, and on a successful reply decodes the
 * returned body into the shared user info and broadcasts the update. Execute retains the command
 * and subscribes to the service's save response before sending the request. The handler
 * unsubscribes, skips parsing on network failure, and releases the command on every path.
 */
using UnityEngine;
using LitJson;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.Utils;
using ObdaVel.Public;


namespace ObdaVel.Lobby
{
    public class QueryModifyUserInfoCommand : EventCommand
    {
        [Inject]
        public IPersonalHttpService service { get; set; }

        public override void Execute()
        {
            // evt.data must be an object array in the order name, UserSex, avatar id; any other
            // shape makes these casts throw.
            object[] paramList = evt.data as object[];
            string userName = (string)paramList[0];
            UserSex sex = (UserSex)paramList[1];
            int AvatarID = (int)paramList[2];

            Retain();
            service.dispatcher.AddListener(PersonalServiceEvent.EVENT_SAVE_USER_INFO_RESPONSE, _onResponse);
            service.QueryModifyBaseInfo(userName, sex, AvatarID);
        }

        private void _onResponse(IEvent evt)
        {
            service.dispatcher.RemoveListener(PersonalServiceEvent.EVENT_SAVE_USER_INFO_RESPONSE, _onResponse);

            HttpResponseData respData = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(respData))
            {
                Release();
                return;
            }
            _parseResponse(respData);

            Release();
        }

        private int _parseResponse(HttpResponseData resp)
        {
            if (resp == null)
            {
                TFDebugLog.Error("response is null");
                return -1;
            }

            if (resp.flag == HttpRespCode.SUCCESS)
            {
                UserBaseInfo info = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                bool rett = info.Decode(resp.responseBody);

                if (rett)
                {
                    UserInfoCommand.NotifyUserInfoUpdate(dispatcher, info);
                }
            }
            // Returns 0 whether or not the flag was success or the decode worked; only a null
            // response gives -1, and the caller ignores the result.
            return 0;
        }
    }
}
