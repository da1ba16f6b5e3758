/*
 * Drives a touch prompt with two NGUI alpha tweens. play restarts the fade-out tween and shows it.
 * onFinishFadeOut hides it and starts the loop tween from its beginning. stop hides and disables
 * both, leaving fade-out at alpha 0 and loop at alpha 1.
 */
using UnityEngine;

namespace Title {
	public class TouchNaviController : MonoBehaviour {

		#region MEMBERS
		[SerializeField] TweenAlpha fadeout_alpha_;
		[SerializeField] TweenAlpha loop_alpha_;
		#endregion


		#region EVENT_HANDLER

		public void play() {
			fadeout_alpha_.ResetToBeginning();
			fadeout_alpha_.PlayForward();
			fadeout_alpha_.gameObject.SetActive(true);
		}

		public void stop() {
			fadeout_alpha_.gameObject.SetActive(false);
			fadeout_alpha_.value = 0.0f;
			fadeout_alpha_.enabled = false;

			loop_alpha_.gameObject.SetActive(false);
			loop_alpha_.value = 1.0f;
			loop_alpha_.enabled = false;
		}

		public void onFinishFadeOut() {
			fadeout_alpha_.gameObject.SetActive(false);

			loop_alpha_.value = 1.0f;
			loop_alpha_.tweenFactor = 1.0f;
			loop_alpha_.PlayForward();
			loop_alpha_.ResetToBeginning();
			loop_alpha_.gameObject.SetActive(true);
		}

		#endregion

	}
}
