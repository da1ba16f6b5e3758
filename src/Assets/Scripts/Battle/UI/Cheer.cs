/*
 * Plays a character cheer popup. Initialize caches the icon's shown and off-screen positions and
 * the coroutine updater; each SetCheer then sets the icon and text and restarts a single
 * animation. The animation slides the icon in, opens the text window, and holds for a fixed time
 * or until the voice ends. It then closes the window, slides the icon out and deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;
using Battle.Updater;
using static Definitions;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI
{
	public class Cheer : MonoBehaviour
	{
		[SerializeField] UISprite icon_;
		[SerializeField] string icon_sprite_name_format_;
		[SerializeField] string icon_sprite_name_number_format_;
		[SerializeField] GameObject window_;
		[SerializeField] UILabel text_;
		[SerializeField] float move_time_;
		[SerializeField] float wait_time_;
		CoroutineUpdater updater_;
		Vector3 initial_icon_position_;
		Vector3 hide_icon_position_;
		ShrinkWidget shrink_widget_;
		Coroutine coroutine_;

		public bool is_animation_running { get { return coroutine_ != null; } }

		public void Initialize(UIAtlas character_icon_atlas, Battle.Updater.CoroutineUpdater updater)
		{
			icon_.atlas = character_icon_atlas;
			updater_ = updater;

			initial_icon_position_	= icon_.transform.localPosition;
			// Computed once from the icon width at this point; later SetDimensions calls in
			// SetCheer do not move it.
			hide_icon_position_		= initial_icon_position_ + new Vector3((float)-icon_.width, 0, 0);
			shrink_widget_ = text_.GetComponent<ShrinkWidget>();
			gameObject.SetActive(false);
		}

		public void SetCheer(CharacterID character_id, string text, float wait_time, Battle.Character voice_character, string voice_name)
		{
			// IDs are shifted down by one, so with a number format of "00", ID 3 gives "02". A
			// name missing from the atlas hides the icon, but the cheer still plays.
			var sprite_name = string.Format(icon_sprite_name_format_, ((int)character_id - 1).ToString(icon_sprite_name_number_format_));
			var character_sprite = icon_.atlas.GetSprite(sprite_name);
			if (character_sprite != null)
			{
				icon_.gameObject.SetActive(true);
				icon_.spriteName = sprite_name;
				icon_.SetDimensions(character_sprite.width, character_sprite.height);
			}
			else
			{
				icon_.gameObject.SetActive(false);
			}
			text_.text = text;
			shrink_widget_.Update();
			StartAnimation(updater_, wait_time, voice_character, voice_name);

		}

		public void ResetCheer()
		{
			StopAnimation();
		}

		Coroutine StartAnimation(CoroutineUpdater updater, float wait_time, Battle.Character voice_character, string voice_name)
		{
			// Stopping deactivates the object, and the icon and window are then reset, so every
			// run starts from the same hidden state.
			StopAnimation();
			icon_.transform.localPosition = hide_icon_position_;
			window_.SetActive(false);
			gameObject.SetActive(true);
			coroutine_ = updater.StartCoroutine(AnimationCoroutine(wait_time, voice_character, voice_name));
			return coroutine_;
		}

		void StopAnimation()
		{
			if (coroutine_ != null)
			{
				coroutine_.Stop();
				coroutine_ = null;
			}

			gameObject.SetActive(false);
		}



		IEnumerator AnimationCoroutine(float wait_time, Battle.Character voice_character, string voice_name)
		{
			var trans = icon_.transform;
			yield return CoroutineTimer.New(move_time_, (a) =>
			{
				trans.localPosition = Vector3.Lerp(hide_icon_position_, initial_icon_position_, a);
			});

			window_.SetActive(true);

			bool wait_voice = false;
			if (voice_character != null && !string.IsNullOrEmpty(voice_name))
			{
				var source = voice_character.PlayVoice(voice_name);
				// A negative wait_time waits for the voice only if a source came back; otherwise
				// the branch below falls back to wait_time_. A non-negative wait_time holds for
				// exactly that long even while a voice plays.
				if (source != null && wait_time < 0)
				{
					wait_voice = true;
					while (source.status == CriAtomSource.Status.Playing || source.status == CriAtomSource.Status.Prep)
					{
						yield return null;
					}
				}
			}

			if (wait_voice == false)
			{
				if (wait_time < 0)
				{
					wait_time = wait_time_;
				}

				yield return new CoroutineWait(wait_time);
			}

			window_.SetActive(false);

			yield return CoroutineTimer.New(move_time_, (a) =>
			{
				trans.localPosition = Vector3.Lerp(initial_icon_position_, hide_icon_position_, a);
			});

			// Clears coroutine_, so is_animation_running turns false once the slide-out ends.
			StopAnimation();
		}
	}
}
