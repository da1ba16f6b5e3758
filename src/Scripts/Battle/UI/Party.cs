/*
 * Drives one side's party panel in the battle UI. Initialize anchors the panel to the left or
 * right half of a parent transform and mirrors it for the right side. SetData builds one character
 * view per party member and keeps the armor gauge and number in step with the party's armor
 * events. Update(float) ticks each character view and passes queued cheer requests to the Cheer
 * component one at a time, only after the current one has finished. Initialize must run before
 * SetData, because character creation reuses the UI, flip flag and updater it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Definitions;
using Battle.Updater;

namespace Battle {
	namespace UI {
		public class Party : MonoBehaviour {
			[SerializeField]
			UIWidget widget_ = null;
			[SerializeField]
			Transform[] no_flip_x_roots_ = null;
			[SerializeField]
			PartyArmorGauge armor_gauge_ = null;
			[SerializeField]
			UISprite armor_label_ = null;
			[SerializeField]
			string left_side_label_sprite_name_ = null;
			[SerializeField]
			string right_side_label_sprite_name_ = null;
			[SerializeField]
			SpriteNumber sprite_number_ = null;
			[SerializeField]
			GameObject character_prefab_ = null;
			[SerializeField]
			float characters_start_y_ = 0.0f;
			[SerializeField]
			float characters_space_y_ = 0.0f;
			[SerializeField]
			Cheer cheer_ = null;
			[SerializeField]
			UISprite attack_label_ = null;
			[SerializeField]
			string left_side_attack_label_sprite_name_ = null;
			[SerializeField]
			string right_side_attack_label_sprite_name_ = null;

			UI ui_ = null;
			bool flip_x_ = false;
			Character[] ui_characters_ = null;
			Transform characters_root_ = null;
			CoroutineUpdater updater_ = null;
			/// <summary>
			/// Pending cheer requests in arrival order; Update takes at most one per call, and only
			/// while cheer_ is idle.
			/// </summary>
			Queue<CheerData> cheer_queue_ = new Queue<CheerData>();
			Battle.Party party_ = null;
			public Battle.Party party {
				get { return party_; }
			}
			public Character[] ui_characters {
				get { return ui_characters_; }
			}
			public UISprite attack_label {
				get { return attack_label_; }
			}

			public void Initialize(UI ui, Transform trans, bool flip_x, CoroutineUpdater updater) {
				ui_ = ui;
				flip_x_ = flip_x;
				updater_ = updater;

				// The left panel spans 0 to 0.5 of trans horizontally and the right panel spans
				// 0.5 to 1.0; both take its full height.
				if (!flip_x) {
					widget_.leftAnchor.Set(trans, 0, 0);
					widget_.rightAnchor.Set(trans, 0.5f, 0);
				} else {
					widget_.leftAnchor.Set(trans, 0.5f, 0);
					widget_.rightAnchor.Set(trans, 1.0f, 0);
					// Negating x mirrors the whole panel. Each no_flip_x_root is negated again so
					// that its own scale and the parent's cancel out and its content reads
					// unmirrored.
					var scale = widget_.transform.localScale;
					scale.x = -scale.x;
					widget_.transform.localScale = scale;
					foreach (var e in no_flip_x_roots_) {
						var e_scale = e.localScale;
						e_scale.x = -e_scale.x;
						e.localScale = e_scale;
					}
				}
				widget_.bottomAnchor.Set(trans, 0, 0);
				widget_.topAnchor.Set(trans, 1.0f, 0);

				armor_gauge_.Initialize(updater);

				armor_label_.spriteName = !flip_x ? left_side_label_sprite_name_ : right_side_label_sprite_name_;
				armor_label_.MakePixelPerfect();

				// On the mirrored side the armor number is right-aligned with a right pivot.
				if (flip_x) {
					sprite_number_.alignment = SpriteNumber.Alignment.kRight;
					sprite_number_.rawPivot = UIWidget.Pivot.Right;
				}

				cheer_.Initialize(ui.character_icon_atlas, updater);

				attack_label_.spriteName = !flip_x ? left_side_attack_label_sprite_name_ : right_side_attack_label_sprite_name_;
				attack_label_.MakePixelPerfect();
				// The attack label starts hidden; callers reach it through the attack_label
				// property.
				attack_label_.gameObject.SetActive(false);
			}

			void Update() {}

			/// <summary>
			/// ui_characters_ is null until SetData has run, so SetData must come first.
			/// </summary>
			public void Update(float delta_time) {
				for (int i = 0; i < ui_characters_.Length; ++i) {
					ui_characters_[i].Update(delta_time);
				}
				// Checking is_animation_running first keeps cheers from overlapping, so queued
				// requests play strictly first in, first out.
				if (!cheer_.is_animation_running && cheer_queue_.Count > 0) {
					var cheer_data = cheer_queue_.Dequeue();
					cheer_.SetCheer(cheer_data.character_id_, cheer_data.message_, cheer_data.wait_time_, cheer_data.voice_character_, cheer_data.voice_name_);
				}
			}

			public void SetData(Battle.Party party) {
				// Detaching from the previous party stops its armor changes from driving this
				// panel once it has been replaced.
				if (party_ != null) {
					party_.on_change_armor -= OnChangeArmor;
				}

				CreateCharacters(party.characters.Length);
				for (int i = 0; i < ui_characters_.Length; ++i) {
					ui_characters_[i].SetData(party.characters[i]);
				}

				party_ = party;
				if (party_ != null) {
					// Calling the handler once at once shows the current armor without waiting for
					// the first change event.
					OnChangeArmor();
					party_.on_change_armor += OnChangeArmor;
				}
			}

			/// <summary>
			/// Linear search by reference; returns null when no view shows the given character.
			/// </summary>
			public Character GetCharacter(Battle.Character character) {
				foreach (var e in ui_characters_) {
					if (e.character == character) {
						return e;
					}
				}
				return null;
			}

			public void SetCheerData(CharacterID character_id, string message) {
				// Defaults to a wait time of -1 and no voice; how these values are read is up to
				// Cheer.SetCheer.
				SetCheerData(character_id, message, -1.0f, null, null);
			}
			public void SetCheerData(CharacterID character_id, string message, float wait_time) {
				SetCheerData(character_id, message, wait_time, null, null);
			}
			public void SetCheerData(CharacterID character_id, string message, float wait_time, Battle.Character voice_character, string voice_name) {
				CheerData cheeer_data = new CheerData();
				cheeer_data.character_id_ = character_id;
				cheeer_data.message_ = message;
				cheeer_data.wait_time_ = wait_time;
				cheeer_data.voice_character_ = voice_character;
				cheeer_data.voice_name_ = voice_name;
				cheer_queue_.Enqueue(cheeer_data);
			}
			/// <summary>
			/// Clears both the cheer now playing and every pending request.
			/// </summary>
			public void ResetCheer() {
				cheer_.ResetCheer();
				cheer_queue_.Clear();
			}

			public bool IsCheerAnimationRunning() {
				// Stays true until the queue has fully drained, not just until the current cheer
				// ends.
				return cheer_.is_animation_running || cheer_queue_.Count > 0;
			}

			public void SetEnabledArmorGaugeDrop(bool value) {
				armor_gauge_.SetEnabledDrop(value);
			}

			/// <summary>
			/// Views are rebuilt only when the member count changes; with the same count the
			/// existing views and their Initialize state are reused, and only SetData refreshes
			/// them. A rebuild destroys the old views and the old "Characters" root, then creates a
			/// fresh root under the panel on its layer.
			/// </summary>
			void CreateCharacters(int count) {
				if (ui_characters_ == null || ui_characters_.Length != count) {
					if (ui_characters_ != null) {
						foreach (var e in ui_characters_) {
							if (e != null) {
								UnityObjectUtility.Destroy(e.gameObject);
							}
						}
						ui_characters_ = null;
					}
					if (characters_root_) {
						UnityObjectUtility.Destroy(characters_root_.gameObject);
						characters_root_ = null;
					}

					{
						var root_obj = new GameObject("Characters");
						root_obj.layer = widget_.gameObject.layer;
						root_obj.transform.SetParent(widget_.transform, false);
						characters_root_ = root_obj.transform;
					}

					var characters = new Character[count];
					for (int i = 0; i < count; ++i) {
						var obj = UnityObjectUtility.PrefabInstantiate(character_prefab_);
						// For example, a prefab named "Character" yields "Character0",
						// "Character1" and so on.
						obj.name = character_prefab_.name + i;
						obj.transform.SetParent(characters_root_, false);
						var character = obj.GetComponent<Character>();
						characters[i] = character;
						character.Initialize(ui_, flip_x_, updater_);
					}
					ui_characters_ = characters;
					SetCharactersAnchor();
				}
			}

			/// <summary>
			/// Stacks the character widgets downward from the panel's top edge, each at its own
			/// fixed width and height. For example, with a start of 10, a spacing of 5 and heights
			/// of 40, the first widget spans 10 to 50 below the top and the second spans 55 to 95.
			/// </summary>
			void SetCharactersAnchor() {
				var characters = ui_characters_;
				var root = widget_.transform;
				float offset_y = characters_start_y_;
				for (int i = 0; i < characters.Length; ++i) {
					UIWidget widget = characters[i].widget;
					int width = widget.width;
					int height = widget.height;
					widget.leftAnchor.Set(root, 0, 0);
					widget.rightAnchor.Set(root, 0, width);
					widget.bottomAnchor.Set(root, 1, -(offset_y + height));
					widget.topAnchor.Set(root, 1, -offset_y);
					offset_y += height + characters_space_y_;
				}
			}

			void OnChangeArmor() {
				// The gauge takes armor as a fraction of max_armor, so 30 of 120 gives 0.25; the
				// number shows the raw armor value.
				armor_gauge_.value = (float)party_.armor / (float)party_.max_armor;
				sprite_number_.int_value = party_.armor;
			}

			/// <summary>
			/// Carries the arguments of one SetCheerData call until Update hands them to
			/// Cheer.SetCheer.
			/// </summary>
			sealed class CheerData {
				public CharacterID character_id_;
				public string message_;
				public float wait_time_;
				public Battle.Character voice_character_;
				public string voice_name_;
			}
		}
	}
}
