/*
 * An empty state, entered after MainState hands control to another scene.
 */
namespace Gacha2.States
{
	public class NullState : StateBase<StateMachine>
	{
		public NullState()
		{
		}
	}
}
