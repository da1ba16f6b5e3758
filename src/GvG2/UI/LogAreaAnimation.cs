/*
 * Each time the object is enabled, shows the log area fully opaque at its start position and waits
 * wait_time_. It then fades it out while sliding it to animation_position_ over animation_time_,
 * and finally deactivates itself.
 */
using System.Collections;
using UnityEngine;

namespace GvG2.UI {
  public class LogAreaAnimation : MonoBehaviour {
    [SerializeField] UIWidget widget_;
    [SerializeField] float wait_time_;
    [SerializeField] float animation_time_;
    [SerializeField] Vector3 animation_position_;

    IEnumerator coroutine_;

    void OnEnable() {
      coroutine_ = MainCoroutine();
      StartCoroutine(coroutine_);
    }

    void OnDisable() {
      if (coroutine_ != null) {
        StopCoroutine(coroutine_);
      }
    }

    IEnumerator MainCoroutine() {
      Animate(0.0f);
      yield return new WaitForSeconds(wait_time_);
      yield return TimeCoroutine(Animate, animation_time_);

      // Cleared before deactivating, so OnDisable does not stop the coroutine that is still
      // running.
      coroutine_ = null;
      gameObject.SetActive(false);
      yield return null;
    }

    IEnumerator TimeCoroutine(System.Action<float> action, float time) {
      float timer = 0;
      while (timer < time) {
        action(timer / time);
        timer += Time.deltaTime;
        yield return null;
      }
      // The final call at 1 makes the end state exact when the last frame overshoots, or when time
      // is zero and the loop never runs.
      action(1.0f);
    }

    void Animate(float t) {
      widget_.alpha = Mathf.Lerp(1.0f, 0.0f, t);
      transform.localPosition = Vector3.Lerp(Vector3.zero, animation_position_, t);
    }

  }
}
