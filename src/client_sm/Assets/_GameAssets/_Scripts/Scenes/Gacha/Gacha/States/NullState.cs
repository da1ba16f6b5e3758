/*
 * Empty state with no handlers, entered while the gacha screen is being left.
 */
namespace Gacha.States
{
    public class NullState : StateBase<StateMachine>
    {
    }
}
