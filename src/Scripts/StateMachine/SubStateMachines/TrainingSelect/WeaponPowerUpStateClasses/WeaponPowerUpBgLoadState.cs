/*
 * Asks the main machine to load the bg_lab background, and moves to WeaponPowerUpModelLoadState in
 * its completion callback.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpBgLoadState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                state_machine_.main_state_machine_.BGLoad("bg_lab", () =>
                {
                    state_machine_.SetState<WeaponPowerUpModelLoadState>();
                });
                base.OnEnter();
            }
        }
    }
}
