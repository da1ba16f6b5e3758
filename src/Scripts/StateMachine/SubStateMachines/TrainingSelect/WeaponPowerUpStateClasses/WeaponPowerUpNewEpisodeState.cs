/*
 * Shows new-episode popups one at a time from _WeaponResponsLvUpData.newEpisode. Each OK removes
 * the first entry, then re-enters this state while entries remain, or else reloads through
 * WeaponPowerUpApiLoadState. Two episodes give two popups.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState:SubStateMachineBase<WeaponPowerUpState,TrainingSelect>
    {
        public class WeaponPowerUpNewEpisodeState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpNewEpisodeState Enter.");
                // Reads index 0, so the list must be non-empty on entry; WeaponPowerUpLevelUpState
                // checks this before entering, and the OK handler checks it before re-entering.
                state_machine_.objList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>().SetEpisode(state_machine_._WeaponResponsLvUpData.newEpisode[0].title);

                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
                {
                    state_machine_._WeaponResponsLvUpData.newEpisode.RemoveAt(0);
                    if (state_machine_._WeaponResponsLvUpData.newEpisode.Count > 0)
                    {
                        state_machine_.SetState<WeaponPowerUpNewEpisodeState>();
                    }
                    else
                    {
                        state_machine_.SetState<WeaponPowerUpApiLoadState>();
                    }
                }));
                // Opens the shared popup directly, with one OK button and without resetting the
                // back key.
                GameSystem.instance.common_popup_window.Open(state_machine_.objList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>().NewEpisode.transform, list);
            }
        }
    }
}
