/*
 * Battle result window. Set fills the rank sprites and attack counts from an evaluation result and
 * starts a reveal animation, and clicks are ignored until that animation finishes. A click, or the
 * back key once it is bound, then closes the window and raises on_click.
 */
using UnityEngine;
using static Battle.Evaluator;
using System;
using System.Collections;

using Battle.Updater;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI
{
	public class EvaluationWindow : MonoBehaviour
	{
		[SerializeField] UISprite						window_;
		[SerializeField] string[]						rank_sprite_names_				= new String[5];
		[SerializeField] UISprite						offence_;
		[SerializeField] UISprite						defence_;
		[SerializeField] UISprite						technique_;
		[SerializeField] UILabel						critical_attack_;
		[SerializeField] UILabel						even_attack_;
		[SerializeField] UILabel						bad_attack_;
		[SerializeField] string[]						total_rank_sprite_names_		= new String[7];
		[SerializeField] UISprite						total_;
		[SerializeField] GameObject[]					show_objects_;
		[SerializeField] float							show_interval_;
		[SerializeField] float							total_rank_first_scale_;
		[SerializeField] float							total_rank_animation_time_;
		bool is_open_;
		Coroutine coroutine_;

		public event Action on_click = null;

		public bool is_open { get { return is_open_; } }

		public void Initialize()
		{
			// Clicks are taken on the window sprite's object; OnClick decides whether they count.
			var event_trigger = window_.gameObject.AddComponent<UIEventTrigger>();
			event_trigger.onClick.Add(new EventDelegate(OnClick));
			gameObject.SetActive(false);
		}

		public void Set(EvaluationResult result, CoroutineUpdater updater)
		{
			StopAnimation();
			// Each enum's integer value indexes its name array, so it must be below that array's
			// length (five rank names and seven total names by default).
			ChangeSprite(offence_,		rank_sprite_names_[(int)result.offence_]);
			ChangeSprite(defence_,		rank_sprite_names_[(int)result.defence_]);
			ChangeSprite(technique_,	rank_sprite_names_[(int)result.technique_]);
			critical_attack_.text = result.critical_attack_.ToString();
			even_attack_.text = result.even_attack_.ToString();
			bad_attack_.text = result.bad_attack_.ToString();
			ChangeSprite(total_,		total_rank_sprite_names_[(int)result.total_]);
			is_open_ = true;
			coroutine_ = updater.StartCoroutine(AnimationCoroutine());
		}

		void StopAnimation()
		{
			if (coroutine_ != null)
			{
				coroutine_.Stop();
				coroutine_ = null;
			}
		}

		IEnumerator AnimationCoroutine()
		{
			foreach (var obj in show_objects_)
			{
				obj.SetActive(false);
			}

			total_.gameObject.SetActive(false);
			gameObject.SetActive(true);
			// The wait comes before each object, so with an interval of 0.2 three objects appear
			// at 0.2, 0.4 and 0.6 seconds.
			foreach (var obj in show_objects_)
			{
				yield return new CoroutineWait(show_interval_);
				obj.SetActive(true);
			}

			var total_trans = total_.transform;
			total_.alpha = 0;
			total_.gameObject.SetActive(true);
			yield return CoroutineTimer.New(total_rank_animation_time_, (a) => {
				total_trans.localScale = Vector3.one * Mathf.Lerp(total_rank_first_scale_, 1.0f, a);
				total_.alpha = a;
			});
			// Clearing coroutine_ here is what lets OnClick close the window; the back key is
			// bound only after the reveal.
			StopAnimation();

			GameSystem.instance.android_backkey.SetEvent(OnBackKey);
		}

		void OnClick()
		{
			if (coroutine_ == null && is_open_)
			{
				gameObject.SetActive(false);
				is_open_ = false;
				GameSystem.instance.android_backkey.Reset();

				if (on_click != null)
				{
					on_click();
				}
			}
		}

		void OnBackKey()
		{
			OnClick();
		}

		/// <summary>
		/// Sizes the sprite including its atlas padding; a name not found in the atlas leaves the
		/// size unchanged.
		/// </summary>
		static void ChangeSprite(UISprite sprite, string name)
		{
			sprite.spriteName = name;
			var sprite_data = sprite.GetAtlasSprite();
			if (sprite_data != null)
			{
				sprite.SetDimensions(sprite_data.width + sprite_data.paddingLeft + sprite_data.paddingRight,
					sprite_data.height + sprite_data.paddingTop + sprite_data.paddingBottom);
			}
		}
	}
}
