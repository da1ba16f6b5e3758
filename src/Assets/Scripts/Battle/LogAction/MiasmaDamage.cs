/*
 * Replays a miasma damage log entry. Set collects the affected characters and their damage, and
 * ActionCoroutine runs the miasma damage script for whichever parties are hit. When only one party
 * is hit, the script runs once with the default camera. When both are hit, one script runs per
 * party at the same time, each with its own camera. Armor changes once, either when the script
 * calls Damage or, failing that, in Dispose.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Battle
{
  namespace LogAction
  {
    public class MiasmaDamage : System.IDisposable, LogAction
    {
      /// <summary>
      /// One affected character and the armor it loses.
      /// </summary>
      class DamageData
      {
        public Character character_;
        public int damage_;
      }

      private BattleSystem system_;
      private DamageData[] data_;

      public void Set(BattleSystem system, ServerResponse.Log log)
      {
        system_ = system;
        var miasma_damage_log = log as ServerResponse.MiasmaDamageLog;

        var damage_data_list = new List<DamageData>();
        var characters = miasma_damage_log.characters;
        foreach (var c in characters)
        {
          var character = system.GetCharacterByIndex(c.index);
          if (character != null)
          {
            var dd = new DamageData();
            dd.character_ = character;
            dd.damage_ = c.damage;
            damage_data_list.Add(dd);
          }
        }
        data_ = damage_data_list.ToArray();
      }

      public IEnumerator ActionCoroutine(Updater.CoroutineUpdater updater)
      {
        var function = system_.resources.GetScript("State/miasma_damage.lua");
        // Without the script or any damage entries nothing is animated; the damage is still
        // applied later by Damage or Dispose.
        if (function != null && data_.Length > 0)
        {
          system_.ResetAllCharacterForScript();

          var parties = system_.parties;
          // Needs at least two parties, because the entries for indices 0 and 1 are read just
          // below.
          var parties_damage_data = new DamageData[parties.Length][];
          for (int i = 0; i < parties.Length; ++i)
          {
            var current_party = parties[i];
            // 該当陣営に所属するデータだけ使う
            parties_damage_data[i] = data_.Where( a => a.character_.party == current_party).ToArray();
          }

          var party0_exists = parties_damage_data[0].Length > 0;
          var party1_exists = parties_damage_data[1].Length > 0;
          // True when exactly one side is hit. For example, two entries for party 0 and none for
          // party 1 pick index 0.
          if (party0_exists ^ party1_exists)
          {
            // どちらか一方だけ
            var current_party_index = (party0_exists) ? 0 : 1;
            var current_party = parties[current_party_index];
            var current_party_damage_data = parties_damage_data[current_party_index];

            current_party.SetCharacterRotationLookAtOpponent();

            var env_dictionary = new Dictionary<string, object>();
            env_dictionary.Add("targets", current_party_damage_data.Select( a => a.character_.lua_table ).ToArray());
            ScriptEnvDictionaryUtility.SetPositionConversion(env_dictionary, current_party);

            system_.default_camera.SetModSetting(current_party);
            system_.default_camera.LoadCameraSetting();

            // Waits until the script thread finishes.
            yield return system_.StartScript(function, env_dictionary);
          }
          else if (party0_exists && party1_exists)
          {
            // 両方、アニメーションは同時
            system_.SetDoubleMiasmaDamageCamera(true);

            // Both scripts are started before any wait, so the two animations play together.
            var threads = new ScriptThread[parties_damage_data.Length];
            for (int i = 0; i < parties_damage_data.Length; ++i)
            {
              var current_party = parties[i];
              var current_party_damage_data = parties_damage_data[i];

              current_party.SetCharacterRotationLookAtOpponent();

              var env_dictionary = new Dictionary<string, object>();
              // 最大2キャラ分まで渡す.
              env_dictionary.Add("targets", current_party_damage_data.Select( a => a.character_.lua_table ).Take(2).ToArray());
              ScriptEnvDictionaryUtility.SetPositionConversion(env_dictionary, current_party);

              // Each party's script gets its own camera under the name animation_camera.
              env_dictionary.Add("animation_camera", system_.miasma_damage_cameras[i]);
              system_.miasma_damage_cameras[i].SetModSetting(current_party);
              system_.miasma_damage_cameras[i].LoadCameraSetting();

              threads[i] = system_.StartScript(function, env_dictionary);
            }
            // 全部終わるまで待つ
            for (int i = 0; i < threads.Length; ++i)
            {
              // The threads are waited on one after another, but since all are already running the
              // total wait equals the longest one.
              yield return threads[i];
            }

            // Turns off the dual-camera setup once both scripts are done.
            system_.SetDoubleMiasmaDamageCamera(false);
          }
        }
      }

      /// <summary>
      /// Subtracts each character's damage once. Clearing data_ keeps Dispose from subtracting it
      /// again.
      /// </summary>
      public void Damage()
      {
        if (data_ != null)
        {
          foreach (var dd in data_)
          {
            var current_character = dd.character_;
            current_character.armor -= dd.damage_;
          }
          data_ = null;
        }
      }

      public void Dispose()
      {
        if (data_ != null)
        {
          foreach (var dd in data_)
          {
            dd.character_.armor -= dd.damage_;
          }
          data_ = null;
        }

        // Scripts are stopped whether or not damage was still pending.
        system_.StopAllScript();
      }
    }
  }
}
