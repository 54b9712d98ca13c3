/*
 * HTTP service contract for the user's own profile: query base info, send name, sex and avatar
 * changes, and query coin records.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using strange.extensions.injector.api;
using ObdaVel.Public;
using ObdaVel.Http;

namespace ObdaVel.Personal
{
    public interface IPersonalHttpService : IHttpService
    {
        /// <summary>
        /// Both boolean flags on this interface default to false, so callers opt in explicitly.
        /// </summary>
        void QueryUserBaseInfo(bool isQueryAllInfo = false);

        void QueryModifyBaseInfo(string userName, ObdaVel.Public.UserSex sex, int aVatarID);

        void QueryUserCoinsRecord(bool isRequestCoinsRecord = false);
    }
}
