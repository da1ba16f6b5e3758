/*
 * Declares the enums nested in WeaponPowerUpState: two sets of sort and filter options, and the
 * private DispType that picks the power-up mode.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState:SubStateMachineBase<WeaponPowerUpState,TrainingSelect>
    {
        public enum SortDisp1
        {
            LevelUpper,
            LevelDowner,
            StrUpper,
            StrDowner,
            RareUpper,
            RareDowner,
            Distance,
        }

        public enum SortDisp2
        {
            All,
            Distance_Near,
            Distance_Middle,
            Distance_Far,
        }


        /// <summary>
        /// Order matters: WeaponPowerUpApiLoadState turns a DispType into a grid SelectedType by
        /// adding 1, so LevelUp, SkillLevelUp and Awake become 1, 2 and 3.
        /// </summary>
        private enum DispType
        {
            LevelUp,
            SkillLevelUp,
            Awake,

            NONE,
        }

    }



}
