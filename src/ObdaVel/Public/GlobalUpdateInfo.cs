/*
 * Process-wide holder for update information: the scene names used during an update, the latest
 * version info, and a first-login flag. It is reached through a lazily created singleton.
 */
using UnityEngine;
using ObdaVel.Json;

namespace ObdaVel.Public
{
    public class GlobalUpdateInfo
    {
        /// <summary>
        /// Creates the instance on first access with no lock, so first use is meant to happen from
        /// one thread.
        /// </summary>
        public static GlobalUpdateInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GlobalUpdateInfo();
                }
                return _instance;
            }
        }

        private static GlobalUpdateInfo _instance = null;

        /// <summary>
        /// Null until SetUpdateSceneName is called.
        /// </summary>
        private UpdateSceneNames updateSceneName;

        public void SetUpdateSceneName(UpdateSceneNames uSceneName)
        {
            updateSceneName = uSceneName;
        }

        public UpdateSceneNames GetUpdateSceneName()
        {
            return updateSceneName;
        }

        /// <summary>
        /// Starts as an empty UpdateVersionInfo. The setter replaces the reference, and a null
        /// argument is stored as null.
        /// </summary>
        private UpdateVersionInfo updateUserInfo = new UpdateVersionInfo();

        public void SetUpdateUserInfo(UpdateVersionInfo uUserInfo)
        {
            updateUserInfo = uUserInfo;
        }

        public UpdateVersionInfo GetUpdateUserInfo()
        {
            return updateUserInfo;
        }

        #region 公有变量
        /// <summary>
        /// 用作首次
        /// </summary>
        private bool _isFirstLoginFinished = false;
        public bool IsFirstLoginFinished
        {
            get { return _isFirstLoginFinished; }
            set { _isFirstLoginFinished = value; }
        }
        #endregion
    }
}
