/*
 * Shows a text sprite for a range compatibility result over a background that fades in, holds and
 * fades out. Initialize must store the updater before SetMessage, since the fade runs as a
 * coroutine on it. ResetMessage stops the fade and hides the whole object.
 */
using UnityEngine;
using System.Collections;
using Battle.Updater;

namespace Battle {
	namespace UI {
		public class RangeCompatibilityMessage : MonoBehaviour {
			[SerializeField]
			UISprite background_sprite_ = null;
			[SerializeField]
			UISprite text_sprite_ = null;
			[SerializeField]
			string even_sprite_name_ = null;
			[SerializeField]
			string critical_sprite_name_ = null;
			[SerializeField]
			string bad_sprite_name_ = null;
			[SerializeField]
			float fade_time_ = 0.0f;
			[SerializeField]
			float wait_time_ = 0.0f;

			CoroutineUpdater updater_ = null;
			Updater.Coroutine coroutine_ = null;

			public void Initialize(CoroutineUpdater updater) {
				updater_ = updater;
			}

			public void SetMessage(BattleDefinitions.RangeCompatibility compatibility) {
				gameObject.SetActive(true);
				// A compatibility value outside these three keeps whatever text sprite was set
				// before.
				switch (compatibility) {
					case BattleDefinitions.RangeCompatibility.kNormal:
						SetTextSpriteName(even_sprite_name_);
						break;
					case BattleDefinitions.RangeCompatibility.kWeak:
						SetTextSpriteName(critical_sprite_name_);
						break;
					case BattleDefinitions.RangeCompatibility.kResist:
						SetTextSpriteName(bad_sprite_name_);
						break;
				}
				StartAnimation();
			}

			public void ResetMessage() {
				StopAnimation();
				gameObject.SetActive(false);
			}

			void SetTextSpriteName(string sprite_name) {
				text_sprite_.spriteName = sprite_name;
				text_sprite_.MakePixelPerfect();
			}

			void StartAnimation() {
				// Stopping first means a repeated SetMessage restarts the fade instead of running
				// two coroutines on the same sprite.
				StopAnimation();
				coroutine_ = updater_.StartCoroutine(AnimationCoroutine());
			}

			void StopAnimation() {
				if (coroutine_ != null) {
					coroutine_.Stop();
					coroutine_ = null;
				}
			}

			/// <summary>
			/// Only the background fades; the text keeps its alpha. The total time is two fades
			/// plus the wait, so a fade of 0.2 and a wait of 1.0 take 1.4 seconds. The object stays
			/// active afterwards with the background at alpha 0.
			/// </summary>
			IEnumerator AnimationCoroutine() {
				background_sprite_.alpha = 0.0f;
				yield return CoroutineTimer.New(fade_time_, (a) => {
					background_sprite_.alpha = a;
				});
				yield return new CoroutineWait(wait_time_);
				yield return CoroutineTimer.New(fade_time_, (a) => {
					background_sprite_.alpha = 1.0f - a;
				});
				// Releases the stored handle so that a later StopAnimation finds nothing left to
				// stop.
				StopAnimation();
			}
		}
	}
}
