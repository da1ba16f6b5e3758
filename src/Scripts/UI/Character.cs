/*
 * Drives one character's battle panel. Initialize supplies the UI, the mirroring flag and a shared
 * CoroutineUpdater. SetData then binds a Battle.Character and subscribes to its change events to
 * refresh the armor and prana bars, the miasma marker, the portrait and the buffer icons. New
 * buffer effects first fly in as pooled BufferIconAnimation objects, and their callbacks add to a
 * local per-effect count that feeds one icon cycling through the active effects. Update(float)
 * advances that cycling, and SetFrameAnimationState lunges or shakes the frame through coroutines
 * on the same updater.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Battle;
using Battle.Updater;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI {
  public class Character : MonoBehaviour {
    public enum FrameAnimationState {
      kNormal,
      kAttack,
      kDamage,
    };

    private UI ui_ = null;
    private bool flip_x_ = false;
    private CoroutineUpdater updater_ = null;
    private Battle.Character character_ = null;
    /// <summary>
    /// Holds the per-effect counts the panel currently shows, indexed by SkillEffectParameterType.
    /// They can lag the character's counts while icons are in flight.
    /// </summary>
    private int[] show_buffer_effects_ = new int[8];
    /// <summary>
    /// Index of the shown effect, or -1 when none is shown.
    /// </summary>
    private int show_buffer_icon_index_ = 0;
    private float buffer_icon_timer_ = 0.0f;
    private bool dont_buffer_icon_animation_ = false;
    private List<BufferIconAnimation> buffer_icon_animation_ = new List<BufferIconAnimation>();
    /// <summary>
    /// Number of flying icons started since the last reset. Each new icon is placed one step
    /// further along the count offset, and the number does not drop when an icon finishes.
    /// </summary>
    private int buffer_icon_animation_count_ = 0;
    private FrameAnimationState frame_animation_state_ = FrameAnimationState.kNormal;
    private Coroutine frame_animation_coroutine_ = null;

    [SerializeField]
    private Transform[] no_flip_x_roots_ = null;
    [SerializeField]
    private UIWidget widget_ = null;
    [SerializeField]
    private Transform frame_transform_ = null;
    [SerializeField]
    private UIProgressBar armor_ = null;
    [SerializeField]
    private UIProgressBar prana_ = null;
    [SerializeField]
    private UISprite max_ = null;
    [SerializeField]
    private UISprite max_frame_ = null;
    [SerializeField]
    private UISprite character_icon_ = null;
    [SerializeField]
    private string character_icon_sprite_name_format_ = null;
    [SerializeField]
    private string character_icon_sprite_name_number_format_ = null;
    [SerializeField]
    private UISprite buffer_icon_ = null;
    [SerializeField]
    private float buffer_icon_time_ = 0.0f;
    [SerializeField]
    private Vector3 buffer_icon_animation_offset_ = Vector3.zero;
    [SerializeField]
    private Vector3 buffer_icon_animation_count_offset_ = Vector3.zero;
    [SerializeField]
    private UISprite miasma_ = null;
    [SerializeField]
    private float frame_animation_attack_time_ = 0.0f;
    [SerializeField]
    private float frame_animation_attack_x_distance_ = 0.0f;
    [SerializeField]
    private float frame_animation_damage_time_ = 0.0f;
    [SerializeField]
    private float frame_animation_damage_x_radius_ = 0.0f;

    public Battle.Character character { get { return character_; } }
    public UIWidget widget { get { return widget_; } }

    public void Initialize(UI ui, bool flip_x, CoroutineUpdater updater) {
      ui_ = ui;
      flip_x_ = flip_x;
      updater_ = updater;

      // Negates the x scale of each listed root when this panel is mirrored.
      if(flip_x) {
        foreach(var trans in no_flip_x_roots_) {
          var scale = trans.localScale;
          scale.x = -scale.x;
          trans.localScale = scale;
        }
      }
      show_buffer_icon_index_ = -1;

      character_icon_.atlas = ui.character_icon_atlas;
    }

    /// <summary>
    /// Unity's own Update does nothing; timing comes from Update(float).
    /// </summary>
    void Update() {
    }

    /// <summary>
    /// Switches the shown icon every buffer_icon_time_ seconds. With a 1.5 second period and counts
    /// only at indices 0 and 2, the icon alternates 0, 2, 0 every 1.5 seconds. The timer restarts
    /// at zero, so any overshoot past the period is dropped.
    /// </summary>
    public void Update(float delta_time) {
      if(show_buffer_icon_index_ >= 0) {
        buffer_icon_timer_ += delta_time;
        if(buffer_icon_timer_ >= buffer_icon_time_) {
          buffer_icon_timer_ = 0.0f;
          NextShowBufferIconIndex();
          UpdateBufferIcon();
        }
      }
    }

    public void SetData(Battle.Character character) {
      // Unsubscribes from the previous character first, so it no longer drives this panel.
      if(character_ != null) {
        character_.on_change_max_armor -= OnChangeArmor;
        character_.on_change_armor     -= OnChangeArmor;
        character_.on_change_prana     -= OnChangePrana;
        character_.on_add_buffer_effect -= OnAddBufferEffect;
        character_.on_change_buffer_effects -= OnChangeBufferEffects;
        character_.on_change_miasma -= OnChangeMiasma;
      }

      character_ = character;
      if(character_ != null) {
        gameObject.SetActive(true);

        // Each value is refreshed once before subscribing, so the panel matches the new character
        // at once.
        OnChangeArmor();
        character_.on_change_max_armor += OnChangeArmor;
        character_.on_change_armor     += OnChangeArmor;
        OnChangePrana();
        character_.on_change_prana     += OnChangePrana;
        character_.on_add_buffer_effect += OnAddBufferEffect;
        OnChangeBufferEffects();
        character_.on_change_buffer_effects += OnChangeBufferEffects;
        OnChangeMiasma();
        character_.on_change_miasma += OnChangeMiasma;

        // The id is lowered by one before formatting: with a number format of "00", id 3 gives
        // "02" inside the name format.
        var icon_sprite_name = string.Format(character_icon_sprite_name_format_, ((int)character.character_id - 1).ToString(character_icon_sprite_name_number_format_));
        var icon_sprite = character_icon_.atlas.GetSprite(icon_sprite_name);
        // If the atlas lacks that sprite the portrait is hidden. Otherwise the portrait is sized
        // to the sprite's own width and height.
        if(icon_sprite != null) {
          character_icon_.gameObject.SetActive(true);
          character_icon_.spriteName = icon_sprite_name;
          character_icon_.SetDimensions(icon_sprite.width, icon_sprite.height);
        } else {
          character_icon_.gameObject.SetActive(false);
        }
      } else {
        gameObject.SetActive(false);
      }
      buffer_icon_.gameObject.SetActive(false);
    }

    public void SetBufferIconAnimationEnabled(bool flag) {
      // Disabling removes the icons in flight and shows the character's counts directly.
      dont_buffer_icon_animation_ = !flag;
      if(dont_buffer_icon_animation_) {
        ResetBufferIconAnimation();
      }
    }

    private void AddBufferIconAnimation(Definitions.SkillEffectParameterType parameter_type) {
      if(dont_buffer_icon_animation_) {
        OnChangeBufferEffects();
        return;
      }

      var buffer_index = (int)parameter_type;

      var animation_object = ui_.SpawnBufferIconAnimationObject();
      animation_object.SetSpriteName(ui_.GetBufferIconAnimationSpriteName(buffer_index));
      animation_object.transform.position = transform.position;

      // With an offset of (0,40,0), a count offset of (30,0,0) and two earlier icons, the new icon
      // moves by (60,40,0), or by (-60,40,0) when mirrored.
      var offset = buffer_icon_animation_offset_ + buffer_icon_animation_count_offset_ * buffer_icon_animation_count_;
      if(flip_x_) {
        offset.x = -offset.x;
      }
      animation_object.transform.localPosition += offset;

      // When the icon finishes or is stopped, it leaves the in-flight list and its effect type
      // gains one shown count.
      animation_object.StartAnimation(updater_, () => {
        buffer_icon_animation_.Remove(animation_object);
        ++show_buffer_effects_[buffer_index];
        UpdateShowBufferEffects();
      });
      ++buffer_icon_animation_count_;

      buffer_icon_animation_.Add(animation_object);
    }

    public void ResetBufferIconAnimation() {
      // Iterates a copy because despawning may run completion callbacks that remove entries from
      // the list.
      foreach(var animation_object in buffer_icon_animation_.ToArray()) {
        animation_object.Despawn();
      }
      buffer_icon_animation_.Clear();
      buffer_icon_animation_count_ = 0;
      OnChangeBufferEffects();
    }

    public bool IsBufferIconAnimationRunning() {
      return buffer_icon_animation_.Count > 0;
    }

    private void UpdateBufferIcon() {
      buffer_icon_.spriteName = ui_.GetBufferIconSpriteName(show_buffer_icon_index_);
    }

    /// <summary>
    /// Finds the lowest active effect index. With none, the icon hides and the index becomes -1. A
    /// panel showing nothing starts at that lowest index. A panel whose current effect dropped to
    /// zero moves to the next active one. Otherwise the current icon and timer are kept.
    /// </summary>
    private void UpdateShowBufferEffects() {
      var show_effect_index = -1;
      for(int i=0; i<show_buffer_effects_.Length; ++i) {
        if(show_buffer_effects_[i] > 0) {
          show_effect_index = i;
          break;
        }
      }
      if(show_effect_index >= 0) {
        if(show_buffer_icon_index_ < 0) {
          show_buffer_icon_index_ = show_effect_index;
          UpdateBufferIcon();
          buffer_icon_timer_ = 0.0f;
          buffer_icon_.gameObject.SetActive(true);
        } else if(show_buffer_effects_[show_buffer_icon_index_] <= 0) {
          NextShowBufferIconIndex();
          UpdateBufferIcon();
          buffer_icon_timer_ = 0.0f;
        }
      } else {
        show_buffer_icon_index_ = -1;
        buffer_icon_.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Advances cyclically to the next positive count: for counts [0,3,0,1,0,0,0,0] at index 3 it
    /// lands on 1. It needs at least one positive count, which holds because every count change
    /// runs UpdateShowBufferEffects, and that resets the index to -1 when all counts are zero.
    /// </summary>
    private void NextShowBufferIconIndex() {
      do {
        ++show_buffer_icon_index_;
        if(show_buffer_icon_index_ >= show_buffer_effects_.Length) {
          show_buffer_icon_index_ = 0;
        }
      } while(show_buffer_effects_[show_buffer_icon_index_] <= 0);
    }

    public void SetFrameAnimationState(FrameAnimationState state) {
      var prev_state = frame_animation_state_;
      frame_animation_state_ = state;

      // Attack starts only on entering the state, so repeated attack calls don't restart the
      // lunge. Normal plays the return slide only after an attack. Damage restarts the shake on
      // every call.
      switch(state) {
      case FrameAnimationState.kNormal:
        if(prev_state == FrameAnimationState.kAttack) {
          StartFrameAnimation(AttackEndFrameAnimationCoroutine());
        }
        break;
      case FrameAnimationState.kAttack:
        if(prev_state != state) {
          StartFrameAnimation(AttackFrameAnimationCoroutine());
        }
        break;
      case FrameAnimationState.kDamage:
        StartFrameAnimation(DamageFrameAnimationCoroutine());
        break;
      }
    }

    private void ResetFramePosition() {
      frame_transform_.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Only one frame coroutine moves frame_transform_ at a time, so the old one is stopped first.
    /// </summary>
    private void StartFrameAnimation(IEnumerator enumerator) {
      StopFrameAnimation();
      frame_animation_coroutine_ = updater_.StartCoroutine(enumerator);
    }

    private void StopFrameAnimation() {
      if(frame_animation_coroutine_ != null) {
        frame_animation_coroutine_.Stop();
        frame_animation_coroutine_ = null;
      }
    }

    private IEnumerator AttackFrameAnimationCoroutine() {
      var start_position = Vector3.zero;
      var end_position = new Vector3(frame_animation_attack_x_distance_, 0.0f, 0.0f);

      frame_transform_.localPosition = start_position;

      yield return CoroutineTimer.New(frame_animation_attack_time_, (a) => {
        frame_transform_.localPosition = Vector3.Lerp(start_position, end_position, a);
      });

      frame_transform_.localPosition = end_position;
    }

    private IEnumerator AttackEndFrameAnimationCoroutine() {
      var start_position = new Vector3(frame_animation_attack_x_distance_, 0.0f, 0.0f);
      var end_position = Vector3.zero;

      frame_transform_.localPosition = start_position;

      yield return CoroutineTimer.New(frame_animation_attack_time_, (a) => {
        frame_transform_.localPosition = Vector3.Lerp(start_position, end_position, a);
      });

      frame_transform_.localPosition = end_position;
    }

    /// <summary>
    /// Shakes the frame with an amplitude that falls linearly from frame_animation_damage_x_radius_
    /// to zero. The sign flips whenever the timer reports a new progress value. With radius 10,
    /// progress 0.5 gives x of 5 or -5.
    /// </summary>
    private IEnumerator DamageFrameAnimationCoroutine() {
      var flag = false;
      var radius = frame_animation_damage_x_radius_;

      var t = 0.0f;
      yield return CoroutineTimer.New(frame_animation_damage_time_, (a) => {
        var x = Mathf.Lerp(radius, 0.0f, a);
        if(flag) {
          x = -x;
        }

        if(t != a) {
          t = a;
          flag = !flag;
        }

        frame_transform_.localPosition = new Vector3(x, 0.0f, 0.0f);
      });

      ResetFramePosition();
    }

    private void OnChangeArmor() {
      // Armor 30 of 120 gives a bar value of 0.25.
      armor_.value = (float)character_.armor / character_.max_armor;
    }
    private void OnChangePrana() {
      // Prana runs on a 0 to 1000 scale: 450 fills the bar to 0.45, and the max markers appear at
      // 1000 or more.
      prana_.value = character_.prana / 1000.0f;

      var flag = (character_.prana >= 1000);
      max_.gameObject.SetActive(flag);
      max_frame_.gameObject.SetActive(flag);
    }
    private void OnAddBufferEffect(Definitions.SkillEffectParameterType parameter_type) {
      AddBufferIconAnimation(parameter_type);
    }
    private void OnChangeBufferEffects() {
      // While icons are in flight the character's counts are not copied. Their callbacks add
      // counts one at a time instead.
      if(IsBufferIconAnimationRunning()) {
        return;
      }

      var effects = character_.buffer_effects;
      Array.Copy(effects, show_buffer_effects_, effects.Length);

      UpdateShowBufferEffects();
    }
    private void OnChangeMiasma() {
      miasma_.gameObject.SetActive(character_.miasma);
    }
  }
}
