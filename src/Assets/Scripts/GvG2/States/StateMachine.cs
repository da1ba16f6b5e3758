/*
 * The outer GvG2 state machine. It holds the scene that every state reads, plus a startup_ flag
 * recording that StartupState has run. SetStateFromParameter is the shared routing point: with no
 * selected guild it goes to area selection, otherwise to loading that guild's enemy list.
 */
using GvG2.States;

namespace GvG2.States
{
    public class StateMachine : StateMachineBase_NotComponent<StateMachine>
    {
        public readonly GvG2Scene scene_;
        /// <summary>
        /// False until StartupState.OnEnter sets it; PartyAPIState branches on it.
        /// </summary>
        public bool startup_;

        public StateMachine(GvG2Scene scene)
        {
            scene_ = scene;
        }

        public void SetStateFromParameter()
        {
            // A select_guild_id_ of 0 means no guild is chosen, for example 0 leads to
            // AreaSelectState and 12 leads to EnemyListAPIState.
            if (0 == scene_.scene_parameter.select_guild_id_)
            {
                SetState<AreaSelectState>();
            }
            else
            {
                SetState<EnemyListAPIState>();
            }
        }
    }
}
