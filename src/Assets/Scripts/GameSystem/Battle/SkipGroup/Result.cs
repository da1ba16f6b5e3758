/*
 * Runs the result screen as a coroutine: the left party, parties[0], is turned to its default
 * rotation with weapons hidden, a victory or defeat sound plays, and result.lua starts with the
 * members, the win flag and the badge and tutorial flags. It then runs the result tutorial step
 * and waits until system.replay becomes true, before stopping scripts, restoring every character
 * and the camera, and disposing, which hides the replay and next buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniLuaHelper;

namespace Battle
{
    namespace SkipGroup
    {
        public class Result : Base
        {
            public Result()
            {
            }

            protected override IEnumerator GroupCoroutine()
            {
                bool win = this.system.server_response.winning != 0;

                if (!this.system.cant_skip_and_replay)
                {
                    this.system.ui.SetReplayButtonActive(true);
                    this.system.ui.SetNextButtonActive(true);
                }

                Party[] parties = this.system.parties;
                Party left_party = parties[0];

                left_party.SetCharacterRotationDefault();

                foreach (Character character in left_party.characters)
                {
                    character.ShowWeapon(false);
                }

                this.system.PlayResultSE(win ? "victory" : "defeat");

                {
                    LuaFunction function = this.system.resources.GetScript("State/result.lua");
                    if (function != null)
                    {
                        this.system.ResetAllCharacterForScript();

                        Dictionary<string, object> env_dictionary = new Dictionary<string, object>()
                        {
                            { "members", left_party.characters.Select(a => a.lua_table).ToArray() },
                            { "win", win },
                            { "badgebroken", win && parties[1].armor > 0 },
                        };

                        // A tutorial value of 0 or above marks a tutorial battle;
                        // Tutorial.GetCoroutine likewise treats -1 as none after adding 1.
                        if (this.system.server_response.tutorial >= 0)
                        {
                            env_dictionary.Add("tutorial", true);
                        }

                        this.system.default_camera.ResetModSetting();
                        this.system.default_camera.LoadCameraSetting();

                        // The script's return value is not waited on, so the coroutine goes on to
                        // the tutorial and the replay wait while it plays; StopAllScript ends it.
                        this.system.StartScript(function, env_dictionary);

                        var coroutine = this.system.tutorial.GetCoroutine(this.system, Tutorial.EventType.kResult);
                        if (coroutine != null)
                        {
                            yield return coroutine;
                        }

                        // When skipping is disallowed, Next was not shown above and appears only
                        // after the tutorial step ends.
                        if (this.system.cant_skip_and_replay)
                        {
                            this.system.ui.SetNextButtonActive(true);
                        }

                        while (!this.system.replay)
                        {
                            yield return null;
                        }
                    }
                }

                this.system.StopAllScript();

                // Both parties are restored, including the weapons hidden only on the left party
                // above.
                foreach (Character character in this.system.parties.SelectMany(a => a.characters))
                {
                    character.ShowWeapon(true);
                    character.ResetParameter();
                    character.ResetForScript();
                }

                this.system.StopCameraAnimation();

                this.system.StopResultSE();

                this.Dispose();
            }

            public override void Dispose()
            {
                this.system.ui.SetReplayButtonActive(false);
                this.system.ui.SetNextButtonActive(false);

                base.Dispose();
            }
        }
    }
}
