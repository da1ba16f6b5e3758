/*
 * A pooled sprite that marks the slice lost from the armor gauge. Create builds it under the pool
 * object with the gauge's atlas, sprite, pivot and size, one depth above the gauge. Set places it
 * over the gauge, trims it to the lost range and starts the animation. The animation slides it 50
 * units down and fades it out over 0.5 seconds, then returns it to the pool. OnDespawn stops any
 * running animation and hides the sprite.
 */
using UnityEngine;
using System.Collections;
using Battle.Updater;

namespace Battle {
	namespace UI {
		public class PartyArmorGaugeDrop : PoolObject<PartyArmorGaugeDrop> {
			UISprite sprite_ = null;
			Updater.Coroutine coroutine_ = null;

			public override void OnSpawn() {
				sprite_.gameObject.SetActive(true);
			}
			public override void OnDespawn() {
				if (coroutine_ != null) {
					coroutine_.Stop();
					coroutine_ = null;
				}
				sprite_.gameObject.SetActive(false);
			}
			public override void DestroyInstance() {
				Object.Destroy(sprite_.gameObject);
				sprite_ = null;
			}

			public void Set(Vector3 position, float value0, float value1, CoroutineUpdater updater) {
				sprite_.transform.position = position;
				// The draw region is measured as 1 minus each value. For example, going from 0.8
				// to 0.5 gives a region from 0.2 to 0.5. The swap keeps begin at or below end
				// whichever order the values arrive in.
				float begin_value = Mathf.Clamp01(1.0f - value0);
				float end_value = Mathf.Clamp01(1.0f - value1);
				if (begin_value > end_value) {
					var tmp = begin_value;
					begin_value = end_value;
					end_value = tmp;
				}
				sprite_.drawRegion = new Vector4(begin_value, 0.0f, end_value, 1.0f);
				sprite_.color = Color.white;
				// The handle is kept so that OnDespawn can stop the animation if the drop is
				// despawned early.
				coroutine_ = updater.StartCoroutine(MainCoroutine());
			}

			IEnumerator MainCoroutine() {
				const float kTime = 0.5f;
				var trans = sprite_.transform;
				var start_position = trans.localPosition;
				var end_position = start_position + new Vector3(0.0f, -50.0f, 0.0f);
				var start_color = sprite_.color;
				var end_color = start_color;
				end_color.a = 0.0f;
				// The timer's progress value a drives both lerps together, moving the sprite
				// toward end_position and its alpha toward zero.
				yield return CoroutineTimer.New(kTime, (a) => {
					trans.localPosition = Vector3.Lerp(start_position, end_position, a);
					sprite_.color = Color.Lerp(start_color, end_color, a);
				});
				Despawn();
			}

			public static PartyArmorGaugeDrop Create(GameObject parent, UISprite original_gauge) {
				var drop = new PartyArmorGaugeDrop();

				var sprite = NGUITools.AddSprite(parent, original_gauge.atlas, original_gauge.spriteName, original_gauge.depth + 1);
				drop.sprite_ = sprite;
				sprite.pivot = original_gauge.pivot;
				sprite.SetDimensions(original_gauge.width, original_gauge.height);

				return drop;
			}
		}
	}
}
