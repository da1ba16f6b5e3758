/*
 * Shows an integer as a row of per-digit atlas sprites that pop in one by one. Setting number
 * splits it into decimal digits and creates or updates one UISprite per digit, named from
 * sprite_name_ plus the digit. StartNumberCoroutine then hides every sprite and reveals the digits
 * right to left, each shrinking from number_scale_ to normal size. All coroutines of one run are
 * kept in coroutine_list_ so they stop together, and a null list means no animation. Initialize
 * must run before the setters, since it allocates the digit arrays.
 */
using UnityEngine;
using System.Collections;

using Battle.Updater;
using System.Collections.Generic;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI
{
	public class DamageNumber : MonoBehaviour
	{
		[SerializeField] UIAtlas atlas_;
		[SerializeField] string sprite_name_ = string.Empty;
		[SerializeField] int base_depth_;
		[SerializeField] Color color_ = Color.white;
		[SerializeField] int number_;
		[SerializeField] float number_width_;
		[SerializeField] float number_scale_ = 1.0f;
		[SerializeField] float scale_time_ = 1.0f;
		[SerializeField] float delay_time_ = 0.5f;
		/// <summary>
		/// Used both as the digit capacity and as the number base.
		/// </summary>
		const int kMaxDigit = 10;
		int digit_;
		int[] numbers_;
		UISprite[] sprites_;

		List<Coroutine> coroutine_list_;

		public bool is_animation_running { get { return (coroutine_list_ != null); } }

		public UIAtlas atlas
		{
			get
			{
				return atlas_;
			}
			set
			{
				SetAtlas(value);
			}
		}

		public string sprite_name
		{
			get
			{
				return sprite_name_;
			}
			set
			{
				SetSpriteName(value);
			}
		}

		public int base_depth
		{
			get
			{
				return base_depth_;
			}
			set
			{
				SetBaseDepth(value);
			}
		}

		public Color color
		{
			get
			{
				return color_;
			}
			set
			{
				SetColor(value);
			}
		}

		public int number
		{
			get
			{
				return number_;
			}
			set
			{
				SetNumber(value);
			}
		}

		public void Initialize()
		{
			numbers_ = new int[kMaxDigit];
			sprites_ = new UISprite[kMaxDigit];
		}

		public void StartNumberCoroutine(CoroutineUpdater updater)
		{
			StopNumberCoroutine();
			HideAllSprite();
			coroutine_list_ = new List<Coroutine>();
			coroutine_list_.Add(updater.StartCoroutine(NumberCoroutine(updater)));
		}

		public void StopNumberCoroutine()
		{
			if (coroutine_list_ != null)
			{
				foreach (var coroutine in coroutine_list_)
				{
					coroutine.Stop();
				}
				coroutine_list_ = null;
			}
		}

		void SetAtlas(UIAtlas atlas)
		{
			if (atlas_ != atlas)
			{
				atlas_ = atlas;
				UpdateAtlas();
			}
		}

		void UpdateAtlas()
		{
			for (int cc = 0; cc < kMaxDigit; ++cc)
			{
				if (sprites_[cc] != null)
				{
					sprites_[cc].atlas = atlas_;
				}
			}
		}

		void SetSpriteName(string sprite_name)
		{
			if (sprite_name_ != sprite_name)
			{
				sprite_name_ = sprite_name;
				UpdateSprites();
			}
		}

		void SetNumber(int number)
		{
			// Assigning the current value does nothing, so digit_ and the sprites keep their
			// previous state.
			if (number_ != number)
			{
				number_ = number;
				UpdateNumbers();
			}
		}

		void UpdateNumbers()
		{
			// Digits are stored least significant first: 305 gives numbers_ [5, 0, 3] and digit_
			// 3, and 0 still yields one digit.
			int n = number_;
			int index = 0;
			for (; index < kMaxDigit; ++index)
			{
				numbers_[index] = n % kMaxDigit;
				n /= kMaxDigit;
				if (n <= 0)
				{
					++index;
					break;
				}
			}

			digit_ = index;
			for (int cc = index; cc < kMaxDigit; ++cc)
			{
				numbers_[cc] = 0;
			}

			UpdateSprites();
		}

		void UpdateSprites()
		{
			// Sprites are only created, never removed; when the digit count drops, the extra ones
			// remain and are hidden by HideAllSprite.
			for (int cc = 0; cc < digit_; ++cc)
			{
				UISprite sprite = sprites_[cc];
				if (sprite == null)
				{
					sprite = NGUITools.AddWidget<UISprite>(gameObject, base_depth_ + cc);
					sprites_[cc] = sprite;
					sprite.gameObject.name = "Number" + cc;
					sprite.atlas = atlas_;
					sprite.color = color_;
				}
				sprite.spriteName = sprite_name_ + numbers_[cc].ToString();
				var sprite_data = sprite.GetAtlasSprite();
				if (sprite_data != null)
				{
					sprite.SetDimensions(sprite_data.width, sprite_data.height);
				}
			}
		}

		void SetBaseDepth(int depth)
		{
			if (base_depth_ != depth)
			{
				base_depth_ = depth;
				UpdateBaseDepth();
			}
		}

		void UpdateBaseDepth()
		{
			for (int cc = 0; cc < kMaxDigit; ++cc)
			{
				if (sprites_[cc] != null)
				{
					sprites_[cc].depth = base_depth_ + cc;
				}
			}
		}

		void SetColor(Color color)
		{
			if (color_ != color)
			{
				color_ = color;
				UpdateColor();
			}
		}

		void UpdateColor()
		{
			for (int cc = 0; cc < kMaxDigit; ++cc)
			{
				if (sprites_[cc] != null)
				{
					sprites_[cc].color = color_;
				}
			}
		}

		void HideAllSprite()
		{
			for (int cc = 0; cc < kMaxDigit; ++cc)
			{
				if (sprites_[cc] != null)
				{
					sprites_[cc].gameObject.SetActive(false);
				}
			}
		}

		IEnumerator NumberCoroutine(CoroutineUpdater updater)
		{
			// Starts at the right end of a row centered on zero and steps left, so the units digit
			// (index 0) is rightmost; for example, 3 digits of width 20 sit at 20, 0 and -20.
			float x = ((float)(digit_ - 1) * (number_width_ * 0.5f));
			Coroutine[] number_coroutines = new Coroutine[digit_];
			for (int cc = 0; cc < digit_; ++cc)
			{
				if (cc > 0)
				{
					// Each further digit appears delay_time_ after the previous one.
					yield return new CoroutineWait(delay_time_);
				}
				var sprite = sprites_[cc];
				if (sprite != null)
				{
					sprite.gameObject.SetActive(true);
					var sprite_trans = sprite.transform;
					sprite_trans.localPosition = new Vector3(x, 0, 0);
					sprite_trans.localScale = Vector3.one * number_scale_;
					var number_coroutine = updater.StartCoroutine(SingleNumberCoroutine(sprite_trans));
					number_coroutines[cc] = number_coroutine;
					coroutine_list_.Add(number_coroutine);
				}
				x -= number_width_;
			}

			// Waits for every per-digit scale to finish before clearing the list, which turns
			// is_animation_running false.
			for (int cc = 0; cc < digit_; ++cc)
			{
				var number_coroutine = number_coroutines[cc];
				while (number_coroutine.running)
				{
					yield return null;
				}
			}

			StopNumberCoroutine();
		}

		IEnumerator SingleNumberCoroutine(Transform sprite_trans)
		{
			// Returns the timer enumerator itself, so the caller's StartCoroutine runs it
			// directly.
			return CoroutineTimer.New(scale_time_, (a) =>
			{
				sprite_trans.localScale = Vector3.one * Mathf.Lerp(number_scale_, 1.0f, a);
			});
		}
	}
}
