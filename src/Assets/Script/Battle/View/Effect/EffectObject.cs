/*
 * Wraps one instantiated effect prefab so it can be pooled and driven by hand instead of by
 * Unity's own update. Create instantiates the prefab, collects every ParticleSystem and Animator
 * in its hierarchy, and disables the animators so they only advance through Update. OnSpawn links
 * the object into the list shared with EffectPool and activates it. EffectPool.Update calls Update
 * each frame until every active component has finished. The object then despawns, which unlinks
 * it, restores its transform and deactivates it for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public class EffectObject : PoolObject<EffectObject> {
        /// <summary>
        /// Shared with the owning EffectPool and with every other object it creates; node_ belongs
        /// to this object only, so adding and removing it needs no search.
        /// </summary>
        private LinkedList<EffectObject> list_;
        private LinkedListNode<EffectObject> node_;
        private GameObject obj_;
        private Transform transform_;
        private Transform parent_;

        private ParticleSystem[] particle_systems_;
        private Animator[] animators_;

        /// <summary>
        /// Private, so instances come only from Create, which also fills in the GameObject and
        /// component arrays.
        /// </summary>
        private EffectObject(LinkedList<EffectObject> list) {
            list_ = list;
            node_ = new LinkedListNode<EffectObject>(this);
        }

        public Transform transform {
            get { return transform_; }
        }

        /// <summary>
        /// The same node is added on each spawn, so every spawn must be matched by a despawn before
        /// the next one.
        /// </summary>
        public override void OnSpawn() {
            list_.AddLast(node_);
            obj_.SetActive(true);
            Reset();
        }

        public override void OnDespawn() {
            ResetTransform();
            list_.Remove(node_);
            obj_.SetActive(false);
        }

        public override void DestroyInstance() {
            GameObject.Destroy(obj_);
        }

        /// <summary>
        /// Advances every active particle system and animator by delta_time, then despawns when
        /// none of them is still running. A particle system counts as running while its time is
        /// below its duration or it still has particles. An animator counts as running while its
        /// layer 0 state loops or has normalizedTime below 1. For example, time 2.0 with duration
        /// 2.0 and zero particles counts as finished, while a looping animator keeps the effect
        /// alive forever. If every component is inactive, the effect despawns on its first update.
        /// </summary>
        public void Update(float delta_time) {
            bool expired = true;
            for (int i = 0; i < particle_systems_.Length; i++) {
                var particle_system = particle_systems_[i];
                if (particle_system.gameObject.activeInHierarchy) {    // 非アクティブなものはスキップ
                    particle_system.Simulate(delta_time, false, false);
                    // Once one component is found running, the check is skipped but the remaining
                    // components still get simulated.
                    if (expired) {
                        if (particle_system.time < particle_system.duration || particle_system.particleCount > 0) {
                            expired = false;
                        }
                    }
                }
            }

            for (int i = 0; i < animators_.Length; i++) {
                var animator = animators_[i];
                if (animator.gameObject.activeInHierarchy) {    // 非アクティブなものはスキップ
                    animator.Update(delta_time);
                    if (expired) {
                        var state = animators_[i].GetCurrentAnimatorStateInfo(0);
                        if (state.loop || state.normalizedTime < 1.0f) {
                            expired = false;
                        }
                    }
                }
            }

            if (expired) {
                // This runs while EffectPool.Update is walking the list; that loop has already
                // taken the next node, so removing this one is harmless.
                Despawn();
            }
        }

        /// <summary>
        /// Restarts the particle systems at time zero without advancing them. The animators are
        /// toggled off and on so their state starts from the beginning again.
        /// </summary>
        public void Reset() {
            for (int i = 0; i < particle_systems_.Length; i++) {
                var particle_system = particle_systems_[i];
                particle_system.Simulate(0.0f, false, true);
            }
            for (int i = 0; i < animators_.Length; i++) {
                var animator = animators_[i];
                var obj = animator.gameObject;
                if (obj.activeSelf) {   // Animatorはアクティブじゃないと正しく初期化されない
                    obj.SetActive(false);
                    obj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The component arrays are built once here and reused for every later spawn of this
        /// instance.
        /// </summary>
        private void Initailize(GameObject obj) {
            obj_ = obj;
            transform_ = obj_.transform;

            var particle_system_list = new List<ParticleSystem>();
            var animator_list = new List<Animator>();
            EnumerateEffectComponents(obj_.transform, particle_system_list, animator_list);
            particle_systems_ = particle_system_list.ToArray();
            animators_ = animator_list.ToArray();
        }

        /// <summary>
        /// Reattaches the effect to parent_ with local coordinates, because worldPositionStays is
        /// false, and clears position, rotation and scale. This way a reused effect does not keep
        /// changes a caller made while it was spawned.
        /// </summary>
        private void ResetTransform() {
            transform_.SetParent(parent_, false);
            transform_.localPosition = Vector3.zero;
            transform_.localRotation = Quaternion.identity;
            transform_.localScale = Vector3.one;
        }

        /// <summary>
        /// parent_ must be set before ResetTransform, because ResetTransform reparents to it. The
        /// name is copied so the instance does not carry Unity's "(Clone)" suffix.
        /// </summary>
        public static EffectObject Create(GameObject prefab, Transform parent, LinkedList<EffectObject> list) {
            var obj = new EffectObject(list);
            var game_object = UnityEngine.Object.Instantiate<GameObject>(prefab);
            game_object.name = prefab.name;
            obj.Initailize(game_object);
            obj.parent_ = parent;
            obj.ResetTransform();
            return obj;
        }

        public static bool Validation(GameObject prefab) {
            return ValidationTransform(prefab.transform);
        }

        /// <summary>
        /// Walks the hierarchy depth first and stops at the first Animator that has no controller.
        /// It logs that object's name and returns false.
        /// </summary>
        private static bool ValidationTransform(Transform trans) {
            var animator = trans.GetComponent<Animator>();
            if (animator != null && animator.runtimeAnimatorController == null) {
                Debug.LogError("Validation error in " + trans.gameObject.name);
                return false;
            }
            foreach (Transform child in trans) {
                if (!ValidationTransform(child)) return false;
            }
            return true;
        }

        /// <summary>
        /// Collects the effect components in pre-order, the parent before its children. An object
        /// that holds both components is added to both lists.
        /// </summary>
        private static void EnumerateEffectComponents(Transform trans, List<ParticleSystem> particle_system_list, List<Animator> animator_list) {
            var particle_system = trans.GetComponent<ParticleSystem>();
            if (particle_system != null) {
                // Resets the particle system to time zero at load time so it starts from the
                // beginning.
                particle_system.Simulate(0.0f, false, true);
                particle_system_list.Add(particle_system);            
            }
            var animator = trans.GetComponent<Animator>();
            if (animator != null) {
                // Animatorはシングルスレッド以外で動かすのが難しそうなのでオフにする
                animator.enabled = false;
                animator_list.Add(animator);
            }

            foreach (Transform child in trans) {
                EnumerateEffectComponents(child, particle_system_list, animator_list);
            }
        }
    }
}
