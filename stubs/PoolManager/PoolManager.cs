// Stand-in for PathologicalGames PoolManager: named spawn pools that reuse despawned instances of prefabs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    // Pools by name. Looking up a name that has no live pool makes one: a GameObject of that name in the
    // current scene with a SpawnPool component (so a scene change drops it, as it drops a scene's pools).
    public sealed class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(key, out pool) || pool == null)
                {
                    pool = new GameObject(key).AddComponent<SpawnPool>();
                    pools[key] = pool;
                }
                return pool;
            }
        }
    }

    // The instances of one prefab in a pool. Culling: when cullDespawned is set and the pool holds more than
    // cullAbove instances, every cullDelay seconds up to cullMaxPerPass despawned instances are destroyed.
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public int cullMaxPerPass = 5;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal bool culling;
        internal int made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal int totalCount
        {
            get { return spawned.Count + despawned.Count; }
        }

        // Drops instances that were destroyed with something else (a scene, a parent).
        internal void Prune()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
        }
    }

    // A pool: Spawn gives a despawned instance again (made active) or a new one; Despawn deactivates an
    // instance and keeps it under the pool. Prefabs come from CreatePrefabPool, or by name from RegisterPrefab.
    public class SpawnPool : MonoBehaviour
    {
        private static readonly Dictionary<string, Transform> registered = new Dictionary<string, Transform>();

        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        // For the host: the prefab that Spawn(name) gives in every pool that has none of that name itself.
        public static void RegisterPrefab(string name, Transform prefab)
        {
            registered[name] = prefab;
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (FindPrefabPool(prefabPool.prefab) != null) return;
            prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = MakeInstance(prefabPool, prefabPool.prefab.position, prefabPool.prefab.rotation);
                inst.gameObject.SetActive(false);
                inst.SetParent(transform, !(inst is RectTransform));
                prefabPool.despawned.Add(inst);
            }
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity, null);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity, parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefabName, pos, rot, null);
        }

        // Placed at pos/rot in the world, then put under parent (or under the pool): a plain Transform keeps its
        // world place, a RectTransform keeps its local values (as UI does). Despawn puts it back under the pool.
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool pp = FindPrefabPool(prefabName);
            if (pp == null)
            {
                Transform prefab;
                if (!registered.TryGetValue(prefabName, out prefab) || prefab == null)
                {
                    throw new KeyNotFoundException("SpawnPool " + name + ": no prefab named '" + prefabName + "'");
                }
                pp = new PrefabPool(prefab) { preloadAmount = 0 };
                CreatePrefabPool(pp);
            }
            pp.Prune();
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
                inst.position = pos;
                inst.rotation = rot;
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = MakeInstance(pp, pos, rot);
                inst.gameObject.SetActive(true);
            }
            pp.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, !(inst is RectTransform));
            return inst;
        }

        public void Despawn(Transform instance)
        {
            PrefabPool pp = PoolOf(instance);
            if (pp == null || ReferenceEquals(instance, null))
            {
                Debug.LogError("SpawnPool " + name + ": " + (instance == null ? "null" : instance.name) + " not found in SpawnPool");
                return;
            }
            pp.spawned.RemoveAll(t => ReferenceEquals(t, instance));
            if (instance == null) return;
            pp.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, !(instance is RectTransform));
            if (pp.cullDespawned && !pp.culling && pp.totalCount > pp.cullAbove)
            {
                pp.culling = true;
                StartCoroutine(Cull(pp));
            }
        }

        // Despawns after that many seconds of game time, unless the instance was despawned meanwhile.
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfter(instance, seconds));
        }

        public bool IsSpawned(Transform instance)
        {
            return !ReferenceEquals(instance, null) && PoolOf(instance) != null;
        }

        private IEnumerator DespawnAfter(Transform instance, float seconds)
        {
            GameObject go = instance.gameObject;
            while (seconds > 0f)
            {
                yield return null;
                if (go == null || !go.activeInHierarchy) yield break;
                seconds -= Time.deltaTime;
            }
            if (IsSpawned(instance)) Despawn(instance);
        }

        private IEnumerator Cull(PrefabPool pp)
        {
            while (true)
            {
                yield return new WaitForSeconds(pp.cullDelay);
                pp.Prune();
                for (int i = 0; i < pp.cullMaxPerPass && pp.totalCount > pp.cullAbove && pp.despawned.Count > 0; i++)
                {
                    Transform t = pp.despawned[0];
                    pp.despawned.RemoveAt(0);
                    Destroy(t.gameObject);
                }
                if (pp.totalCount <= pp.cullAbove || pp.despawned.Count == 0) break;
            }
            pp.culling = false;
        }

        private Transform MakeInstance(PrefabPool pp, Vector3 pos, Quaternion rot)
        {
            pp.made++;
            Transform inst = (Transform)Instantiate(pp.prefab, pos, rot);
            inst.name = pp.prefab.name + pp.made.ToString("000");
            return inst;
        }

        private PrefabPool PoolOf(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.spawned.Exists(t => ReferenceEquals(t, instance))) return pp;
            }
            return null;
        }

        private PrefabPool FindPrefabPool(Transform prefab)
        {
            return prefabPools.Find(pp => pp.prefab == prefab);
        }

        private PrefabPool FindPrefabPool(string prefabName)
        {
            return prefabPools.Find(pp => pp.prefab != null && pp.prefab.name == prefabName);
        }
    }
}
