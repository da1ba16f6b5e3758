/*
 * Slides a sprite text in as horizontal strips. On first play the text sprite is hidden and
 * replaced by one clipped copy per entry of divide_offsets_, each drawing its own band of the
 * image. Over 0.5 seconds each strip moves from its offset to zero, the backgrounds cross-fade and
 * the flash squeezes flat. The animation then waits time_ seconds, or until the object is
 * deactivated when time_ is negative.
 */
using System.Collections;
using UnityEngine;

using Battle.Updater;

namespace Battle.UI.AnimationObject {
  public class TextDivideAnimation : Base {
    private ClippedSprite[] divided_texts_ = null;

    [SerializeField]
    private UISprite background_0_ = null;
    [SerializeField]
    private UISprite background_1_ = null;
    [SerializeField]
    private UISprite text_ = null;
    [SerializeField]
    private float[] divide_offsets_ = null;
    [SerializeField]
    private UISprite flash_ = null;
    [SerializeField]
    private float time_ = 0.0f;

    protected override IEnumerator MainCoroutine() {
      // Strips are built only once and reused on later plays. With no offsets the original text
      // stays visible and nothing slides.
      if(divided_texts_ == null && divide_offsets_.Length > 0) {
        text_.enabled = false;
        float height_size = 1.0f / divide_offsets_.Length;
        divided_texts_ = new ClippedSprite[divide_offsets_.Length];
        float y = 0.0f;
        for(int i=0; i<divided_texts_.Length; ++i) {
          var divided_text = NGUITools.AddWidget<ClippedSprite>(text_.gameObject, text_.depth);
          divided_texts_[i] = divided_text;
          divided_text.gameObject.name = text_.gameObject.name + i;
          divided_text.atlas = text_.atlas;
          divided_text.sprite_name = text_.spriteName;
          divided_text.SetDimensions(text_.width, text_.height);
          // With four offsets each strip covers a quarter of the height: 0 to 0.25, 0.25 to 0.5,
          // and so on.
          divided_text.drawRegion = new Vector4(0.0f, y, 1.0f, y + height_size);
          y += height_size;
        }
      }

      yield return null;

      background_0_.alpha = 1.0f;
      background_1_.alpha = 0.0f;
      var flash_trans = flash_.transform;
      flash_trans.localScale = Vector3.one;

      yield return StartSubCoroutine(CoroutineTimer.New(0.5f, (a) => {
        background_0_.alpha =  1.0f - a;
        background_1_.alpha =  a;
        if(divided_texts_ != null) {
          for(int i=0; i<divided_texts_.Length; ++i) {
            // A strip with offset 40 sits at x 30 when a is 0.25.
            divided_texts_[i].transform.localPosition = new Vector3(Mathf.Lerp(divide_offsets_[i], 0.0f, a), 0.0f, 0.0f);
          }
        }
        flash_trans.localScale = new Vector3(1.0f, 1.0f - a, 1.0f);
      }));

      // A negative time_ means hold until something deactivates the object.
      if(time_ >= 0.0f) {
        yield return new CoroutineWait(time_);
      } else {
        while(gameObject.activeSelf) {
          yield return null;
        }
      }
      StopAnimation();
    }
  }
}
