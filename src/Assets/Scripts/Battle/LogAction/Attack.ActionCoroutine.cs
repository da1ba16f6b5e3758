/*
 * Plays one logged attack as a coroutine. With no target it ends at once. Otherwise it shows the
 * turn, waits for the skill effects, then runs each attacker's Lua attack script in order.
 * Afterwards it plays the down script and the regeneration script for the target when they apply.
 * current_data_ and skill_effect_coroutine_ hold the step in progress and are cleared once that
 * step ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
  namespace LogAction
  {
    public partial class Attack
    {
      public IEnumerator ActionCoroutine(Updater.CoroutineUpdater updater)
      {
        if (target_ == null)
        {
          yield break;
        }

        var ui = system_.ui;
        ui.ShowTurn(turn_);

        // 対象者のスキル・支援スキル
        skill_effect_coroutine_ = updater.StartCoroutine(SkillEffectCoroutine());
        yield return skill_effect_coroutine_;
        skill_effect_coroutine_ = null;

        // 攻撃者ごとに攻撃スクリプト
        var ui_party = ui.parties[left_party_attack_ ? 0 : 1];
        for (int i = 0; i < character_data_.Length; ++i)
        {
          var cd = character_data_[i];
          var attacker = cd.attacker_;
          current_data_ = cd;

          ui_party.attack_label.gameObject.SetActive(true);
          ui.GetCharacter(attacker).SetFrameAnimationState(UI.Character.FrameAnimationState.kAttack);
          ui.SetRangeCompatibility(attacker.range, target_.range, cd.range_compatibility_);

          // The script is picked by an offset from kLow by attack type, so it relies on the
          // AttackType values lining up with the ScriptKind entries. A null entry skips the
          // animation but the data is still finalized.
          var function = attacker.lua_functions[(int)Character.ScriptKind.kLow + (int)cd.attack_type_];
          if (function != null)
          {
            // The reset comes before each script, so for every attacker the target is put back at
            // the origin, facing its opponent and visible.
            system_.ResetAllCharacterForScript();

            target_.transform.localPosition = Vector3.zero;
            target_.SetRotationLookAtOpponent();
            target_.visible = true;

            attacker.SetRotationLookAtOpponent();
            var attacker_rotation = attacker.transform.localRotation;

            var env_dictionary = new Dictionary<string, object>();
            env_dictionary.Add("target", target_.lua_table);
            env_dictionary.Add("avoid", avoid_);
            env_dictionary.Add("guard", guard_);
            env_dictionary.Add("attacker", attacker.lua_table);
            env_dictionary.Add("range_compatibility", cd.range_compatibility_);
            env_dictionary.Add("meteor_art", cd.attack_type_ == Definitions.AttackType.kMeteorArt);
            // finish is true when this hit's damage reaches the target's remaining armor; armor 30
            // and damage 30 gives true.
            env_dictionary.Add("finish", target_.armor <= cd.damage_);
            // true for every attacker after the first.
            env_dictionary.Add("continuous_attack", i > 0);
            ScriptEnvDictionaryUtility.SetPositionRotation(env_dictionary, attacker_rotation);
            env_dictionary.Add("attacker_rotation", attacker_rotation);

            system_.default_camera.SetModSetting(attacker);
            system_.default_camera.LoadCameraSetting();
            if (cd.attack_type_ == Definitions.AttackType.kMeteorArt)
            {
              // 必殺技は反転しない
              system_.default_camera.mirror = false;
            }

            yield return system_.StartScript(function, env_dictionary);

            target_.visible = false;
            system_.StopCameraAnimation();
          }

          // Runs for every attacker, whether or not a script played.
          FinalizeCharacterData(cd);
          current_data_ = null;

          ui.GetCharacter(attacker).SetFrameAnimationState(UI.Character.FrameAnimationState.kNormal);
          ui_party.attack_label.gameObject.SetActive(false);
          ui.ResetRangeCompatibility();
        }

        // 撃破
        if (target_.armor <= 0)
        {
          // Armor is checked only after all attackers are done, so the down script plays at most
          // once.
          yield return StartTargetScript("State/down.lua");
        }

        // 侵食回復
        if (target_regenerate_ > 0)
        {
          yield return StartTargetScript("State/regeneration.lua");
          Regenerate();
        }
      }

      /// <summary>
      /// Returns null when no script of that name exists, and the caller then yields that null.
      /// </summary>
      private ScriptThread StartTargetScript(string name)
      {
        var function = system_.resources.GetScript(name);
        if (function == null)
        {
          return null;
        }

        system_.ResetAllCharacterForScript();
        target_.transform.localPosition = Vector3.zero;
        target_.SetRotationLookAtOpponent();

        var env_dictionary = new Dictionary<string, object>();
        env_dictionary.Add("target", target_.lua_table);
        ScriptEnvDictionaryUtility.SetPositionConversion(env_dictionary, target_);

        system_.default_camera.SetModSetting(target_);
        system_.default_camera.LoadCameraSetting();

        return system_.StartScript(function, env_dictionary);
      }
    }
  }
}
