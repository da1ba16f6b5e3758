/*
 * Sends the reset request for scene.resetGachaId, which MainState sets before it enters this
 * state, and then reloads the list through ListAPIState. LoadState therefore still finds
 * resetGachaId above zero and shows the reset popup. Failures open an error window whose callback
 * sends the request again.
 */
namespace Gacha.States
{
    public class ResetAPIState : StateBase<StateMachine>
    {
        string hash_;

        public override void OnEnter()
        {
            Request();
        }

        void Request()
        {
            GameSystem.instance.loading_indicator.SetActive(true);
            var api = new WebClient.API.gachaResetAPI();
            api.success_handler = Success;
            api.failure_handler = Error;
            api.Request(state_machine_.scene.resetGachaId.ToString());
        }

        void Success(WebClient.API.gachaResetResponse responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            state_machine_.SetState<ListAPIState>();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.error_window.Open(responce, false, true, OnErrorWindowCallback);
        }

        void OnErrorWindowCallback(bool result)
        {
            Request();
        }
    }
}
