/*
 * Keeps a process-wide map from path string to GameObject so an already loaded object can be
 * reused instead of loaded again. AddGameObj registers an object and marks it to survive scene
 * loads, and TryGetGameObj hands back that same stored object.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdaVel.Public;

namespace ObdaVel.LoadRes{
    public class LoadInstanceMgr{
        private static readonly LoadInstanceMgr _instance = new LoadInstanceMgr();
        public static LoadInstanceMgr Instance{
            get{return _instance;}
        }

        private Dictionary<string, GameObject> _gameObjects = new Dictionary<string, GameObject>();

        public LoadInstanceMgr () {
        } 

        /// <summary>
        /// 缓存gameobject不销毁，下次再用时直接从缓存取出实例化，不用再加载了
        /// </summary>
        /// <param name="fullPath"></param>scene name
        /// <param name="obj"></param>obj gameobj
        public void AddGameObj(string fullPath, GameObject obj) {
            // A null object is ignored, and the first object registered for a path wins. Later
            // adds for that path are dropped, so they are not marked DontDestroyOnLoad either.
            if (null != obj && !this._gameObjects.ContainsKey (fullPath)) {
			    this._gameObjects [fullPath] = obj;
                GameObject.DontDestroyOnLoad(obj);
            }
        }

        /// <summary>
        /// 从缓存队列中是否存在待释放的资源，否则返回null
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool TryGetGameObj(string fullPath, out GameObject obj){
            bool ret = this._gameObjects.TryGetValue (fullPath, out obj);
            return ret;
        }
    }
}
