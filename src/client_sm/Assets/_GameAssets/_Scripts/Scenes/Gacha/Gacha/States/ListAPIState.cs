/*
 * Loads the gacha list, or the scene's tutorial list in tutorial mode, stores it on the scene and
 * moves on to LoadState. The request covers the screen with a mask and the loading indicator. Any
 * failure opens an error window whose callback sends the request again, so the state moves on only
 * after a success.
 */
namespace Gacha2.States
{
    public class ListAPIState : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                state_machine_.scene.SetTutorialListResponse();
                state_machine_.SetState<LoadState>();
                return;
            }

            Request();
        }

        void Request()
        {
            state_machine_.scene.uiRoot.mask.SetActive(true);
            GameSystem.instance.loading_indicator.SetActive(true);
            var api = new WebClient.API.gachaListAPI();
            api.success_handler = Success;
            api.failure_handler = Error;
            api.Request();
        }

        void Success(WebClient.API.gachaListResponse responce)
        {
            state_machine_.scene.uiRoot.mask.SetActive(false);
            GameSystem.instance.loading_indicator.SetActive(false);
            // SetListResponse also refreshes the displayed point totals from the list's pointList.
            state_machine_.scene.SetListResponse(responce);

            state_machine_.SetState<LoadState>();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            state_machine_.scene.uiRoot.mask.SetActive(false);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.error_window.Open(responce, false, false, OnErrorWindowCallback);
        }

        void OnErrorWindowCallback(bool result)
        {
            Request();
        }
    }
}
