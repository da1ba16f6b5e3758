/*
 * Replays one attack entry from the battle log against one target. Set resolves the target and
 * attackers and builds a record per attacker with the server's totals. Scripts then drive the
 * animation through Damage and Regenerate, which change the target's armor step by step. Dispose
 * settles whatever the script did not apply, so the final armor, prana and miasma match the log
 * even when the animation is cut short. It then resets the shared UI, cameras and scripts.
 * SkillEffectCoroutine plays skill and support effects in turn, waiting on UI animations between
 * them.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
  namespace LogAction
  {
    public partial class Attack : System.IDisposable, LogAction
    {
      /// <summary>
      /// Per-attacker record. damage_ is the total damage from the log and last_damage_ is the part
      /// already subtracted from the target's armor, so their difference is what is still owed.
      /// </summary>
      class CharacterData
        {
          public Character attacker_;
          public Definitions.AttackType attack_type_;
          public int attacker_prana_;
          public bool attacker_miasma_;
          public int damage_;
          public int last_damage_;
          public int target_prana_;
          public bool target_miasma_;
          public BattleDefinitions.RangeCompatibility range_compatibility_;
          /// <summary>
          /// Weak and resist come from comparing the attacker's range with the target's range; at
          /// most one of them can be true.
          /// </summary>
          public bool target_weak_;
          public bool target_resist_;
        }

      private BattleSystem system_;
      private Character target_;
      private bool avoid_;
      private bool guard_;
      /// <summary>
      /// Armor given back to the target. It is zeroed once applied, so Regenerate and Dispose
      /// together add it at most once.
      /// </summary>
      private int target_regenerate_;
      private ServerResponse.SkillEffect[] skills_;
      private ServerResponse.SupportEffect[] supports_;
      private CharacterData[] character_data_;
      /// <summary>
      /// The attacker record that Damage works on; Damage does nothing while it is null.
      /// </summary>
      private CharacterData current_data_;
      private int turn_;
      /// <summary>
      /// True when the target belongs to the party with index 1.
      /// </summary>
      private bool left_party_attack_;
      private UI.Damage ui_damage_;
      private int hit_count_;

      private Updater.Coroutine skill_effect_coroutine_;

      public void Set(BattleSystem system, ServerResponse.Log log)
      {
        system_ = system;
        var attack_log = log as ServerResponse.AttackLog;
        target_ = system.GetCharacterByIndex(attack_log.index);
        // If the target index does not resolve, every other field stays unset and character_data_
        // stays null, so the target-related work in later calls is skipped.
        if (target_ != null)
        {
          left_party_attack_ = target_.party.index == 1;
          avoid_ = attack_log.reaction == Definitions.AttackTargetReaction.kAvoid;
          guard_ = attack_log.reaction == Definitions.AttackTargetReaction.kGuard;
          target_regenerate_ = attack_log.regenerate;
          skills_ = attack_log.skills;
          supports_ = attack_log.supports;
          turn_ = attack_log.turn;

          var character_data_list = new List<CharacterData>();
          foreach (var attacker in attack_log.attackers)
          {
            var character = system.GetCharacterByIndex(attacker.index);
            // Attackers whose index does not resolve are dropped rather than stored as null.
            if (character != null)
            {
              var cd = new CharacterData();
              cd.attacker_ = character;
              cd.attack_type_ = attacker.type;
              cd.attacker_prana_ = attacker.prana;
              cd.attacker_miasma_ = attacker.miasma != 0;
              cd.damage_ = attacker.damage;
              cd.last_damage_ = 0;
              cd.target_prana_ = attacker.targetPrana;
              cd.target_miasma_ = attacker.targetMiasma != 0;
              cd.range_compatibility_ = BattleUtility.GetRangeCompatibility(character.range, target_.range);
              cd.target_weak_ = cd.range_compatibility_ == BattleDefinitions.RangeCompatibility.kWeak;
              cd.target_resist_ = cd.range_compatibility_ == BattleDefinitions.RangeCompatibility.kResist;
              character_data_list.Add(cd);
            }
          }
          character_data_ = character_data_list.ToArray();
        }
        // Reset on every Set, even when the target is missing.
        hit_count_ = 0;
      }

      /// <summary>
      /// rate is the share of the current attacker's total damage dealt so far, counted
      /// cumulatively. Total 100, rates 0.3, 0.7, 1: targets 30, 70, 100, so armor drops by 30, 40,
      /// 30. A rate of 1 or more always gives the full total.
      /// </summary>
      public void Damage(float rate)
      {
        if (target_ != null && current_data_ != null)
        {
          var cd = current_data_;
          ++hit_count_;
          system_.ui.SetHitCount(hit_count_);

          var ui_target = system_.ui.GetCharacter(target_);
          ui_target.SetFrameAnimationState(UI.Character.FrameAnimationState.kDamage);

          // Once the full total has been applied, later hits still count and animate but take no
          // more armor.
          if (cd.damage_ > cd.last_damage_)
          {
            var damage = rate < 1f ? Mathf.FloorToInt(cd.damage_ * rate) : cd.damage_;
            var diff_damage = damage - cd.last_damage_;

            // A rate below an earlier one gives a negative difference and is ignored, so armor
            // never goes back up.
            if (diff_damage >= 0)
            {
              target_.armor -= diff_damage;
              cd.last_damage_ = damage;

              // The damage popup appears only when the total is reached, and it shows the whole
              // total rather than this hit's share.
              if (cd.damage_ <= cd.last_damage_)
              {
                SpawnDamageObject(cd.damage_);
              }
            }
          }

          // The miasma flags are only ever set to true, so repeating them on every hit changes
          // nothing after the first.
          if (cd.attacker_miasma_)
          {
            cd.attacker_.miasma = true;
          }

          if (cd.target_miasma_)
          {
            target_.miasma = true;
          }
        }
      }

      public void Regenerate()
      {
        if (target_ != null)
        {
          if (target_regenerate_ > 0)
          {
            target_.armor += target_regenerate_;
            target_regenerate_ = 0;
          }
        }
      }

      /// <summary>
      /// Settles each attacker record, hides the target and adds any regenerate the script never
      /// triggered. After that it stops the skill coroutine and resets UI, cameras and scripts.
      /// </summary>
      public void Dispose()
      {
        if (target_ != null)
        {
          if (character_data_ != null)
          {
            foreach (var cd in character_data_)
            {
              FinalizeCharacterData(cd);
            }
            character_data_ = null;
          }

          target_.visible = false;
          if (target_regenerate_ > 0)
          {
            // Not zeroed here, but target_ is cleared right after, so a second Dispose skips this
            // block.
            target_.armor += target_regenerate_;
          }
          target_ = null;
        }

        if (skill_effect_coroutine_ != null)
        {
          skill_effect_coroutine_.Stop();
        }

        // The UI and camera reset runs even when there was no target.
        var ui = system_.ui;
        ui.ResetBufferIconAnimation();
        foreach (var character in system_.parties.SelectMany((a) => a.characters))
        {
          character.LoadBufferEffects();
        }
        ui.ResetCheer();

        foreach (var ui_party in ui.parties)
        {
          ui_party.attack_label.gameObject.SetActive(false);
          foreach (var ui_character in ui_party.ui_characters)
          {
            ui_character.SetFrameAnimationState(UI.Character.FrameAnimationState.kNormal);
          }
        }
        DespawnDamageObject();
        ui.SetHitCount(0);
        ui.ResetRangeCompatibility();
        ui.HideTurn();

        system_.StopCameraAnimation();
        system_.StopAllScript();
      }

      /// <summary>
      /// Subtracts any damage still owed and marks it settled by setting damage_ equal to
      /// last_damage_. Prana changes are applied only here, and each delta is zeroed so it is never
      /// applied twice.
      /// </summary>
      private void FinalizeCharacterData(CharacterData data)
      {
        if (data.damage_ > data.last_damage_)
        {
          var diff_damage = data.damage_ - data.last_damage_;
          target_.armor -= diff_damage;
          data.damage_ = data.last_damage_;
        }
        if (data.attacker_prana_ != 0)
        {
          data.attacker_.prana += data.attacker_prana_;
          data.attacker_prana_ = 0;
        }
        if (data.target_prana_ != 0)
        {
          target_.prana += data.target_prana_;
          data.target_prana_ = 0;
        }
        if (data.attacker_miasma_)
        {
          data.attacker_.miasma = true;
        }
        if (data.target_miasma_)
        {
          target_.miasma = true;
        }
      }

      /// <summary>
      /// Applies every skill effect at once, then waits for the buffer icon animations. It then
      /// handles each support in order: shows its cheer message, applies its effect and waits for
      /// both the cheer and icon animations before the next one. Dispose stops it wherever it is.
      /// </summary>
      private IEnumerator SkillEffectCoroutine()
      {
        foreach (var skill_effect in skills_)
        {
          var skill_target = system_.GetCharacterByIndex(skill_effect.target);
          if (skill_target != null)
          {
            skill_target.SkillEffect(skill_effect);
          }
        }
        while (system_.ui.IsBufferIconAnimationRunning())
        {
          yield return null;
        }
        system_.ui.ResetBufferIconAnimation();

        foreach (var support_effect in supports_)
        {
          var skill_user = system_.GetSupportCharacterByIndex(support_effect.index);
          if (skill_user != null)
          {
            var ui_party = system_.ui.GetParty(skill_user.party);
            ui_party.SetCheerData(skill_user.character_id, support_effect.message);

            var skill_target = system_.GetCharacterByIndex(support_effect.target);
            if (skill_target != null)
            {
              skill_target.SkillEffect(support_effect);
            }
            while (ui_party.IsCheerAnimationRunning())
            {
              yield return null;
            }
            while (system_.ui.IsBufferIconAnimationRunning())
            {
              yield return null;
            }
            system_.ui.ResetBufferIconAnimation();
          }
        }
      }

      /// <summary>
      /// Only one popup exists at a time; the previous one is despawned first.
      /// </summary>
      private void SpawnDamageObject(int damage)
      {
        DespawnDamageObject();
        // Placed one unit above the target's position.
        ui_damage_ = system_.SpawnDamageObject(target_.transform.position + new Vector3(0f, 1f, 0f), damage);
      }

      private void DespawnDamageObject()
      {
        if (ui_damage_ != null)
        {
          ui_damage_.Despawn();
          ui_damage_ = null;
        }
      }
    }
  }
}
