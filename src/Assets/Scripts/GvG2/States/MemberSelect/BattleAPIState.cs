/*
 * Sends the battle request and acts on the result. A non-null response resets the party choice and
 * loads the battle scene with the server response. A null result, which the battle coroutine
 * stores for code 2003, opens the BP recovery window.
 */
using System.Collections;

namespace GvG2.States.MemberSelect
{
    /// <summary>
    /// バトルAPIリクエストを行うステート
    /// </summary>
    public class BattleAPIState : StateBase_NotComponent<StateMachine>
    {
        private System.Collections.IEnumerator state_coroutine_;


        public override void OnEnter()
        {
            // Caches are cleared before the battle, so the guild and enemy lists are fetched again
            // when the scene is entered next.
            this.state_machine_.parent_.scene_.scene_parameter.ClearResponse();
            this.state_coroutine_ = this.StateCoroutine();
            this.state_machine_.parent_.scene_.StartCoroutine(this.state_coroutine_);
        }


        public override void OnExit()
        {
            if (this.state_coroutine_ != null)
            {
                this.state_machine_.parent_.scene_.StopCoroutine(this.state_coroutine_);
            }
        }


        private IEnumerator StateCoroutine()
        {
            GvG2Scene scene = this.state_machine_.parent_.scene_;
            yield return APICoroutines.BattleCoroutine(scene);
            // Cleared before any state change, so OnExit does not stop this coroutine.
            this.state_coroutine_ = null;

            if(scene.battle_event_duel_response != null)
            {//成功
                // The party choice goes back to the first party and its changed flag is cleared,
                // so the next visit starts there.
                scene.scene_parameter.party_index_ = 0;
                scene.scene_parameter.party_index_changed_ = false;
                // The scene parameter travels with the battle so the battle scene can return to
                // GvG2 with its data.
                var param = new BattleSceneParameter(scene.battle_event_duel_response.serverResponse, SceneName.GvG2, this.state_machine_.parent_.scene_.scene_parameter);
                GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, param);
            }
            else
            {//失敗
                this.state_machine_.SetState<BPWindowState>();
            }


            yield break;
        }
    }
}
