/*
 * Shows the awakening confirmation in the WeaponLevelUp window, with the weapon and the owned
 * count of its evolution item, then waits for the user's choice. A positive result hides the UI
 * and moves to WeaponPowerUpAnimationState, which sends the awakening request. Otherwise it hides
 * the window and returns to WeaponPowerUpInitState.
 */
using UnityEngine;
using Common;
using WebClient.Struct;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpAwakeState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                WeaponListData data = state_machine_.main_state_machine_.WeaponList;

                // アイテム情報読み込んでくる
                int itemCount = 0;
                // The count comes from the cached inventory and stays 0 when the item is not
                // owned.
                var itemList = state_machine_.getWeaponEvolItemList();

                if (itemList != null && itemList.Count > 0)
                    itemCount = itemList[0].cnt;

                state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().SetWeaponData(data);
                // The skill-up flag passed is false, because onAwake sets _DispType to Awake
                // before entering.
                state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().Show(
                    state_machine_._Root, TrainingSelect_LevelUpWindow.LevelUpStepOne.DispState.AwakeWeapon, 0,
                    state_machine_._DispType == DispType.SkillLevelUp, itemCount, null);
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                if (state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().isEndCheck)
                {
                    // GetResult is read only after isEndCheck is true.
                    if (state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().GetResult)
                    {
                        state_machine_.hideUI();
                        state_machine_.SetState<WeaponPowerUpAnimationState>();
                    }
                    else
                    {
                        state_machine_.objList["WeaponLevelUp"].SetActive(false);
                        state_machine_.SetState<WeaponPowerUpInitState>();
                    }
                }

                base.OnUpdate();
            }
        }
    }
}
