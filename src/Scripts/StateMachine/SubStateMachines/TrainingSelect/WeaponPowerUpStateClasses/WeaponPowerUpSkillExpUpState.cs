/*
 * Shows the skill exp popup after a skill request that raised no skill level, with the before and
 * after skill ids and nextSkillLevelExp. It also writes skillExp1 from the response into
 * WeaponList.weaponData, which the animation state leaves untouched, and sets nextSkillLevelExp
 * there again. OK hides the window and reloads through WeaponPowerUpApiLoadState.
 */
using UnityEngine;
using Common;
using WebClient.Struct;
using TrainingSelect_Present;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpSkillExpUpState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {

            public override void OnEnter()
            {
                Debug.Log("CostumePowerUpExpUpState OnEnter");
                state_machine_.objList["PresentGetWindow"].SetActive(true);
                window = state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();

                // ウィンドウの進度を控える
                WeaponData before_data = state_machine_._WeaponResponsLvUpData.before;
                WeaponData after_data = state_machine_._WeaponResponsLvUpData.after;

                window.SkillExpUp.SetActive(true);
                window.SetBeforeSkillExpUp(before_data.skillLvUpId1, before_data.skillLvUpId2, before_data.nextSkillLevelExp);
                window.SetAfterSkillExpUp(after_data.skillLvUpId1, after_data.skillLvUpId2, after_data.nextSkillLevelExp);

                // Only an OK action is passed, so the popup has a single button.
                state_machine_.SetCommonPopUp(window.SkillExpUp.transform, OkAction);
                state_machine_.main_state_machine_.WeaponList.weaponData.nextSkillLevelExp = after_data.nextSkillLevelExp;
                // Written as soon as the popup opens; PushPresent reads skillExp1 as the base of
                // its skill preview.
                state_machine_.main_state_machine_.WeaponList.weaponData.skillExp1 = after_data.skillExp1;

                base.OnEnter();
            }

            void OkAction()
            {
                window.SkillExpUp.SetActive(false);
                window.gameObject.SetActive(false);
                state_machine_.SetState<WeaponPowerUpApiLoadState>();
            }

            PresentGetWindowCtrl window;
        }
    }
}
