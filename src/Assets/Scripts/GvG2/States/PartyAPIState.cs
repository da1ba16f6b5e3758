/*
 * Loads the party and character data that deck selection needs, fetching each only when it is not
 * cached in the scene parameter. It then builds the per-party weapon data and deck information,
 * and shows the current party's stats and weapons. The work runs as a coroutine on the scene;
 * OnExit stops it if it has not finished. It then routes to StartupState on the first pass, or
 * straight to the state chosen by the scene parameter after that.
 */
using System.Collections;
using System.Linq;
using WebClient.API;

namespace GvG2.States
{
    public class PartyAPIState : StateBase_NotComponent<StateMachine>
    {
        /// <summary>
        /// Non-null only while the coroutine is still working; it is cleared before the state
        /// changes.
        /// </summary>
        private IEnumerator state_coroutine_;

        public PartyAPIState()
        {
        }

        public override void OnEnter()
        {
            state_coroutine_ = StateCoroutine();
            state_machine_.scene_.StartCoroutine(state_coroutine_);
        }

        public override void OnExit()
        {
            if (null != state_coroutine_)
            {
                state_machine_.scene_.StopCoroutine(state_coroutine_);
            }
        }

        private IEnumerator StateCoroutine()
        {
            var scene = state_machine_.scene_;

            var scene_parameter = scene.scene_parameter;
            if (null == scene_parameter.parties_)
            {
                // The API coroutines are expected to fill parties_ and characters_; the Select
                // below depends on both.
                yield return APICoroutines.GetParties(scene);
            }

            if (null == scene_parameter.characters_)
            {
                yield return APICoroutines.GetCharacters(scene);
            }

            // Builds one weapon data entry per party, in party order, so weapon_data_[i] matches
            // parties_[i].
            scene_parameter.weapon_data_ = scene_parameter.parties_.Select(a => GvG2SceneParameter.GetWeaponData(a, scene_parameter.characters_)).ToArray();
            scene.deck_information = DeckSelectButton.CalculateDeckInformation(scene_parameter.parties_, scene_parameter.characters_);

            scene.ui_root.member_select_root.deck_select_button_component.SetData(scene_parameter.parties_, scene.deck_information);
            // party_index_ picks the current deck. The deck information and weapon data arrays
            // both follow party order, so the same index works in both.
            scene.ui_root.user_parameter_window.SetParameter(scene.deck_information[scene_parameter.party_index_]);
            scene.ui_root.weapon_window.SetWeaponData(scene_parameter.weapon_data_[scene_parameter.party_index_]);

            state_coroutine_ = null;
            // startup_ is set only by StartupState.OnEnter, so this branch runs StartupState the
            // first time only.
            if (false == state_machine_.startup_)
            {
                state_machine_.SetState<StartupState>();
            }
            else
            {
                state_machine_.SetStateFromParameter();
            }
            yield return null;
        }
    }
}
