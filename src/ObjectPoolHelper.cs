/*
 * Wraps named PathologicalGames spawn pools so callers can spawn a prefab under a parent with a
 * reset local transform, and later return it to its pool. Spawning and despawning both look the
 * pool up by name in PoolManager.Pools, and they log and do nothing when it is absent. One shared
 * instance is exposed through Instance.
 */
using UnityEngine;
using PathologicalGames;
using Gaple;
using DG.Tweening;

public class ObjectPoolHelper {

    private static readonly ObjectPoolHelper _instance = new ObjectPoolHelper();
    /// <summary>
    /// These names must match pools registered with PoolManager, or every spawn and despawn with
    /// them logs an error and returns.
    /// </summary>
    public static string ParticlePoolName = "ParticlePool";
    public static string PropPoolName = "PropPool";

    public static ObjectPoolHelper Instance
    {
        get
        {
            return _instance;
        }
    }


    public ObjectPoolHelper() { }

    public Transform SpawnPrefab(string poolName,string prefabName,Transform tfParent)
    {
        SpawnPool pool = null;
        PoolManager.Pools.TryGetValue(poolName, out pool);
        if(null == pool)
        {
            TFDebugLog.Error("ObjectPoolHelper:SpawnPrefab," + poolName + " " + prefabName);
            return null;
        }

        if(null == tfParent)
        {
            TFDebugLog.Error("ObjectPoolHelper:DespawnPrefab,tfParent is null");
            return null;
        }

        // A null result from the pool is passed back as null without logging.
        Transform tfItem = pool.Spawn(prefabName,tfParent);
        if(null == tfItem)
        {
            return null;
        }

        // The spawned item is placed at the parent's origin, unrotated and at unit scale, whatever
        // state it was pooled in, and renamed to the prefab name.
        tfItem.localPosition = Vector3.zero;
        tfItem.localEulerAngles = Vector3.zero;
        tfItem.localScale = Vector3.one;
        tfItem.gameObject.name = prefabName;
        return tfItem;
    }

    /// <summary>
    /// Same as the overload below, but also clears the caller's variable so it no longer holds the
    /// despawned transform.
    /// </summary>
    public void DespawnPrefab(ref Transform tfPrefab,string poolName)
    {
        if (null == tfPrefab)
            return;
        SpawnPool pool = null;
        PoolManager.Pools.TryGetValue(poolName, out pool);
        if (null == pool)
        {
            TFDebugLog.Error("ObjectPoolHelper:DespawnPrefab," + poolName);
            return;
        }
        pool.Despawn(tfPrefab);
        // Reparented under the pool's own transform after despawning so it leaves the caller's
        // hierarchy.
        tfPrefab.SetParent (PoolManager.Pools [poolName].transform);
        tfPrefab = null;
    }

    public void DespawnPrefab(Transform tfPrefab,string poolName)
    {
        if (null == tfPrefab)
            return;
        SpawnPool pool = null;
        PoolManager.Pools.TryGetValue(poolName, out pool);
        if (null == pool)
        {
            TFDebugLog.Error("ObjectPoolHelper:DespawnPrefab," + poolName);
            return;
        }
        pool.Despawn (tfPrefab);
        tfPrefab.SetParent (PoolManager.Pools [poolName].transform);
    }
}
