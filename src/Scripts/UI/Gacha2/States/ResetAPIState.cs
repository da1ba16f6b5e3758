/*
 * Sends a gacha reset request for scene.resetGachaId while the loading indicator is shown. On
 * success it hides the indicator and moves to ListAPIState. On failure it opens the error window
 * and sends the request again when that window calls back.
 */
using WebClient;
using WebClient.API;

namespace Gacha2.States
{
	public class ResetAPIState : StateBase<StateMachine>
	{
		string hash_;

		public ResetAPIState()
		{
		}

		public override void OnEnter()
		{
			Request();
		}

		void Request()
		{
			GameSystem.instance.loading_indicator.SetActive(true);

			var request = new gachaResetAPI();
			request.success_handler = Success;
			request.failure_handler = Error;
			request.Request( state_machine_.scene.resetGachaId.ToString() );
		}

		private void Success(gachaResetResponse responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);

			state_machine_.SetState<ListAPIState>();
		}

		private void Error(ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);

			GameSystem.instance.error_window.Open(
				responce,
				false,
				true,
				OnErrorWindowCallback);
		}

		void OnErrorWindowCallback(bool result)
		{
			// Retries whatever result the error window reports.
			Request();
		}
	}
}
