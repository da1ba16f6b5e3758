/*
 * Shows the exp-only popup after a strength request that gained no level, with the after level and
 * the before and after nextLevelExp. Its single OK hides the window and returns to
 * WeaponPowerUpApiLoadState to reload.
 */
using UnityEngine;
using Common;
using WebClient.Struct;
using TrainingSelect_Present;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpExpUpState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {

            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpExpUpState OnEnter");
                // The whole PresentGetWindow is activated before its ExpUp part.
                state_machine_.objList["PresentGetWindow"].SetActive(true);
                window = state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                window.ExpUp.SetActive(true);                

                // ウィンドウの進度を控える
                WeaponData before_data = state_machine_._WeaponResponsLvUpData.before;
                WeaponData after_data = state_machine_._WeaponResponsLvUpData.after;

                window.SetExpUp(after_data.weaponLevel, before_data.nextLevelExp, after_data.nextLevelExp);

                // No cancel action is passed, so the popup has only OK.
                state_machine_.SetCommonPopUp(window.ExpUp.transform, OkAction);
                base.OnEnter();
            }

            void OkAction()
            {
                window.ExpUp.SetActive(false);
                window.gameObject.SetActive(false);
                state_machine_.SetState<WeaponPowerUpApiLoadState>();
            }

            PresentGetWindowCtrl window;
        }
    }
}
