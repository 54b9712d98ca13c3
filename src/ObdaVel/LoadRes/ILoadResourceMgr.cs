using UnityEngine;

namespace ObdaVel.LoadRes
{
    /// <summary>
    /// Preloads prefab batches; Init hands over the object the loader coroutines run on.
    /// </summary>
    public interface ILoadResourceMgr
    {
        void Init(GameObject obj, ILoadResourceMgr instance);
    }
}
