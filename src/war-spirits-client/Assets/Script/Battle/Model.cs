/*
 * Wraps an instantiated prefab under an empty parent object and drives its Animator by hand. The
 * Animator is disabled and is stepped only by Update, while PlayAnimation restarts a state and
 * records it for IsLastPlayAnimationPlaying.
 */
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// 3DモデルとAnimatorを管理するクラス
    /// ローカル座標0.0f, 0.0fの位置が足下位置となるように作る
    /// </summary>
    public class Model
    {
        private Transform transform_;
        public Transform transform
        {
            get
            {
                return transform_;
            }
        }

        public bool visible
        {
            get
            {
                return transform_.gameObject.activeSelf;
            }
            set
            {
                transform_.gameObject.SetActive(value);
            }
        }

        private Animator animator_;
        private int last_play_animation_hash_;

        public Model(GameObject prefab, RuntimeAnimatorController animator_controller)
        {
            if (prefab != null)
            {
                // Callers move, show or hide this empty parent; with a null prefab nothing is
                // created and transform stays null.
                var parent_go = new GameObject(prefab.name);
                transform_ = parent_go.transform;

                var go = Object.Instantiate(prefab);
                go.name = prefab.name;
                Utility.FindSetShader(go.transform);

                animator_ = go.GetComponent<Animator>();

                if (animator_ != null)
                {
                    animator_.runtimeAnimatorController = animator_controller;
                    animator_.applyRootMotion = true;
                    animator_.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                    // Disabled so the Animator advances only through the explicit Update calls in
                    // this class.
                    animator_.enabled = false;
                }

                // worldPositionStays false keeps the prefab's local pose relative to the new
                // parent.
                go.transform.SetParent(transform_, false);
            }
        }

        public void PlayAnimation(string name)
        {
            var hash = Animator.StringToHash(name);

            if (animator_ != null)
            {
                var tr = animator_.transform;
                // Root motion moves the animated child, so its local transform is reset before
                // each new animation to keep it at the parent's origin.
                tr.localPosition = Vector3.zero;
                tr.localRotation = Quaternion.identity;
                tr.localScale = Vector3.one;

                if (animator_.runtimeAnimatorController != null)
                {
                    if (animator_.HasState(0, hash) == true)
                    {
                        // Names missing from layer 0 are ignored and leave the recorded state
                        // unchanged; Update(0) applies the new state at once, so the recorded hash
                        // belongs to it.
                        animator_.Play(name, 0, 0.0f);
                        animator_.Update(0.0f);
                        last_play_animation_hash_ = animator_.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    }
                }
            }
        }

        public bool IsLastPlayAnimationPlaying()
        {
            if (animator_ == null)
            {
                return false;
            }
            if (animator_.runtimeAnimatorController == null)
            {
                return false;
            }

            var info = animator_.GetCurrentAnimatorStateInfo(0);
            if (info.fullPathHash != last_play_animation_hash_)
            {
                return false;
            }

            // normalizedTime reaches 1 at the end of one pass, so a looping state counts as
            // finished after its first cycle.
            return info.normalizedTime < 1.0f;
        }

        public void Update(float delta_time)
        {
            if (animator_ != null)
            {
                if (animator_.runtimeAnimatorController != null)
                {
                    if (animator_.gameObject.activeInHierarchy == true)
                    {
                        animator_.Update(delta_time);
                    }
                }
            }
        }
    }
}
