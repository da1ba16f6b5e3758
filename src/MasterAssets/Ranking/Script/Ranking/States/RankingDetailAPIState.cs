/*
 * Ranking state that shows the loading indicator and requests a rank list with fixed arguments. On
 * failure the indicator is hidden. Error code 3009 opens a popup whose OK button goes to HomeMenu.
 * Any other error opens the error window, after which ErrorState goes to HomeMenu whatever the
 * result.
 */
using UnityEngine;
using WebClient.API;
using System.Collections.Generic;

namespace Ranking.States
{
	public class RankingDetailAPIState : StateBase<StateMachine>
	{
		public override void OnEnter()
		{
            // インジケータ表示
            GameSystem.instance.loading_indicator.SetActive(true);

            eventRankingRankListAPI request = new eventRankingRankListAPI();
            request.success_handler =  new WebClient.APIRequest<eventRankingRankListResponse>.SuccessHandle( Success );
            request.failure_handler =  new WebClient.APIRequest<eventRankingRankListResponse>.FailureHandle( Error );
            request.Request( 6, 3, 1, 0 );
		}

        // ランキング通信成功した場合
        void Success( eventRankingRankListResponse response )
		{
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
