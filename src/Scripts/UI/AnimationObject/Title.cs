/*
 * Plays a title sequence. The emblem rises 200 units while fading to 0.4 alpha, then squeezes to
 * zero width and widens back. The text then appears with a glow that fades in and out, and two
 * noise sprites flicker in turn. After a pause the emblem and text are hidden and a blur sprite
 * flashes for 0.1 seconds. The steps are chained through sub coroutines and CoroutineWait delays,
 * and WaitSubCoroutines holds the sequence until the tracked effects stop running.
 */
using System.Collections;
using UnityEngine;

using Battle.Updater;

namespace Battle.UI.AnimationObject {
  public class Title : Base {
    [SerializeField]
    private Transform emblem_root_ = null;
    [SerializeField]
    private UISprite emblem_ = null;
    [SerializeField]
    private UISprite noize_ = null;
    [SerializeField]
    private UISprite noize2_ = null;
    [SerializeField]
    private UISprite text_ = null;
    [SerializeField]
    private UISprite text_effect_ = null;
    [SerializeField]
    private UISprite blur_ = null;

    protected override IEnumerator MainCoroutine() {
      // Hides each assigned part before the first frame, so none shows until its own step enables
      // it.
      if(emblem_ != null) {
        emblem_.gameObject.SetActive(false);
      }
      if(noize_ != null) {
        noize_.gameObject.SetActive(false);
      }
      if(noize2_ != null) {
        noize2_.gameObject.SetActive(false);
      }
      if(text_ != null) {
        text_.gameObject.SetActive(false);
      }
      if(text_effect_ != null) {
        text_effect_.gameObject.SetActive(false);
      }
      if(blur_ != null) {
        blur_.gameObject.SetActive(false);
      }

      yield return null;

      var start_emblem_position = new Vector3(0.0f, -200.0f, 0.0f);
      var end_emblem_position = new Vector3(0.0f, 0.0f, 0.0f);
      var start_alpha = 0.0f;
      var end_alpha = 0.4f;

      emblem_root_.localPosition = start_emblem_position;
      emblem_root_.localScale = Vector3.one;
      if(emblem_ != null) {
        emblem_.color = new Color(1.0f, 1.0f, 1.0f, start_alpha);
        emblem_.gameObject.SetActive(true);
      }

      yield return StartSubCoroutine(CoroutineTimer.New(0.3f, (a) => {
        emblem_root_.localPosition = Vector3.Lerp(start_emblem_position, end_emblem_position, a);
        if(emblem_ != null) {
          emblem_.alpha = Mathf.Lerp(start_alpha, end_alpha, a);
        }
      }));

      // Sets the final position directly rather than relying on the last timer step.
      emblem_root_.localPosition = end_emblem_position;

      // The emblem closes horizontally here. The next timer is started without yielding, so the
      // reopening runs alongside the text reveal.
      yield return StartSubCoroutine(CoroutineTimer.New(0.4f, (a) => {
        emblem_root_.localScale = new Vector3(1.0f - a, 1.0f, 1.0f);
      }));
      StartSubCoroutine(CoroutineTimer.New(0.4f, (a) => {
        emblem_root_.localScale = new Vector3(a, 1.0f, 1.0f);
      }));

      text_.gameObject.SetActive(true);
      text_effect_.alpha = 0.0f;
      text_effect_.gameObject.SetActive(true);
      StartSubCoroutine(CoroutineTimer.New(0.4f, (a) => {
        text_effect_.alpha = a;
      }, () => {
        StartSubCoroutine(CoroutineTimer.New(0.4f, (a) => {
          text_effect_.alpha = 1.0f - a;
        }, () => {
          text_effect_.gameObject.SetActive(false);
        }));
      }));

      // These waits space the flickers: noize2_ for 0.1 seconds, then noize_ for 0.2, then noize2_
      // again for 0.1.
      yield return new CoroutineWait(0.5f);
      if(noize2_ != null) {
        noize2_.alpha = 1.0f;
        noize2_.gameObject.SetActive(true);
        StartSubCoroutine(CoroutineTimer.New(0.1f, (a) => {
          noize2_.alpha = 1.0f - a;
        }, () => {
          noize2_.gameObject.SetActive(false);
        }));
      }

      yield return new CoroutineWait(0.1f);
      if(noize_ != null) {
        noize_.alpha = 1.0f;
        noize_.gameObject.SetActive(true);
        StartSubCoroutine(CoroutineTimer.New(0.2f, (a) => {
          noize_.alpha = 1.0f - a;
        }, () => {
          noize_.gameObject.SetActive(false);
        }));
      }

      yield return new CoroutineWait(0.1f);
      if(noize2_ != null) {
        noize2_.alpha = 1.0f;
        noize2_.gameObject.SetActive(true);
        StartSubCoroutine(CoroutineTimer.New(0.1f, (a) => {
          noize2_.alpha = 1.0f - a;
        }, () => {
          noize2_.gameObject.SetActive(false);
        }));
      }

      // Holds until the tracked sub coroutines have stopped running.
      yield return WaitSubCoroutines();

      yield return new CoroutineWait(0.5f);

      if(emblem_ != null) {
        emblem_.gameObject.SetActive(false);
      }
      if(text_ != null) {
        text_.gameObject.SetActive(false);
      }
      // The blur is the last beat, shown alone for 0.1 seconds before the animation stops itself.
      if(blur_ != null) {
        blur_.gameObject.SetActive(true);
      }

      yield return new CoroutineWait(0.1f);

      if(blur_ != null) {
        blur_.gameObject.SetActive(false);
      }

      StopAnimation();
    }
  }
}
