/*
 * Plays a one-shot effect built from a prefab under this object: CreateEffect makes and hides a
 * single instance, and Play runs a coroutine that shows it for its animation's length. The stored
 * callback fires when the coroutine ends or when a click skips it. CreateEffect must have
 * succeeded before Play, because the coroutine uses the instance directly.
 */
using UnityEngine;
using System.Collections;
using System;

public class FeverTimeEffect : MonoBehaviour
{
    private GameObject effect_;
    private Animator animator_;
    private IEnumerator enumerator_;
    private Action end_callback_;

    private bool skip_enable_;

    public void CreateEffect(GameObject prefab)
    {
        // An existing instance or a null prefab leaves things unchanged, so repeated calls keep
        // the first instance.
        if(effect_ != null || prefab == null)
            return;
        
        effect_ = GameObject.Instantiate(prefab) as GameObject;
        animator_ = effect_.GetComponent<Animator>();
        Transform trans = effect_.transform;
        trans.SetParent(transform, false);

        // エフェクトの位置などを再設定.
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        // シェーダーを再設定.
        var list = effect_.GetComponentsInChildren<Renderer>(true);
        Utility.FindSetShader(trans);

        for (int i = 0; i < list.Length; ++i) {
            for (int j = 0; j < list[i].materials.Length; ++j) {
                list[i].materials[j].renderQueue = 3100;
            }
        }

        effect_.SetActive(false);
    }

    public void Play(Action end_callback)
    {
        end_callback_ = end_callback;
        enumerator_ = PlayInner();
        StartCoroutine(enumerator_);
    }

    private IEnumerator PlayInner()
    {
        skip_enable_ = false;

        // エフェクト開始.
        effect_.SetActive(true);

        // アニメーションが登録されていたら流す
        if(animator_ != null){
            GameSystem.instance.cri_manager.PlaySE("common_se","slash_l");
            yield return new WaitForSeconds(0.1f);
            // The 0.1s already waited is subtracted, so a 1.5s state waits 1.4s more; skipping is
            // allowed only during that remainder.
            float wait_time = animator_.GetCurrentAnimatorStateInfo(0).length - 0.1f;
            if(wait_time > 0f){
                skip_enable_ = true;
                yield return new WaitForSeconds(wait_time);
            }
        }

        effect_.SetActive(false);

        enumerator_ = null;
        EndCallback();
    }

    private void EndCallback()
    {
        // Clearing the callback after the call keeps a later skip or end from firing it twice.
        if(end_callback_ != null){
            end_callback_();
            end_callback_ = null;
        }

        skip_enable_ = false;
    }

    // スキップ.
    private void OnClick()
    {
        if(skip_enable_ == false){
            return;
        }

        if(enumerator_ != null){
            StopCoroutine(enumerator_);
            enumerator_ = null;

            EndCallback();
        }
    }
}
