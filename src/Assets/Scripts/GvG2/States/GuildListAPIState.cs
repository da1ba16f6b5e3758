/*
 * Gets the guild list, from the cache while IsNeedGetGuildRequest says it is valid or from the API
 * otherwise, and then always moves to the party request state, even when the stored response is
 * null.
 */
using System.Collections;

namespace GvG2.States
{
    /// <summary>
    /// エリアリスト取得APIを実行するステート
    /// </summary>
    public class GuildListAPIState : StateBase_NotComponent<StateMachine>
    {
        private System.Collections.IEnumerator state_coroutine_;


        public override void OnEnter()
        {
            this.state_coroutine_ = this.StateCoroutine();
            this.state_machine_.scene_.StartCoroutine(this.state_coroutine_);
        }


        public override void OnExit()
        {
            if (this.state_coroutine_ != null)
            {
                this.state_machine_.scene_.StopCoroutine(this.state_coroutine_);
            }
        }


        private IEnumerator StateCoroutine()
        {
            GvG2Scene scene = this.state_machine_.scene_;
            // On a cache hit the UI is refilled and the timer is reset from the stored timestamp.
            if(!scene.SetGetGuildListResponseFromCache())
            {
                yield return APICoroutines.GetGuildListCotouine(scene);
            }
            // Cleared before SetState, so OnExit does not stop the coroutine that is making the
            // call.
            this.state_coroutine_ = null;

            //　パーティリストAPIまで飛ばしてしまう
            this.state_machine_.SetState<PartyAPIState>();
            yield return null;
        }
    }
}
