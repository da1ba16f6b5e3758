/*
 * Runs the action stored by OpenPopup. That popup's callback then picks the next state.
 */
using GachaAPIData;
using UnityEngine;

namespace Gacha.States
{
    public class PopupState : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            state_machine_.openPopupAction.Invoke();
        }
    }
}
