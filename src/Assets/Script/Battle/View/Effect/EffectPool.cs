/*
 * Keeps one pool of EffectObjects per registered name and a single list of the effects currently
 * spawned. Register validates a prefab and makes a pool whose factory builds objects under the
 * root transform. Spawn takes an object from that pool. Update drives every spawned effect through
 * the shared list, and each effect removes itself when it finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public class EffectPool {
        private Dictionary<string, ObjectPool<EffectObject>> dictionary_ = new Dictionary<string, ObjectPool<EffectObject>>();
        private LinkedList<EffectObject> spawned_list_ = new LinkedList<EffectObject>();

        /// <summary>
        /// Read by the pool factory when each object is created, so set it before the first Spawn.
        /// Changing it later only affects objects created afterwards.
        /// </summary>
        private Transform root_transform_;

        public EffectPool() {}

        public void SetRootTransform(Transform trans) {
            root_transform_ = trans;
        }

        /// <summary>
        /// A duplicate name only logs a warning and keeps the first prefab. A prefab that fails
        /// validation gets no pool, so Spawn returns null for that name.
        /// </summary>
        public void Register(string name, GameObject prefab) {
            var registered = dictionary_.ContainsKey(name);
            if (!registered) {
                if (EffectObject.Validation(prefab)) {
                    var pool = PoolObject<EffectObject>.CreateObjectPool<EffectObject>(() => { return EffectObject.Create(prefab, root_transform_, spawned_list_); });
                    dictionary_.Add(name, pool);
                }
                else {
                    Debug.LogError(name + ": validation result invalid.");
                }
            }
            else {
                Debug.LogWarning(name + " is registered.");
            }
        }

        public bool IsRegistered(string name) {
            return dictionary_.ContainsKey(name);
        }

        public EffectObject Spawn(string name) {
            ObjectPool<EffectObject> pool;
            dictionary_.TryGetValue(name, out pool);
            // An unknown name gives null rather than an exception.
            return (pool == null) ? null : pool.Spawn();
        }

        public void Update(float delta_time) {
            var node = spawned_list_.First;
            while (node != null) {
                var next_node = node;
                // The next node is saved before Update runs, because Update can despawn the effect
                // and unlink the current node.
                node = node.Next;
                next_node.Value.Update(delta_time);
            }
        }

        /// <summary>
        /// The dictionary is dropped, so the pool must not be used after this call. The null check
        /// makes a second Dispose do nothing.
        /// </summary>
        public void Dispose() {
            if (dictionary_ != null) {
                foreach (var pool in dictionary_.Values) {
                    pool.Dispose();
                }
                dictionary_ = null;
            }
        }
    }
}
