/*
 * Gets the enemy list for the chosen guild, from the per-guild cache or from the API, then moves
 * on. A non-null result leads to member selection. A null result clears the caches and goes back
 * to the guild list state, which then has to fetch a new list.
 */
using System.Collections;

namespace GvG2.States
{
    /// <summary>
    /// 対戦相手リストAPIを実行するステート
    /// </summary>
    public class EnemyListAPIState : StateBase_NotComponent<StateMachine>
    {
        private System.Collections.IEnumerator state_coroutine_;


        public override void OnEnter()
        {
            this.state_coroutine_ = this.StateCoroutine();
            this.state_machine_.scene_.StartCoroutine(this.state_coroutine_);
        }


        public override void OnExit()
        {
            // Only stops a coroutine that is still running; the coroutine sets the field to null
            // before it changes state.
            if (this.state_coroutine_ != null)
            {
                this.state_machine_.scene_.StopCoroutine(this.state_coroutine_);
            }
        }


        private IEnumerator StateCoroutine()
        {
            GvG2Scene scene = this.state_machine_.scene_;
            // On a cache hit the UI is refilled from the stored list and no request is sent.
            if(!scene.SetGetEnemyListResponseFromCache())
            {
                yield return APICoroutines.GetEnemyListCoroutine(scene);
            }
            // Cleared before SetState, so OnExit, if SetState calls it, does not stop this
            // coroutine.
            this.state_coroutine_ = null;

            if (scene.last_enemy_list_response != null)
            {
                this.state_machine_.SetState<MemberSelectState>();
            }
            else
            {
                // Clearing the guild list makes IsNeedGetGuildRequest true, so GuildListAPIState
                // calls the API instead of reusing the cache.
                scene.scene_parameter.ClearResponse();
                this.state_machine_.SetState<GuildListAPIState>();
            }
            yield return null;
        }
    }
}
