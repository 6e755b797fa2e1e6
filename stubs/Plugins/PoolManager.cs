// Stand-in for the PoolManager pooling package (PathologicalGames): named pools of reused prefab instances; not the package.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // Made on first use, and again once its root is gone (scene switch).
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    pool = new GameObject(poolName).AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    pools[poolName] = pool;
                }
                return pool;
            }
        }
    }

    // Sits on the pool's root object; instances come from the Resources prefab <pool name>/<prefab name>.
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public Transform Spawn(string prefabName)
        {
            GameObject prefab = Resources.Load<GameObject>(poolName + "/" + prefabName);
            if (prefab == null)
            {
                Debug.LogError("pool " + poolName + " has no prefab " + prefabName);
                return null;
            }
            despawned.RemoveAll(t => t == null);
            Transform inst = despawned.Find(t => t.name == prefabName);
            if (inst == null)
            {
                inst = Instantiate(prefab, transform).transform;
                inst.name = prefabName;
            }
            else
            {
                despawned.Remove(inst);
                inst.localPosition = prefab.transform.localPosition;
                inst.localRotation = prefab.transform.localRotation;
            }
            spawned.Add(inst);
            // This stub sends no OnSpawned message, and Despawn sends no OnDespawned, unlike
            // PoolManager, whose pools by default broadcast these messages to each instance they
            // spawn or despawn.
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            spawned.Remove(instance);
            if (!despawned.Contains(instance)) despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.parent = transform;
        }

        public void DespawnAll()
        {
            spawned.RemoveAll(t => t == null);
            foreach (Transform t in spawned.ToArray()) Despawn(t);
        }
    }
}
