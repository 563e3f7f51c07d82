// Stand-in for PathologicalGames' PoolManager: a SpawnPool component registers itself by pool name
// on Awake; Spawn instantiates or reuses a named prefab, active, under the pool or the given
// parent; Despawn deactivates an instance and moves it back under the pool for reuse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }

    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager() => Engine.Reset += Pools.Clear;
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<Transform> prefabs = new List<Transform>();
        private readonly List<(string prefab, Transform instance)> spawned = new List<(string, Transform)>();
        private readonly List<(string prefab, Transform instance)> despawned = new List<(string, Transform)>();

        private void Awake() => PoolManager.Pools[poolName] = this;

        public Transform Spawn(string prefabName) => Spawn(prefabName, null);

        public Transform Spawn(string prefabName, Transform parent)
        {
            var free = despawned.FirstOrDefault(d => d.prefab == prefabName && d.instance);
            Transform instance;
            if (free.instance != null)
            {
                despawned.Remove(free);
                instance = free.instance;
                instance.SetParent(parent ? parent : transform, false);
            }
            else
            {
                var prefab = prefabs.First(p => p.name == prefabName);
                instance = Instantiate(prefab, transform, false);
                instance.SetParent(parent ? parent : transform, false);
                instance.name = prefabName + (spawned.Count(s => s.prefab == prefabName) + despawned.Count(d => d.prefab == prefabName) + 1).ToString("000");
            }
            spawned.Add((prefabName, instance));
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            var entry = spawned.FirstOrDefault(s => s.instance == instance);
            // An instance this pool did not spawn, or one already despawned, is ignored silently
            // here; PoolManager logs an error for it.
            if (entry.instance == null) return;
            spawned.Remove(entry);
            despawned.Add(entry);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }
    }
}
