/*
 * Waits while the awakening result window opened by WeaponPowerUpAnimationState is on screen. Once
 * its controller reports isEndCheck, it hides the window and returns to WeaponPowerUpApiLoadState
 * to reload the weapon.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpAwakeResultState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            /// <summary>
            /// エントリ時に呼ばれる関数.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpAwakeResultState OnEnter");
                base.OnEnter();
            }

            /// <summary>
            /// 更新時に呼ばれる関数.
            /// </summary>
            public override void OnUpdate()
            {
                // Checked every frame with no timeout, so the flow waits for as long as the window
                // stays open.
                if (state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().isEndCheck)
                {
                    state_machine_.objList["WeaponLevelUp"].SetActive(false);
                    state_machine_.SetState<WeaponPowerUpApiLoadState>();
                }
                base.OnUpdate();
            }
        }
    }
}
