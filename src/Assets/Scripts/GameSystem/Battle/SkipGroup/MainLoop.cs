/*
 * Plays a battle from the server response as one coroutine: an optional title script, a confront
 * script per party with cheer messages and that party's skill and support effects, a snapshot of
 * all buffer effects, an optional start script, each server log as a LogAction with any tutorial
 * step beside it, and a badge-broken finish when the loser still has armor. The fields record
 * progress, and Dispose uses them to finish what is left without playback: it recomputes buffer
 * effects if they are unsaved and builds and disposes every unplayed log action. After a full run,
 * its closing Dispose only resets the UI.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UniLuaHelper;

namespace Battle
{
	namespace SkipGroup
	{
        public class MainLoop : Base
        {
            /// <summary>
            /// True once every character's buffer effects are saved, either after the confront
            /// phase or by SaveBufferEffects; while false, Dispose does the save itself.
            /// </summary>
            private bool buffer_effect_saved_;
            /// <summary>
            /// Set just before the log phase; while false, Dispose makes its own enumerator
            /// starting at the first log.
            /// </summary>
            private bool main_started_;
            /// <summary>
            /// Cursor over the server logs shared with Dispose, which continues from wherever the
            /// loop left it; null after the last log.
            /// </summary>
            private IEnumerator<ServerResponse.Log> log_enumerator_;
            /// <summary>
            /// The action now playing, or null between actions; Dispose disposes it if set.
            /// </summary>
            private LogAction.LogAction log_action_;

            public MainLoop()
            {
            }

            protected override IEnumerator GroupCoroutine()
            {
                // Both flags start false on each run, so Dispose treats every step as not yet
                // done.
                this.buffer_effect_saved_ = false;
                this.main_started_ = false;

                // Tutorial battles 1 and 2 set cant_skip_and_replay in their initialize step,
                // which keeps this button hidden.
                if (!this.system.cant_skip_and_replay)
                {
                    this.system.ui.SetSkipButtonActive(true);
                }

                {
                    // Each script step is optional: if the resource lookup returns null, that step
                    // is skipped and nothing is waited on.
                    LuaFunction function = this.system.resources.GetScript("State/title.lua");
                    if (function != null)
                    {
                        this.system.default_camera.ResetModSetting();
                        this.system.default_camera.LoadCameraSetting();

                        yield return this.system.StartScript(function);
                    }
                }

                {
                    // One pass per party, in array order: its confront script, its cheer lines,
                    // then the skill and support effects whose user is in that party.
                    LuaFunction function = this.system.resources.GetScript("State/confront.lua");
                    if (function != null)
                    {
                        Party[] confront_parties = this.system.parties;
                        for (int party_index = 0; party_index < confront_parties.Length; party_index++)
                        {
                            Party party = confront_parties[party_index];

                            this.system.ResetAllCharacterForScript();
                            party.SetCharacterRotationLookAtOpponent();

                            Dictionary<string, object> env_dictionary = new Dictionary<string, object>()
                            {
                                { "members", party.characters.Select(a => a.lua_table).ToArray() },
                            };
                            ScriptEnvDictionaryUtility.SetPositionConversion(env_dictionary, party);

                            this.system.default_camera.SetModSetting(party);
                            this.system.default_camera.LoadCameraSetting();

                            yield return this.system.StartScript(function, env_dictionary);

                            // The confront tutorial step runs only after the first party's script.
                            if (party_index == 0)
                            {
                                var coroutine = this.system.tutorial.GetCoroutine(this.system, Tutorial.EventType.kConfront);
                                if (coroutine != null)
                                {
                                    yield return coroutine;
                                }
                            }

                            UI.Party ui_party = this.system.ui.parties[party_index];
                            Character[] characters = party.characters;
                            var battle_messages = GameSystem.instance.master_data_service.masterBattleMessages.GetValues();

                            {
                                // Chooses a confront cheer line from master data. The first
                                // character's kConfront rows are searched for a later member whose
                                // id equals a row's value; the first such member gives a two-line
                                // exchange, with the partner replying from its own row whose value
                                // is the first character's id. Otherwise the row with value 0 is
                                // used, if any. Example: members 10, 20, 30 and rows for 10 with
                                // values 30 and 0: 20 has no row, 30 does, so 10 says its line for
                                // 30 and 30 answers with its row for 10.
                                var first_character = characters[0];
                                var first_character_confront_message_data = battle_messages.Where(a => a.characterId == (int)first_character.character_id && a.action == (int)MasterBattleMessageData.Action.kConfront).ToArray();
                                Character second_character = null;
                                MasterBattleMessageData message_data = null;
                                for (int i = 1; i < characters.Length; i++)
                                {
                                    var member_character = characters[i];
                                    message_data = first_character_confront_message_data.FirstOrDefault(a => a.value == (int)member_character.character_id);
                                    if (message_data != null)
                                    {
                                        second_character = member_character;
                                        break;
                                    }
                                }
                                // message_data is non-null here only after a match, and every
                                // match sets second_character.
                                if (message_data != null)
                                {
                                    ui_party.SetCheerData(first_character.character_id, message_data.message, message_data.time, first_character, message_data.file);

                                    var second_character_confront_message_data = battle_messages.Where(a => a.characterId == (int)second_character.character_id && a.action == (int)MasterBattleMessageData.Action.kConfront);
                                    if (second_character_confront_message_data != null)
                                    {
                                        message_data = second_character_confront_message_data.FirstOrDefault(a => a.value == (int)first_character.character_id);
                                        if (message_data != null)
                                        {
                                            ui_party.SetCheerData(second_character.character_id, message_data.message, message_data.time, second_character, message_data.file);
                                        }
                                    }
                                }
                                else
                                {
                                    message_data = first_character_confront_message_data.FirstOrDefault(a => a.value == 0);
                                    if (message_data != null)
                                    {
                                        ui_party.SetCheerData(first_character.character_id, message_data.message, message_data.time, first_character, message_data.file);
                                    }
                                }
                            }

                            while (ui_party.IsCheerAnimationRunning())
                            {
                                yield return null;
                            }

                            // Only effects whose user is in this party apply in this pass; entries
                            // whose user or target index resolves to no character are ignored.
                            foreach (ServerResponse.SkillEffect skill_effect in this.system.server_response.skills)
                            {
                                Character skill_user = this.system.GetCharacterByIndex(skill_effect.index);
                                if (skill_user != null && skill_user.party.index == party_index)
                                {
                                    Character skill_target = this.system.GetCharacterByIndex(skill_effect.target);
                                    if (skill_target != null)
                                    {
                                        skill_target.SkillEffect(skill_effect);
                                    }
                                }
                            }

                            // Icon animations from the skill effects finish and are reset before
                            // support effects start.
                            while (this.system.ui.IsBufferIconAnimationRunning())
                            {
                                yield return null;
                            }
                            this.system.ui.ResetBufferIconAnimation();

                            // Support effects of this party run one at a time: the supporter's
                            // message shows as a cheer, the effect hits the target, and both
                            // animations finish before the next; when the target does not resolve,
                            // the cheer is still set but nothing waits.
                            foreach (ServerResponse.SupportEffect support_effect in this.system.server_response.supports)
                            {
                                SupportCharacter skill_user = this.system.GetSupportCharacterByIndex(support_effect.index);
                                if (skill_user != null && skill_user.party.index == party_index)
                                {
                                    ui_party.SetCheerData(skill_user.character_id, support_effect.message);

                                    Character skill_target = this.system.GetCharacterByIndex(support_effect.target);
                                    if (skill_target != null)
                                    {
                                        skill_target.SkillEffect(support_effect);

                                        while (ui_party.IsCheerAnimationRunning())
                                        {
                                            yield return null;
                                        }
                                        while (this.system.ui.IsBufferIconAnimationRunning())
                                        {
                                            yield return null;
                                        }
                                        this.system.ui.ResetBufferIconAnimation();
                                    }
                                }
                            }

                            this.system.ResetAllCharacterForScript();
                            this.system.StopCameraAnimation();
                        }
                    }
                }

                // Runs once all confront passes are done; the flag stops Dispose from rebuilding
                // this snapshot.
                foreach (Character character in this.system.parties.SelectMany(a => a.characters))
                {
                    character.SaveBufferEffects();
                }

                this.buffer_effect_saved_ = true;

                {
                    LuaFunction function = this.system.resources.GetScript("State/start.lua");
                    if (function != null)
                    {
                        this.system.ResetAllCharacterForScript();
                        this.system.default_camera.ResetModSetting();
                        this.system.default_camera.LoadCameraSetting();

                        yield return this.system.StartScript(function);
                    }
                }

                this.main_started_ = true;

                this.system.ui.SetMaxTurn(3);
                this.system.ui.ResetTurn();

                // The cast yields a generic enumerator; storing it in the field lets Dispose
                // continue from the current log.
                this.log_enumerator_ = ((IEnumerable<ServerResponse.Log>)this.system.server_response.logs).GetEnumerator();
                while (this.log_enumerator_.MoveNext())
                {
                    // Logs whose type has no action give null and are skipped with no pause.
                    this.log_action_ = this.CreateLogAction(this.log_enumerator_.Current);
                    if (this.log_action_ != null)
                    {
                        this.system.log_action = this.log_action_;

                        // The tutorial step starts on the updater so it runs alongside the action;
                        // it is waited on afterwards, so the next log waits for both.
                        var tutorial_enumerator = this.system.tutorial.GetCoroutine(this.system, Tutorial.EventType.kLog, this.log_enumerator_.Current);
                        Updater.Coroutine tutorial_coroutine = null;
                        if (tutorial_enumerator != null)
                        {
                            tutorial_coroutine = this.updater.StartCoroutine(tutorial_enumerator);
                        }

                        yield return this.log_action_.ActionCoroutine(this.updater);

                        if (tutorial_coroutine != null)
                        {
                            yield return tutorial_coroutine;
                        }

                        // Clearing the field keeps Dispose from disposing this action a second
                        // time.
                        this.log_action_.Dispose();
                        this.log_action_ = null;
                        this.system.log_action = null;
                    }
                }
                this.log_enumerator_ = null;

                // A nonzero winning value means parties[0] won, the same test Result uses.
                Party[] parties = this.system.parties;
                Party win_party;
                Party lose_party;
                if (this.system.server_response.winning != 0)
                {
                    win_party = parties[0];
                    lose_party = parties[1];
                }
                else
                {
                    win_party = parties[1];
                    lose_party = parties[0];
                }

                // If the loser still has armor, one finishing script plays with a random armored
                // attacker from the winners, a random armored target from the losers, and a script
                // function picked at random from the attacker's array with an offset of 1.
                if (lose_party.armor > 0)
                {
                    Character[] attackers = win_party.characters.Where(a => a.armor > 0).ToArray();
                    Character attacker = attackers[this.system.random.Range(0, attackers.Length)];

                    var function = attacker.lua_functions[1 + this.system.random.Range(0, 3)];
                    if (function != null)
                    {
                        this.system.ResetAllCharacterForScript();

                        Dictionary<string, object> env_dictionary = new Dictionary<string, object>();

                        Character[] targets = lose_party.characters.Where(a => a.armor > 0).ToArray();
                        Character target = targets[this.system.random.Range(0, targets.Length)];
                        env_dictionary.Add("target", target.lua_table);
                        env_dictionary.Add("attacker", attacker.lua_table);
                        env_dictionary.Add("badgebroken", true);

                        // The target is moved to its local origin, turned and shown only for this
                        // script, then hidden again.
                        target.transform.localPosition = Vector3.zero;
                        target.SetRotationLookAtOpponent();
                        target.visible = true;

                        attacker.SetRotationLookAtOpponent();
                        var attacker_rotation = attacker.transform.localRotation;

                        this.system.default_camera.SetModSetting(attacker);
                        this.system.default_camera.LoadCameraSetting();
                        ScriptEnvDictionaryUtility.SetPositionRotation(env_dictionary, attacker_rotation);
                        env_dictionary.Add("attacker_rotation", attacker_rotation);

                        yield return this.system.StartScript(function, env_dictionary);

                        target.visible = false;

                        this.system.StopCameraAnimation();
                    }
                }

                this.Dispose();
            }

            /// <summary>
            /// Completes without playback whatever the coroutine had not reached, then resets the
            /// cheer, icon and button UI and calls the base Dispose.
            /// </summary>
            public override void Dispose()
            {
                this.system.ui.ResetBufferIconAnimation();
                this.system.ui.ResetCheer();

                // Confront phase unfinished: all skill and support effects are applied and saved
                // in one step.
                if (!this.buffer_effect_saved_)
                {
                    SaveBufferEffects();
                }

                // Log phase never begun: every log still needs applying, so the enumerator starts
                // at the first log.
                if (!this.main_started_)
                {
                    this.log_enumerator_ = ((IEnumerable<ServerResponse.Log>)this.system.server_response.logs).GetEnumerator();
                }

                this.system.ui.SetEnabledArmorGaugeDrop(false);

                this.system.StopAllScript();
                // The enumerator is already past the current action's log, so the loop below does
                // not build it again.
                if (this.log_action_ != null)
                {
                    this.log_action_.Dispose();
                }
                if (this.log_enumerator_ != null)
                {
                    // Each remaining log's action is built and disposed at once, without
                    // ActionCoroutine, so its Dispose work happens with no animation.
                    while (this.log_enumerator_.MoveNext())
                    {
                        LogAction.LogAction log_action = this.CreateLogAction(this.log_enumerator_.Current);
                        if (log_action != null)
                        {
                            log_action.Dispose();
                        }
                    }
                }

                this.system.ui.SetEnabledArmorGaugeDrop(true);
                this.system.ui.SetSkipButtonActive(false);

                base.Dispose();
            }

            /// <summary>
            /// Rebuilds the buffer snapshot from server data in one step: parameters are reset on
            /// every character, then every skill and support effect whose user and target resolve
            /// is applied with no party filter, cheer or wait, and the result is saved, with icon
            /// animation off throughout.
            /// </summary>
            private void SaveBufferEffects()
            {
                this.buffer_effect_saved_ = true;

                this.system.ui.SetBufferIconAnimationEnabled(false);

                foreach (Character character in this.system.parties.SelectMany(a => a.characters))
                {
                    character.ResetParameter();
                }

                foreach (ServerResponse.SkillEffect skill_effect in this.system.server_response.skills)
                {
                    Character skill_user = this.system.GetCharacterByIndex(skill_effect.index);
                    if (skill_user != null)
                    {
                        Character skill_target = this.system.GetCharacterByIndex(skill_effect.target);
                        if (skill_target != null)
                        {
                            skill_target.SkillEffect(skill_effect);
                        }
                    }
                }
                foreach (ServerResponse.SupportEffect support_effect in this.system.server_response.supports)
                {
                    SupportCharacter skill_user = this.system.GetSupportCharacterByIndex(support_effect.index);
                    if (skill_user != null)
                    {
                        Character skill_target = this.system.GetCharacterByIndex(support_effect.target);
                        if (skill_target != null)
                        {
                            skill_target.SkillEffect(support_effect);
                        }
                    }
                }

                foreach (Character character in this.system.parties.SelectMany(a => a.characters))
                {
                    character.SaveBufferEffects();
                }

                this.system.ui.SetBufferIconAnimationEnabled(true);
            }

            /// <summary>
            /// kAttack maps to Attack, kMiasmaDamage to MiasmaDamage and any other type to null,
            /// which callers skip; Set binds a created action to the system and the log.
            /// </summary>
            private LogAction.LogAction CreateLogAction(ServerResponse.Log log)
            {
                LogAction.LogAction log_action = null;

                switch (log.logType)
                {
                case ServerResponse.LogType.kAttack:
                    log_action = new LogAction.Attack();
                    break;
                case ServerResponse.LogType.kMiasmaDamage:
                    log_action = new LogAction.MiasmaDamage();
                    break;
                }

                if (log_action != null)
                {
                    log_action.Set(this.system, log);
                }

                return log_action;
            }
        }
	}
}
