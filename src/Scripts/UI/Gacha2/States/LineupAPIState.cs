/*
 * On entry, requests a box gasha's lineup with the loading indicator shown, stores the response in
 * the scene and opens its probability table, returning to MainState when that table closes.
 */
namespace Gacha2.States
{
	/// <summary>
	/// 箱のガシャのラインナップを取得して確率表を開く
	/// </summary>
	public class LineupAPIState : StateBase<StateMachine>
	{
		public override void OnEnter()
		{
			Request();
		}

		void Request()
		{
			GameSystem.instance.loading_indicator.SetActive(true);
			var api = new WebClient.API.gachaLineupAPI();
			api.success_handler = Success;
			api.failure_handler = Error;
			api.Request(state_machine_.scene.lineupGachaId.ToString());
		}

		void Success(WebClient.API.gachaLineupResponse responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			var scene = state_machine_.scene;
			// The response is handed to the scene before the popup and probability table are
			// opened.
			scene.SetLineupResponse(responce);
			scene.uiRoot.ActiveArrow(false);
			state_machine_.OpenPopup(() => {
				scene.uiRoot.popup.OpenProbabilityTable(scene.lineupGachaGroupId, () => {
					state_machine_.SetState<MainState>();
				});
			});
		}

		void Error(WebClient.API.ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.error_window.Open(responce, false, true, OnErrorWindowCallback);
		}

		void OnErrorWindowCallback(bool result)
		{
			// Whatever the error window returns, the same request is sent again.
			Request();
		}
	}
}
