/*
 * Holds scene-level state shared between scenes. A static table maps Unity scene names to
 * SceneType values, and lookups go both ways. A short list names scenes that are kept reserved.
 * Each instance tracks whether a scene switch has finished, the current and last scene,
 * table-entry flags and the enter-room request state. Instance state changes only through its
 * setters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObdaVel.Public {
    public class SceneSwitchStatus
    {
        /// <summary>
        /// Both flags start as true, so IsSwitchComplete is true until a switch sets one of them to
        /// false.
        /// </summary>
        public bool bUnLoadCompleted = true;
        public bool bLoadCompleted = true;

        public bool IsSwitchComplete 
        {
            get {
                return bUnLoadCompleted && bLoadCompleted;
            }
        }
    }

    /// <summary>
    /// The static name table and reserved list are shared by all instances. The scene and table
    /// fields belong to each instance.
    /// </summary>
    public class GlobalSceneStatus : ISceneStatus
    {
        #region 成员变量
        private SceneSwitchStatus _sceneSwitchComplete = new SceneSwitchStatus();
        private bool _isFirstEnterTableCompleted;
        /// <summary>
        /// Filled once by the static constructor, before any static member is used.
        /// </summary>
        private static Dictionary<string, SceneType> _SceneNameToType = null;
        private EnterTableErrorCode _lastEnterRoomFailedCode;
        private bool _isEnterTableInitCompleted;
        /// <summary>
        /// Matched by exact, case-sensitive name in IsSceneReserved.
        /// </summary>
        private static List<string> _reservedScene = new List<string>() {
            "Rummy"
        };

        private bool _isEnterLoginShowElseWhere = false;

        /// <summary>
        /// Starts as FAILED until SetRequestEnterRoomState changes it.
        /// </summary>
        private EnterTableState _enterTableState = EnterTableState.FAILED;
        
        #endregion

        #region const Variant
        /// <summary>
        /// Maps five scene names. "Rummy" maps to SCENE_TABLE and is also the only reserved scene.
        /// </summary>
        static GlobalSceneStatus() {
            _SceneNameToType = new Dictionary<string, SceneType>();
            _SceneNameToType.Add("Main", SceneType.SCENE_ROOT);
            _SceneNameToType.Add("Login", SceneType.SCENE_LOGIN);
            _SceneNameToType.Add("Lobby", SceneType.SCENE_LOBBY);
            _SceneNameToType.Add("Rummy", SceneType.SCENE_TABLE);
            _SceneNameToType.Add("RummyGuidance", SceneType.SCENE_RUMMY_GUIDANCE);

        }
        #endregion
        #region Property Variant
        public bool IsFirstEnterTableCompleted
        {
            get { return _isFirstEnterTableCompleted; }
            set { _isFirstEnterTableCompleted = value; }
        }

        public SceneSwitchStatus SceneSwitchComplete
        {
            get { return _sceneSwitchComplete; }
            set { _sceneSwitchComplete = value; }
        }
        public EnterTableErrorCode LastEnterRoomFailedCode
        {
            get { return _lastEnterRoomFailedCode; }
            set { _lastEnterRoomFailedCode = value; }
        }

        public bool IsEnterTableInitCompleted
        {
            get { return _isEnterTableInitCompleted; }
            set { _isEnterTableInitCompleted = value; }
        }

        public bool IsEnterLoginShowElseWhere {
            get { return _isEnterLoginShowElseWhere; }
            set { _isEnterLoginShowElseWhere = value; }
        }

        private SceneType _lastScene = SceneType.SCENE_ROOT;
        public SceneType LastScene
        {
            get { return _lastScene; }
            set { _lastScene = value; }
        }

        private SceneType _currentScene = SceneType.SCENE_ROOT;
        public SceneType CurrentScene
        {
            get{ return _currentScene; }
            set { _currentScene = value; }
        }
        #endregion
        #region 公有函数
        /// <summary>
        /// An unknown name gives SCENE_ROOT, the same result as "Main", so the two cases look alike
        /// to the caller. A null name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static SceneType GetType(string name) {
            SceneType type = SceneType.SCENE_ROOT;
            bool found = _SceneNameToType.TryGetValue(name, out type);
            if (found) {
                return type;
            }
            return SceneType.SCENE_ROOT;
        }
        /// <summary>
        /// Scans the table in a loop and returns the first name whose value matches. A type not in
        /// the table gives "UNKNOW_SCENE".
        /// </summary>
        public static string GetSceneName(SceneType type) {
            string name = "UNKNOW_SCENE";
            var itor = _SceneNameToType.GetEnumerator();
            while (itor.MoveNext()) {
                if (type == itor.Current.Value) {
                    name = itor.Current.Key;
                    break;
                }
            }

            return name;
        }
        // 检查是否是router模块之外的scene是否有保留
        public static bool IsSceneReserved(string sceneName) {
            if (null != _reservedScene) {
                return _reservedScene.Contains(sceneName);
            }
            return false;
        }
        #endregion

        #region 接口函数
        /// <summary>
        /// Only stores the value; nothing in this class reads it except GetRequestEnterRoomState.
        /// </summary>
        public void SetRequestEnterRoomState(EnterTableState state) {
            _enterTableState = state;
        }

        public EnterTableState GetRequestEnterRoomState() {
            return _enterTableState;
        }

        #endregion

    }
}
