/*
 * Drives a popup's open and close animation as coroutines. PopupActionCoroutine shows the object,
 * scales it from closeSize to openSize and runs the optional popupOpenedCoroutine. It then waits
 * until closePopup becomes true, scales the object back down and hides it. Its finally blocks
 * restore the background, the close button and the object, and call the callback, also when the
 * iterator is disposed before it ends.
 */
using System.Collections;
using UnityEngine;

namespace Gacha2.UI
{
	/// <summary>
	/// ポップアップの開閉の動き（Popup の残り）
	/// </summary>
	public partial class Popup
	{
		/// <summary>
		/// 開いて、閉じるまで待ち、閉じる
		/// </summary>
		private IEnumerator PopupActionCoroutine( GameObject obj, System.Action callback )
		{
			// The flag is reset first so a close request left over from the last opening does not
			// end this one at once.
			this.closePopup = false;
			obj.SetActive(true);
			yield return this.StartCoroutine(this.ScaleAction(obj, this.closeSize, this.openSize));
			if ( this.popupOpenedCoroutine != null )
			{
				yield return this.StartCoroutine(this.popupOpenedCoroutine());
			}
			try
			{
				this.popUpBG.SetActive(true);
				this.closeProbabilityTableButton.gameObject.SetActive(true);
				try
				{
					do
					{
						yield return null;
					}
					while ( !this.closePopup );
				}
				finally
				{
					// The background and close button are hidden before shrinking starts, so they
					// do not stay up during the close animation.
					this.popUpBG.SetActive(false);
					this.closeProbabilityTableButton.gameObject.SetActive(false);
				}
				yield return this.StartCoroutine(this.ScaleAction(obj, this.openSize, this.closeSize));
			}
			finally
			{
				obj.SetActive(false);
				GameSystem.instance.android_backkey.Reset();
				if ( callback != null ) callback();
			}
		}

		private IEnumerator ScaleAction( GameObject obj, Vector3 from, Vector3 to )
		{
			LTDescr tween = null;
			try
			{
				tween = LeanTween.scale(obj, to, popupActionTime).setFrom(from).setEase(LeanTweenType.linear);
				// Waits one frame at a time until the tween's elapsed time passes its duration.
				while ( tween.passed <= tween.time )
				{
					yield return null;
				}
				// Clearing tween after a full run keeps the finally block from cancelling a tween
				// that has already finished.
				tween = null;
			}
			finally
			{
				// 開閉中に止められた場合の後始末
				if ( tween != null )
				{
					LeanTween.cancel(tween.id);
				}
			}
		}
	}
}
