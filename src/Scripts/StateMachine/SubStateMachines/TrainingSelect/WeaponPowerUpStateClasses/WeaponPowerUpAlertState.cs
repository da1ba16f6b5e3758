/*
 * Opens the confirmation popup after weapons are dropped on the grid, before any request is sent.
 * It counts the flagged grid entries. With more than one, it shows the multi-item alert and tells
 * it whether any of them has rarity 1 or more; otherwise it shows the single-item alert for the
 * last flagged weapon. OK hides the UI and moves to WeaponPowerUpAnimationState, which sends the
 * request; Cancel closes the window and returns to WeaponPowerUpInitState.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using TrainingSelect_Present;
using WebClient.Struct;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    public partial class WeaponPowerUpState:SubStateMachineBase<WeaponPowerUpState,TrainingSelect>
    {
    	public class WeaponPowerUpAlertState:SubStateBase<WeaponPowerUpState,TrainingSelect>
    	{
    		public override void OnEnter()
    		{
    			Debug.Log("WeaponPowerUpAlertState Enter.");
               window = state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
               // データ取得
               List<PresentGridTop.WeaponListData> dataList = state_machine_._GridTop.GetWeaponListData();
               MasterCharacterWeapons master_character_weapons = GameSystem.instance.master_data_service.masterCharacterWeapons;

               bool flag = false;
               int cnt = 0;
               int id = 0;
               // Example: two flagged weapons of rarity 0 and 2 give cnt 2 and flag true; a single
               // flagged weapon gives cnt 1 with id set to it.
               foreach (var p in dataList)
               {
                   if (p.flag && master_character_weapons[p.weaponData.weaponId].rarity >= 1)
                   {
                       flag = true;
                   }
                   if (p.flag)
                   {
                       id = p.weaponData.weaponId;
                       cnt++;
                   }
               }
               if (cnt > 1)
               {
                   window.SetLevelUpAlertAny(flag);
                   state_machine_.SetCommonPopUp(window.LevelUpAlertAny.transform, OkAction, CancelAction);
               }
               else
               {
                   // Also reached with cnt 0, in which case id stays 0.
                   window.SetLevelUpAlertSingle(ItemIcon.ItemCategory.Weapon, id);
                   state_machine_.SetCommonPopUp(window.LevelUpAlertSingle.transform, OkAction, CancelAction);
               }

               base.OnEnter();
    		}

            void OkAction()
            {
                state_machine_.hideUI();
                state_machine_.SetState<WeaponPowerUpAnimationState>();
            }

            void CancelAction()
            {
                window.gameObject.SetActive(false);
                state_machine_.SetState<WeaponPowerUpInitState>();
            }

            /// <summary>
            /// Kept so that CancelAction hides the same window that OnEnter opened.
            /// </summary>
            PresentGetWindowCtrl window;
    	}
    }
}
