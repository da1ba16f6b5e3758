/*
 * A sub-state that opens the deck picker and waits for it to close. It then copies the chosen deck
 * index into the shared scene parameter, shows that deck's stats and weapons, and returns to
 * ListState.
 */
namespace GvG2.States.MemberSelect
{
    public class DeckSelectState : StateBase_NotComponent<StateMachine>
    {
        public DeckSelectState()
        {
        }

        public override void OnEnter()
        {
            var scene = state_machine_.parent_.scene_;
            // The window is opened once on entry; OnUpdate then polls its window_is_open flag
            // instead of being called back.
            scene.ui_root.member_select_root.deck_select_button_component.OpenWindow();
        }

        public override void OnUpdate()
        {
            var scene = state_machine_.parent_.scene_;
            var deck_select_button = scene.ui_root.member_select_root.deck_select_button_component;
            // The picker counts as finished as soon as its window is no longer open, whatever the
            // user chose.
            if (!deck_select_button.window_is_open)
            {
                var scene_parameter = scene.scene_parameter;
                scene_parameter.party_index_ = deck_select_button.deck_index;
                // ListState reads this flag on entry and syncs the deck button's index from
                // party_index_.
                scene_parameter.party_index_changed_ = true;

                // The deck information and weapon data arrays are indexed by party index, so this
                // deck index must be within range of both.
                scene.ui_root.user_parameter_window.SetParameter(scene.deck_information[scene_parameter.party_index_]);
                scene.ui_root.weapon_window.SetWeaponData(scene_parameter.weapon_data_[scene_parameter.party_index_]);

                state_machine_.SetState<ListState>();
            }
        }

        public override void OnExit()
        {
            // Clears any Android back key handler, so the picker's back key binding does not carry
            // into the next state.
            GameSystem.instance.android_backkey.Reset();
        }
    }
}
