/*
 * Reloads the owned weapons for the power-up screen and derives the context the grid needs.
 * OnEnter first checks whether the weapon is at weaponMaxLv, its first skill is absent or at level
 * 10, and its evolution has reached the master rarity. In that case it stops at a notice whose OK
 * runs the same teardown as onBack. Otherwise it starts _weaponData and shows loading. When
 * IsResult turns true, OnUpdate rebuilds _manicationData, fills WeaponList.evolData for the next
 * awakening step and continues to WeaponPowerUpItemLoadState.
 */
using UnityEngine;
using TrainingSelect_Common;
using TrainingSelect_ItemList;
using TrainingSelect_Present;
using Common;
using WebClient.Struct;
using WebClient.API;
using TrainingSelect_Common.StatusWindow;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpApiLoadState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            // 初期化
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpApiLoadState OnEnter");
                // 最終状態は武器強化できないので一覧に戻る
                if (state_machine_.main_state_machine_.WeaponList.weaponData.weaponLevel >= state_machine_.main_state_machine_.WeaponList.weaponData.weaponMaxLv)
                {
                    // スキル強化値は最大あるか
                    MasterSkillLevelUps master_skill_reform = GameSystem.instance.master_data_service.masterSkillLevelUps;
                    // The skill counts as finished when there is no first skill or its master row
                    // is at level 10.
                    if (state_machine_.main_state_machine_.WeaponList.weaponData.skillLvUpId1 <= 0 ||
                        master_skill_reform[state_machine_.main_state_machine_.WeaponList.weaponData.skillLvUpId1].level >= 10)
                    {
                        // 覚醒可能か
                        MasterCharacterWeaponsData master = GameSystem.instance.master_data_service.masterCharacterWeapons[state_machine_.main_state_machine_.WeaponList.weaponData.weaponId];
                        // Awakening is finished once evolution reaches the master rarity, for
                        // example evolution 3 with rarity 3.
                        if (state_machine_.main_state_machine_.WeaponList.weaponData.evolution >= master.rarity)
                        {
                            // The window is activated before its AnyAlert part and message are
                            // set.
                            state_machine_.objList["PresentGetWindow"].SetActive(true);
                            PresentGetWindowCtrl window = state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                            window.AnyAlert.SetActive(true);
                            window.SetAnyAlertParam("武装レベル・スキルレベル・覚醒度が最大になったので、\n一覧に戻ります");
                            // OK mirrors onBack: pools are released and the model is deleted
                            // before Hide destroys the clones they sit on. There is no cancel.
                            state_machine_.SetCommonPopUp(window.AnyAlert.transform, () =>
                            {
                                state_machine_.hideUI();
                                // ソートデータ削除
                                state_machine_.objList["SortWindow_Single"].GetComponent<global::TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
                                // グリッドデータ削除
                                state_machine_._GridTop.DestoryPoolData();

                                // キャラモデル削除
                                if (state_machine_.isModel)
                                    state_machine_.main_state_machine_._CharaDetailModel.WeaponModelDelete();
                                else
                                    state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();

                                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_WeaponList.WeaponListState>().SetMainStateMachine(state_machine_.main_state_machine_);
                                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_WeaponList.WeaponListState>().Show();
                                state_machine_.Hide();
                            });
                            // Returns without starting a load, so only the popup's OK moves the
                            // flow on.
                            return;
                        }
                    }
                }

                // 選択数初期化
                state_machine_._weaponData.Start(1);
                // The loading cover stays until OnUpdate sees the result.
                state_machine_.main_state_machine_.LoadingObjEnable(true);
                base.OnEnter();
            }

            // 更新
            public override void OnUpdate()
            {
                // Polled every frame; IsResult is cleared first so the block runs once per load.
                if (state_machine_._weaponData.IsResult)
                {
                    state_machine_._weaponData.IsResult = false;

                    MasterCharacterWeapons _masterWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons;
                    MasterEvolutions _masterEvol = GameSystem.instance.master_data_service.masterEvolutions;

                    // グリッドデータ作成
                    WeaponListData data = state_machine_.main_state_machine_.WeaponList;
                    // 演出行列数データ作成
                    state_machine_._manicationData = new PresentGridTop.MagnicationData();
                    // Depends on enum order: DispType values 0, 1 and 2 become SelectedType values
                    // 1, 2 and 3.
                    state_machine_._manicationData.selectedType = (PresentGridTop.SelectedType)(state_machine_._DispType + 1);
                    state_machine_._manicationData.selectedMode = PresentGridTop.SelectedMode.Weapon;
                    state_machine_._manicationData.characterId = _masterWeapon[data.weaponData.weaponId].characterId;
                    // The server multipliers and campaign fields feed the grid and the campaign
                    // bonus in PushPresent.
                    state_machine_._manicationData.normalMag = state_machine_._weaponData.ResponseData.normalUpExp;
                    state_machine_._manicationData.allSpecialMag = state_machine_._weaponData.ResponseData.campaignUpExp;
                    state_machine_._manicationData.allPowUpParam = state_machine_._weaponData.ResponseData.campaignParam;
                    state_machine_._manicationData.allPowUpId = state_machine_._weaponData.ResponseData.campaignType;
                    state_machine_._manicationData.campaignInfo = state_machine_._weaponData.ResponseData.campaignInfo;
                    // 進化データ掘り出す
                    if (data.weaponData.evolution < _masterWeapon[data.weaponData.weaponId].rarity
                        && _masterWeapon[data.weaponData.weaponId].rarity > 0)
                    {
                        // Only runs for a weapon with rarity above 0 and evolution still below it;
                        // otherwise evolData keeps its previous value.
                        data.evolData = new EvolData();
                        int rarity = _masterWeapon[data.weaponData.weaponId].rarity;
                        int type = _masterWeapon[data.weaponData.weaponId].weaponType;
                        int evolId = data.weaponData.evolution;
                        // Finds the evolution step by rarity, weaponType, current evolution and
                        // weapon id; for example, rarity 3 at evolution 1 asks for the step from
                        // 1. With no match, the new EvolData keeps its constructed values.
                        MasterEvolutionData evolData = _masterEvol.GetByWeapon(rarity, type, evolId, data.weaponData.weaponId);
                        if (evolData != null)
                        {
                            data.evolData.evolId = evolData.id;
                            data.evolData.evolItemId = evolData.itemId;
                            data.evolData.evolItemValue = evolData.cnt;
                        }
                    }
                    state_machine_.main_state_machine_.WeaponList = data;
                    // キャラ詳細新規用にアイテム情報等を整理するために武器情報ロードしなおす

                    state_machine_.main_state_machine_.LoadingObjEnable(false);
                    // Every weapon load is followed by an item load, so item counts spent by a
                    // power-up are fetched again.
                    state_machine_.SetState<WeaponPowerUpItemLoadState>();

                }

                base.OnUpdate();
            }

            public override void OnExit()
            {
                Debug.Log("WeaponPowerUpApiLoadState OnExit");
                base.OnExit();
            }
        }
    }
}
