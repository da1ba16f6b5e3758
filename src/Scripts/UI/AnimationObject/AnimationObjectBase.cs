/*
 * Runs UI animations as coroutines on a shared CoroutineUpdater instead of Unity's own scheduler.
 * StartAnimation stops any earlier run, creates a fresh sub coroutine list, starts the subclass's
 * MainCoroutine and activates the object. The main coroutine launches tracked sub coroutines
 * through StartSubCoroutine and can wait on them with WaitSubCoroutines. StopAnimation stops every
 * tracked coroutine, then the main one, and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Battle.Updater;
using Coroutine = Battle.Updater.Coroutine;
using YieldInstruction = Battle.Updater.YieldInstruction;

namespace Battle.UI.AnimationObject {
  public abstract class Base : MonoBehaviour {
    /// <summary>
    /// Walks the sub coroutine list in order and skips each coroutine whose running flag is false.
    /// An empty list leaves nothing to wait on.
    /// </summary>
    protected class CoroutinesWaiter : YieldInstruction {
      private IEnumerator<Coroutine> enumerator_ = null;

      public CoroutinesWaiter(IEnumerator<Coroutine> enumerator) {
        enumerator_ = enumerator;
        if(enumerator_ != null && !enumerator_.MoveNext()) {
          enumerator_ = null;
        }
        MoveNext();
      }

      /// <summary>
      /// Returns true while the current coroutine still runs. Finished ones are skipped in a loop,
      /// and once the list is used up the enumerator is dropped so later calls return false.
      /// </summary>
      public override bool MoveNext() {
        var flag = (enumerator_ != null);
        while(flag && !enumerator_.Current.running) {
          flag = enumerator_.MoveNext();
          if(!flag) {
            enumerator_ = null;
          }
        }
        return flag;
      }
    }

    private CoroutineUpdater updater_ = null;
    private Coroutine main_coroutine_ = null;
    private List<Coroutine> sub_coroutine_list_ = null;

    protected abstract IEnumerator MainCoroutine();

    public bool is_animation_running { get { return main_coroutine_ != null; } }

    public void StartAnimation(CoroutineUpdater updater) {
      StopAnimation();
      updater_ = updater;
      sub_coroutine_list_ = new List<Coroutine>();
      var enumerator = MainCoroutine();
      main_coroutine_ = updater.StartCoroutine(enumerator);
      // Advances the enumerator once here, so the subclass code before its first yield runs before
      // the object is activated.
      enumerator.MoveNext();
      gameObject.SetActive(true);
    }

    public void StopAnimation() {
      if(sub_coroutine_list_ != null) {
        foreach(var coroutine in sub_coroutine_list_) {
          coroutine.Stop();
        }
        sub_coroutine_list_ = null;
      }
      if(main_coroutine_ != null) {
        main_coroutine_.Stop();
        main_coroutine_ = null;
      }
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the updater and the list set by StartAnimation, so StartAnimation must have run first.
    /// </summary>
    protected Coroutine StartSubCoroutine(IEnumerator enumerator) {
      var coroutine = updater_.StartCoroutine(enumerator);
      sub_coroutine_list_.Add(coroutine);
      return coroutine;
    }

    protected YieldInstruction WaitSubCoroutines() {
      return new CoroutinesWaiter(sub_coroutine_list_.GetEnumerator());
    }
  }
}
