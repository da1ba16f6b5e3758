/*
 * Second ranking state: it waits for the machine's data load, then opens the user ranking view
 * when returning from a profile, or the reward list otherwise. After that it starts the scene,
 * hides the loading indicator, turns input back on and moves to MainState.
 */
using UnityEngine;
using System.Collections;

namespace Ranking.States
{
	public class LoadState : StateBase<StateMachine>
	{
		public override void OnEnter()
		{
			state_machine_.StartCoroutine(LoadCoroutine());
		}

		IEnumerator LoadCoroutine()
		{
			yield return state_machine_.LoadCoroutine();

            if( state_machine_.getReturnUserProfile() )
            {
                state_machine_.pushUserRankingList();

                state_machine_.returnRanking();
                // Allowed only after the first tab is opened, so that opening plays no select
                // sound.
                state_machine_.allowPushSE();
            }
            else
            {
                // 状態指定
                state_machine_.pushRewardList();

                //SE許可
                state_machine_.allowPushSE();
            }

			GameSystem.instance.scene_manager.StartScene();    

            //インジケータ表示をここで消す
			GameSystem.instance.loading_indicator.SetActive(false);

            // 入力戻す
            GameSystem.instance.input_service.isInputEnable = true;

            // ここまで来たら入れる状態
            state_machine_.SetState<MainState>();

            yield return null;
		}
	}
}
