/*
 * Loads the item inventory into _ItemRespons after each weapon load. On success it goes to
 * WeaponPowerUpInitState when the grid has been built before (isInitFlag), or to
 * WeaponPowerUpModelLoadState on the first pass. Errors offer either a retry through
 * WeaponPowerUpConnectItemState, which always continues to the model load, or a move to the home
 * menu.
 */
using UnityEngine;
using Common;
using WebClient.API;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpItemLoadState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            itemListAPI _API;

            public override void OnEnter()
            {
                // A fresh API object is made on each entry.
                _API = new itemListAPI();
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request();
                state_machine_.main_state_machine_.LoadingObjEnable(true);
                base.OnEnter();
            }

            private void Success(itemListRespons responce)
            {
                state_machine_._ItemRespons = responce;
                state_machine_.main_state_machine_.LoadingObjEnable(false);
                // On the first pass Initialize has cleared the flag, so the model and the home and
                // back handlers are loaded once; after that only the screen is rebuilt.
                if (state_machine_.isInitFlag)
                    state_machine_.SetState<WeaponPowerUpInitState>();
                else
                    state_machine_.SetState<WeaponPowerUpModelLoadState>();
            }

            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }

            private void ErrorState(bool result)
            {
                if (result)
                {
                    state_machine_.SetState<WeaponPowerUpConnectItemState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            }
        }
    }
}
