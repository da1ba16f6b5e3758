/*
 * Idle state entered after LoadState, once the screen accepts input.
 */
using UnityEngine;

namespace Ranking.States
{
	public class MainState : StateBase<StateMachine>
	{
	}
}
