/*
 * Declares a plain awakening item record nested in WeaponPowerUpState, with integer id, name and
 * count fields.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        /// <summary>
        /// 覚醒アイテム
        /// </summary>
        public class AwaikingItem
        {
            public int id;
            public int name;
            public int num;

        }
    }
}
