/*
 * Runs the state machine's openPopupAction as soon as it is entered.
 */
namespace Gacha2.States
{
	public class PopupState : StateBase<StateMachine>
	{
		public PopupState()
		{
		}

		public override void OnEnter()
		{
			state_machine_.openPopupAction ();
		}
	}
}
