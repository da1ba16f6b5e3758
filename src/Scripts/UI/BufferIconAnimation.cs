/*
 * Pooled flying icon for a newly added buffer effect. It fades out its two effect sprites, waits,
 * fades out the icon and then despawns itself. The callback given to StartAnimation is invoked
 * once from StopAnimation. StopAnimation runs on a restart, from OnDespawn, and whenever the owner
 * stops the icon.
 */
using System;
using System.Collections;
using UnityEngine;

using Battle.Updater;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI {
  public class BufferIconAnimation : MonoBehaviour, PoolObjectInterface<BufferIconAnimation> {
    private PoolObjectData<BufferIconAnimation> data_ = new PoolObjectData<BufferIconAnimation>();
    private Coroutine coroutine_ = null;
    private Action callback_ = null;

    [SerializeField]
    private UISprite icon_ = null;
    [SerializeField]
    private UISprite effect_ = null;
    [SerializeField]
    private UISprite effect2_ = null;
    [SerializeField]
    private float fadein_time_ = 0.0f;
    [SerializeField]
    private float wait_time_ = 0.0f;
    [SerializeField]
    private float fadeout_time_ = 0.0f;

    public PoolObjectData<BufferIconAnimation> pool_object_data { get { return data_; } }
    public void Despawn() { pool_object_data.Despawn(); }
    public void OnSpawn() {
      gameObject.SetActive(true);
    }
    public void OnDespawn() {
      StopAnimation();
      gameObject.SetActive(false);
    }
    public void DestroyInstance() { Destroy(gameObject); }

    public void SetSpriteName(string sprite_name) {
      icon_.spriteName = sprite_name;
    }

    public Coroutine StartAnimation(CoroutineUpdater updater, Action callback) {
      StopAnimation();

      callback_ = callback;

      // Restores full alpha because a previous run left the sprites faded out.
      icon_.color = Color.white;
      effect_.color = Color.white;
      effect2_.color = Color.white;

      coroutine_ = updater.StartCoroutine(AnimationCoroutine());
      return coroutine_;
    }

    public void StopAnimation() {
      if(coroutine_ != null) {
        coroutine_.Stop();
        coroutine_ = null;
      }
      if(callback_ != null) {
        // The field is cleared before the call, so a callback that re-enters StopAnimation does
        // not run a second time.
        var local_callback = callback_;
        callback_ = null;
        local_callback();
      }
    }

    private IEnumerator AnimationCoroutine() {
      // fadein_time_ times the fade of the effect sprites from 1 to 0. The icon itself stays
      // opaque until the later fade.
      yield return CoroutineTimer.New(fadein_time_, (a) => {
        effect_.alpha = 1.0f - a;
        effect2_.alpha = 1.0f - a;
      });
      yield return new CoroutineWait(wait_time_);
      yield return CoroutineTimer.New(fadeout_time_, (a) => {
        icon_.alpha = 1.0f - a;
      });
      // Returns the object to its pool once the icon has fully faded.
      Despawn();
    }
  }
}
