/*
 * A sub-machine for the member selection screen that keeps a reference to the outer GvG2 machine.
 * Its states use that reference to reach the scene and to switch outer states.
 */
namespace GvG2.States.MemberSelect
{
    public class StateMachine : StateMachineBase_NotComponent<StateMachine>
    {
        public readonly GvG2.States.StateMachine parent_;

        public StateMachine(GvG2.States.StateMachine parent)
        {
            parent_ = parent;
        }
    }
}
