/*
 * Opens the BP recovery window and waits for it to close. The window's callback only sets a flag;
 * OnUpdate sees the flag on a later frame and returns to the list state.
 */
namespace GvG2.States.MemberSelect
{
    /// <summary>
    /// BP回復ウィンドウのステート
    /// </summary>
    public class BPWindowState : StateBase_NotComponent<StateMachine>
    {
        /// <summary>
        /// ウィンドュが閉じられたかどうか
        /// </summary>
        private bool callbacked_;


        public override void OnEnter()
        {
            //　BP回復ウィンドウを開く
            GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.BP, this.state_machine_.parent_.scene_.scene_parameter, WindowCallback);
        }


        public override void OnUpdate()
        {
            if(this.callbacked_)
            {
                // The state change happens in OnUpdate, not in the window callback.
                this.state_machine_.SetState<ListState>();
            }
        }


        public override void OnExit()
        {
            // Clears back key handlers the window may have left behind before the next state binds
            // its own.
            GameSystem.instance.android_backkey.Reset();
        }
        

        private void WindowCallback()
        {
            this.callbacked_ = true;
        }
    }
}
