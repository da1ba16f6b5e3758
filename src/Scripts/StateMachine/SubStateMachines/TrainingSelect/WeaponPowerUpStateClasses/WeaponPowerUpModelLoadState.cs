/*
 * Loads the 3D display for the weapon. Once loading finishes, it registers the home and back
 * handlers and moves to WeaponPowerUpInitState. Weapons whose master characterId is 6 load a
 * character doll model named from a fixed prefix plus the master modelData, with its animation
 * stopped, tap control off and rotation playing. Every other weapon loads its weapon model.
 * isModel records which path ran, so onBack deletes the matching model.
 */
using UnityEngine;
using Common;
using WebClient.Struct;
using TrainingSelect_Present;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpModelLoadState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                // データ作成
                WeaponListData data = state_machine_.main_state_machine_.WeaponList;
                MasterCharacterWeaponsData master = GameSystem.instance.master_data_service.masterCharacterWeapons[data.weaponData.weaponId];

                if (master.characterId == 6)    // カミラコラボ円盤鋸
                {
                    // false makes teardown call DeleteModel instead of WeaponModelDelete.
                    state_machine_.isModel = false;
                    // The character id is set on the main machine before the extra model loads.
                    state_machine_.main_state_machine_.SetCharacterId(master.characterId);

                    string modelName = "camilla_doll_" + master.modelData;
                    // Runs as a coroutine on this state machine, and the callback continues the
                    // flow once the model is ready.
                    state_machine_.StartCoroutine(state_machine_.main_state_machine_._CharaDetailModel.LoadExtraCtr(modelName, modelName, master.animator, ()=> 
                {
                    state_machine_.main_state_machine_._CharaDetailModel.StopAnimation("idle");
                    // タップコントロール
                    state_machine_.main_state_machine_.TapControll(false);
                    // 回転
                    state_machine_.main_state_machine_._CharaDetailModel.PlayRotate();
                    // ボタン登録
                    state_machine_.objList["Home"].GetComponent<global::TrainingSelect_Common.HomeButtonCtrl>().onPush(() =>
                    {
                        // The home button deletes the model before leaving.
                        state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                    });
                    state_machine_.objList["Back"].GetComponent<global::TrainingSelect_Common.BackButtonCtrl>().onPush(() =>
                    {
                        state_machine_.onBack();
                    }, false);

                    state_machine_.SetState<WeaponPowerUpInitState>();
                }));
                }
                else
                {
                    // true makes teardown call WeaponModelDelete.
                    state_machine_.isModel = true;
                    // モデルロード開始
                    state_machine_.main_state_machine_._CharaDetailModel.WeaponModelLoad(data.weaponData.weaponId, () =>
                    {
                        // ボタン登録
                        state_machine_.objList["Home"].GetComponent<global::TrainingSelect_Common.HomeButtonCtrl>().onPush(() =>
                        {
                            state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                        });
                        state_machine_.objList["Back"].GetComponent<global::TrainingSelect_Common.BackButtonCtrl>().onPush(() =>
                        {
                            state_machine_.onBack();
                        }, false);

                        state_machine_.SetState<WeaponPowerUpInitState>();
                    });
                }
                // base.OnEnter runs at once; the state change happens later, in the load callback.
                base.OnEnter();
            }
        }
    }
}
