/*
 * Plays a looping two-layer glow with LeanTween timers. StartEffect fades effect0_ in over 0.4s.
 * At 0.5s it shows effect1_ at full alpha and scales it to 1.75 over 1s while fading effect0_ out,
 * at 1s it fades effect1_ out over 0.5s, and at 1.8s it calls itself again. Each delayed callback
 * checks this != null, so destroying the component ends the loop.
 */
using UnityEngine;

namespace TreasureChest
{
	/// <summary>
	/// 地域開放エフェクト.
	/// </summary>
	public class AreaOpenEffect : MonoBehaviour
	{
		/// <summary>
		/// エフェクト1
		/// </summary>
		[SerializeField] private UISprite effect0_ = null;

		/// <summary>
		/// エフェクト2
		/// </summary>
		[SerializeField] private UISprite effect1_ = null;

		/// <summary>
		/// エフェクトの開始.
		/// </summary>
		public void StartEffect()
		{
			// エフェクト1
			LeanTween.value(this.effect0_.gameObject, ChangeAlphaEffect0, 0f, 1f, 0.4f);

			// エフェクト2
			LeanTween.delayedCall(0.5f, () => {
				// まだ、画面上に出ている時のみ表示する
				if (this != null) {
					this.effect1_.gameObject.SetActive(true);
					// Scale and alpha are reset every cycle because the previous cycle left
					// effect1_ at 1.75 scale and zero alpha.
					this.effect1_.transform.localScale = Vector3.one;
					this.effect1_.alpha = 1f;

					LeanTween.scale(this.effect1_.gameObject, new Vector3(1.75f, 1.75f, 1f), 1f);
					LeanTween.value(this.effect0_.gameObject, ChangeAlphaEffect0, 1f, 0f, 0.4f);
				}
			});

			// 1回目の終了
			LeanTween.delayedCall(1f, () => {
				if (this != null) {
					LeanTween.value(this.effect1_.gameObject, ChangeAlphaEffect1, 1f, 0f, 0.5f);
				}
			});

			// 繰り返し
			LeanTween.delayedCall(1.8f, () => {
				if (this != null) {
					this.StartEffect();
				}
			});
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			// Both layers start invisible until the first tween raises their alpha.
			this.effect0_.alpha = 0;
			this.effect1_.alpha = 0;
		}

		/// <summary>
		/// エフェクト1のalphaを変更する
		/// </summary>
		/// <param name="alpha">0～1の値</param>
		private void ChangeAlphaEffect0(float alpha)
		{
			this.effect0_.alpha = alpha;
		}

		/// <summary>
		/// エフェクト2のalphaを変更する
		/// </summary>
		/// <param name="alpha">0～1の値</param>
		private void ChangeAlphaEffect1(float alpha)
		{
			this.effect1_.alpha = alpha;
		}
	}
}
