/*
 * First ranking state: it shows the loading indicator and requests the event's ranking rewards
 * using the eventId from the machine's rankingParamData. On success the response goes to
 * StateMachine.SetResponseData and LoadState follows, with the indicator still shown for LoadState
 * to hide. On failure the indicator is hidden and the screen leaves for HomeMenu. For error code
 * 3009 this happens through a popup's OK button; otherwise it happens after the common error
 * window closes.
 */
using UnityEngine;
using WebClient.API;
using System.Collections.Generic;

namespace Ranking.States
{
	public class APIState : StateBase<StateMachine>
	{
		public override void OnEnter()
		{
			// インジケータ表示
            GameSystem.instance.loading_indicator.SetActive(true);

            // 通信
            eventRankingRewardsAPI request = new eventRankingRewardsAPI();
            request.success_handler =  new WebClient.APIRequest<eventRankingRewardsResponse>.SuccessHandle( Success );
            request.failure_handler =  new WebClient.APIRequest<eventRankingRewardsResponse>.FailureHandle( Error );
            request.Request( state_machine_.rankingParamData.eventId );
		}

        // ランキング報酬通信成功した場合
        void Success( eventRankingRewardsResponse response )
		{
            // レスポンスデータをマシンにセット
            state_machine_.SetResponseData( response.response );

            // 値をセットしたら、次へ
            state_machine_.SetState<LoadState>();
		}
        /// <summary>
        /// 通信失敗
        /// </summary>
        /// <param name="responce">Responce.</param>
        void Error( ErrorClass responce )
		{
			GameSystem.instance.loading_indicator.SetActive(false);

            if (responce.code == 3009)
            {
                // 決められた時間外でした
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }));
                GameSystem.instance.common_popup_window.Open(DuelDataManager.Instance.gvg_period_outside_text, buttons);
            }
            else
			{
                // ErrorState ignores the window's result, so every way of closing it leads to
                // HomeMenu.
                GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
			}
		}
        // エラー後、遷移
        void ErrorState( bool result )
        {
            GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
        }
	}
}
