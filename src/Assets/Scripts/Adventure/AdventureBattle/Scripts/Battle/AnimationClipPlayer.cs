/*
 * Samples an AnimationClip onto its own GameObject at an accumulated time. is_playing stays true
 * until the timer reaches the clip length, after which the final pose holds.
 */
using UnityEngine;

namespace Battle
{
	/**
	* アニメーションクリップ再生
	*/
	public class AnimationClipPlayer
	: MonoBehaviour
	{
		// アニメーションクリップ
		[SerializeField]
		AnimationClip clip_;

		// 時間
		[SerializeField]
		float timer_;

		/**
		* 再生中
		*/
		public bool is_playing
		{
			get{
				return clip_ != null && timer_ < clip_.length;
			}
		}

		/**
		* クリップのセット
		*/
		public void SetClip(AnimationClip clip)
		{
			clip_ = clip;

			// Lecacy モードをオンにしないと動かない.
			if(clip_ != null){
				// Set on the clip asset itself, so every user of that clip sees the change.
				clip_.legacy = true;
			}

			timer_ = 0.0f;
		}

		/**
		* 時間リセット
		*/
		public void ResetTimer()
		{
			timer_ = 0.0f;
		}

		/**
		* 更新
		*/
		void Update()
		{
			Update(Time.deltaTime);
		}

		/**
		* 更新
		*/
		public void Update(float delta_time)
		{
			if(clip_ != null && timer_ < clip_.length){
				timer_ += delta_time;
				// Clamped to the end: for a length of 2 and a timer of 1.98 plus 0.033, the timer
				// becomes 2 and the last frame is sampled once.
				if(timer_ >= clip_.length){
					timer_ = clip_.length;
				}

				clip_.SampleAnimation(this.gameObject, timer_);
			}	
		}
	}
}
