/*
 * Shows the loss banner: the mask starts fully opaque and fades to clear over 0.3 seconds. The
 * animation then holds until the object is deactivated, and StopAnimation clears up its
 * coroutines.
 */
using System.Collections;
using UnityEngine;

using Battle.Updater;

namespace Battle.UI.AnimationObject {
  public class ResultLose : Base {
    [SerializeField]
    private UISprite sprite_ = null;
    [SerializeField]
    private UISprite mask_ = null;

    protected override IEnumerator MainCoroutine() {
      mask_.alpha = 1.0f;

      yield return null;

      yield return StartSubCoroutine(CoroutineTimer.New(0.3f, (a) => {
        mask_.alpha =  1.0f - a;
      }));
      yield return WaitSubCoroutines();

      while(gameObject.activeSelf) {
        yield return null;
      }
      StopAnimation();
    }
  }
}
