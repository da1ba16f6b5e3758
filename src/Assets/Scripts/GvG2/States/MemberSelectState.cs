/*
 * An outer state that shows the member selection UI and runs its own sub-state machine, starting
 * at ListState. It forwards each update to the sub-machine. On exit it disposes the sub-machine
 * and then clears and hides the UI.
 */
using GvG2.States.MemberSelect;

namespace GvG2.States
{
    public class MemberSelectState : StateBase_NotComponent<StateMachine>
    {
        private MemberSelect.StateMachine sub_state_machine_;

        public MemberSelectState()
        {
        }

        public override void OnEnter()
        {
            var gvg2_root = state_machine_.scene_.ui_root;
            gvg2_root.back_button.gameObject.SetActive(true);
            var member_select_root = gvg2_root.member_select_root;
            member_select_root.gameObject.SetActive(true);
            // Reposition runs after activation, so the layout works on an active object.
            member_select_root.Reposition();

            // A new sub-machine is built on each entry, so member selection always starts at
            // ListState with no state left from an earlier visit.
            sub_state_machine_ = new MemberSelect.StateMachine(state_machine_);
            sub_state_machine_.SetState<ListState>();
        }

        public override void OnUpdate()
        {
            sub_state_machine_.Update();
        }

        public override void OnExit()
        {
            // Disposed before the member select UI is cleared and hidden.
            sub_state_machine_.Dispose();

            var gvg2_root = state_machine_.scene_.ui_root;
            gvg2_root.back_button.gameObject.SetActive(false);
            var member_select_root = state_machine_.scene_.ui_root.member_select_root;
            member_select_root.Clear();
            member_select_root.gameObject.SetActive(false);
        }
    }
}
