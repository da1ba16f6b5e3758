/*
 * Shows the weapon level-up popup with the weapon id and the before and after levels from
 * _WeaponResponsLvUpData. Its OK hides the window. It then shows WeaponPowerUpNewEpisodeState when
 * the response lists new episodes, or reloads through WeaponPowerUpApiLoadState.
 */
using UnityEngine;
using Common;
using WebClient.Struct;
using TrainingSelect_Present;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpLevelUpState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpLevelUpState OnEnter");
                state_machine_.objList["PresentGetWindow"].SetActive(true);
                window = state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();

                // ウィンドウの進度を控える
                WeaponData before_data = state_machine_._WeaponResponsLvUpData.before;
                WeaponData after_data = state_machine_._WeaponResponsLvUpData.after;

                window.WeaponLevelUp.SetActive(true);
                window.SetWeaponLevelUp(after_data.weaponId, before_data.weaponLevel, after_data.weaponLevel);

                // OK is the only button.
                state_machine_.SetCommonPopUp(window.WeaponLevelUp.transform, OkAction);
                base.OnEnter();
            }

            void OkAction()
            {
                window.WeaponLevelUp.SetActive(false);
                window.gameObject.SetActive(false);
                // A null or an empty newEpisode both skip the episode popups, which keeps
                // WeaponPowerUpNewEpisodeState from reading index 0 of an empty list.
                if (state_machine_._WeaponResponsLvUpData.newEpisode != null && state_machine_._WeaponResponsLvUpData.newEpisode.Count > 0)
                {
                    state_machine_.SetState<WeaponPowerUpNewEpisodeState>();
                }
                else
                {
                    state_machine_.SetState<WeaponPowerUpApiLoadState>();
                }
            }

            PresentGetWindowCtrl window;
        }
    }

}
