/*
 * The resting sub-state of member selection, which wires the UI's inputs to transitions. An enemy
 * item click stores the enemy and goes to BattleConfirmationState. The back button and Android
 * back key both switch the outer machine to AreaSelectState. The organization button leaves for
 * the TeamEdit scene, and the deck button enters DeckSelectState. Every handler hooked in OnEnter
 * is unhooked in OnExit, so re-entering the state does not stack callbacks.
 */
using GvG2.UI;
using WebClient.API;

namespace GvG2.States.MemberSelect
{
    public class ListState : StateBase_NotComponent<StateMachine>
    {
        /// <summary>
        /// Holds the button-callback pairs bound in OnEnter, so that OnExit can remove all of them
        /// with one Dispose.
        /// </summary>
        private EventTriggerList event_trigger_list_;

        public ListState()
        {
        }

        public override void OnEnter()
        {
            var scene = state_machine_.parent_.scene_;
            var gvg2_root = scene.ui_root;
            var member_select_root = gvg2_root.member_select_root;
            member_select_root.on_item_click += OnItemClick;

            // Set only after DeckSelectState has written a new party index, so the button shows
            // the deck that was just picked.
            if (scene.scene_parameter.party_index_changed_)
            {
                gvg2_root.member_select_root.deck_select_button_component.SetIndex(scene.scene_parameter.party_index_);
            }

            // No extra set or dispose actions are needed here; the list only tracks the onClick
            // bindings.
            event_trigger_list_ = new EventTriggerList(null, null);
            event_trigger_list_.Set(gvg2_root.back_button, OnBackButton);
            event_trigger_list_.Set(gvg2_root.member_select_root.organization_button, OnOrganizationButton);
            event_trigger_list_.Set(gvg2_root.member_select_root.deck_select_button, OnDeckSelectButton);

            // Reset first so that only this state's back handler stays bound.
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(OnBackButton);
        }

        public override void OnExit()
        {
            var gvg2_root = state_machine_.parent_.scene_.ui_root;
            var member_select_root = gvg2_root.member_select_root;
            // Must match the += in OnEnter; otherwise every later entry would add another
            // OnItemClick call per click.
            member_select_root.on_item_click -= OnItemClick;

            event_trigger_list_.Dispose();

            GameSystem.instance.android_backkey.Reset();
        }

        private void OnItemClick(eventGvgGetEnemyListResponse.EnemyData data)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            // BattleConfirmationState is expected to read the chosen enemy from the scene's
            // select_enemy_data.
            state_machine_.parent_.scene_.select_enemy_data = data;
            state_machine_.SetState<BattleConfirmationState>();
        }

        private void OnBackButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            // Switches the outer GvG2 machine rather than this sub-machine, which leaves member
            // selection altogether.
            state_machine_.parent_.SetState<AreaSelectState>();
        }

        private void OnOrganizationButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            var edit_type = state_machine_.parent_.scene_.scene_parameter.guild_list_response_.partyType;
            // The party cache is cleared before the team edit scene opens, so party data is not
            // reused from before the edit.
            state_machine_.parent_.scene_.scene_parameter.ClearPartyCache();
            var team_edit_setting = new TeamEditSetting();
            team_edit_setting.edit_type_ = edit_type;
            // Passes the scene name and the current scene parameter with the team edit setting,
            // which lets the team edit scene return to GvG2 with this context.
            team_edit_setting.scene_name_ = SceneName.GvG2;
            team_edit_setting.parameter_ = state_machine_.parent_.scene_.scene_parameter;
            GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, team_edit_setting);
        }

        private void OnDeckSelectButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            state_machine_.SetState<DeckSelectState>();
        }
    }
}
