// Stand-in for PathologicalGames PoolManager (not available here): named spawn pools that reuse despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The registered pools by name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key] => pools[key];

        public bool TryGetValue(string poolName, out SpawnPool spawnPool) => pools.TryGetValue(poolName, out spawnPool);

        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool p) && p == pool) pools.Remove(pool.poolName);
        }
    }

    /// <summary>The instances of one prefab: those in use and those despawned, ready for reuse.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal Transform NewInstance()
        {
            Transform inst = Object.Instantiate(prefab.gameObject).transform;
            inst.SetParent(spawnPool.transform, false);
            return inst;
        }
    }

    /// <summary>A pool object: on Awake it registers in PoolManager.Pools under poolName (its GameObject's name when empty).</summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        /// <summary>Adds a prefab's pool and makes its preloaded instances (inactive, under this pool).</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPool.spawnPool = this;
            prefabPools[prefabPool.prefab.name] = prefabPool;
            int n = prefabPool.limitInstances ? System.Math.Min(prefabPool.preloadAmount, prefabPool.limitAmount) : prefabPool.preloadAmount;
            for (int i = 0; i < n; i++)
            {
                Transform inst = prefabPool.NewInstance();
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools.Values)
                if (pp.prefab == prefab) return pp;
            return null;
        }

        public Transform Spawn(string prefabName) => Spawn(prefabName, null);

        /// <summary>
        /// Gives a despawned instance of the named prefab again, or a new one; null when the prefab's
        /// instance limit is reached. The instance is active and placed under parent (this pool when null).
        /// </summary>
        public Transform Spawn(string prefabName, Transform parent)
        {
            PrefabPool pp = prefabPools[prefabName];
            Transform inst = null;
            while (pp.despawned.Count > 0 && inst == null)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            if (inst == null)
            {
                if (pp.limitInstances && pp.spawned.Count >= pp.limitAmount) return null;
                inst = pp.NewInstance();
            }
            pp.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, false);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and keeps it for reuse.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
            {
                if (pp.spawned.Remove(instance))
                {
                    instance.gameObject.SetActive(false);
                    pp.despawned.Add(instance);
                    return;
                }
            }
            Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
                if (pp.spawned.Contains(instance)) return true;
            return false;
        }
    }
}
