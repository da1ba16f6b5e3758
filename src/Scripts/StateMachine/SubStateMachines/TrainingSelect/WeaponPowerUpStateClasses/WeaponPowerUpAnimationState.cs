/*
 * Sends the chosen power-up request and plays the result effect before handing off to a result
 * state. OnEnter builds the request from the grid's flagged weapons, one of each, for the strength
 * or skill API. For awakening it sends only the base weapon id, and in every case it covers the
 * screen with loading. A success handler stores the response on the state machine and sets
 * is_success. OnUpdate then steps l_state through waiting, starting the effect and polling for its
 * end; at the end it copies the new values into WeaponList.weaponData and picks the next state.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using WebClient.Struct;
using WebClient.API;
using TrainingSelect_Present;
using System.Linq;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpAnimationState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                // Restarts the OnUpdate steps at waiting for the response.
                l_state = 0;


                // Level-up and skill-up send the same material list; awakening takes the else
                // branch.
                if (state_machine_._DispType == WeaponPowerUpState.DispType.LevelUp || state_machine_._DispType == WeaponPowerUpState.DispType.SkillLevelUp)
                {
                    // 強化API用データ作成
                    PresentEquip data = new PresentEquip();
                    // baseId is the weapon being powered up; no costumes are sent.
                    data.baseId = state_machine_.main_state_machine_.WeaponList.weaponData.weaponId;
                    data.costume = new List<PresentCostume>();
                    data.weapon = new List<PresentWeapon>();
                    List<PresentGridTop.WeaponListData> p_dataList = state_machine_._GridTop.GetWeaponListData();

                    // Each flagged grid entry becomes one PresentWeapon with cnt 1, so three
                    // flagged weapons send three entries.
                    foreach (var p in p_dataList)
                    {
                        if (p.flag)
                        {
                            PresentWeapon weapon = new PresentWeapon();
                            weapon.weaponId = p.weaponData.weaponId;
                            weapon.cnt = 1;
                            data.weapon.Add(weapon);
                        }
                    }
                    // Only the API object and its success handler differ between level-up and
                    // skill-up.
                    if (state_machine_._DispType == DispType.LevelUp)
                    {
                        // 武器強化API開始
                        _StrengthAPI.success_handler = StrengthSuccess;
                        _StrengthAPI.failure_handler = Error;
                        _StrengthAPI.Request(data);
                    }
                    else if (state_machine_._DispType == DispType.SkillLevelUp)
                    {
                        // 武器スキル強化
                        _SkillAPI.success_handler = SkillSuccess;
                        _SkillAPI.failure_handler = Error;
                        _SkillAPI.Request(data);
                    }
                }
                else
                {
                    _AwakeAPI.success_handler = AwakeSuccess;
                    // Code 4013 gets its own handler: once the error window closes, it plays the
                    // select sound, stops the BGM and changes to the home menu. Any other code
                    // goes to Error, which offers a retry.
                    _AwakeAPI.failure_handler = (errorResponse) => 
                    {
                        // 	4013	武器覚醒に足りないアイテムがあります
                        if (errorResponse.code == 4013)
                        {
                            GameSystem.instance.error_window.Open(errorResponse, false, false, 
                                (result) => 
                                {
                                    GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
                                    GameSystem.instance.cri_manager.StopBGM(500);
                                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                                });
                        }
                        else 
                        {
                            Error(errorResponse);
                        }
                    };
                    // Awakening sends only the base weapon id, with no material list.
                    _AwakeAPI.Request(state_machine_.main_state_machine_.WeaponList.weaponData.weaponId);
                }


                // ロード画面開いておく
                state_machine_.main_state_machine_.LoadingObjEnable(true);
            }

            public override void OnUpdate()
            {
                // API制御分岐
                if (l_state == 0)
                {
                    // Step 0 waits each frame until a success handler sets is_success; after an
                    // error it keeps waiting behind the error window.
                    if (is_success)
                    {
                        // ロード終了
                        state_machine_.main_state_machine_.LoadingObjEnable(false);
                        // 背景を暗くする演出
                        state_machine_._LvUpAlphaMask.SetActive(true);
                        l_state++;
                    }
                }
                // 背景紫にする演出前部分
                else if (l_state == 1)
                {
                    // キャラ中央位置
                    state_machine_.main_state_machine_.WeaponCenterMove();
                    // 効果エフェクトの再生
                    state_machine_.main_state_machine_.LevelUpEffectInit();
                    state_machine_.main_state_machine_.LevelUpEffectPlay();
                    // Step 1 runs on a single frame, then polling starts.
                    l_state++;
                }
                // エフェクトの再生が途中でとまっちゃうのを回避（エフェクトが停止してから終了検知）
                else if (l_state == 2)
                {
                    // Step 2 polls every frame; nothing below runs until the effect reports its
                    // end.
                    if (state_machine_.main_state_machine_.LevelUpEffectIsEnd())
                    {
                        // 背景を暗くする演出終了
                        state_machine_._LvUpAlphaMask.SetActive(false);
                        // ステートを分ける
                        if (state_machine_._DispType == DispType.LevelUp)
                        {
                            // 武器一覧データのレベルアップ前情報を書き換える
                            state_machine_.main_state_machine_.WeaponList.weaponData.nextLevelExp = state_machine_._WeaponResponsLvUpData.after.nextLevelExp;
                            state_machine_.main_state_machine_.WeaponList.weaponData.weaponLevel = state_machine_._WeaponResponsLvUpData.after.weaponLevel;
                            // The level difference picks the popup: level 4 to 5 goes to
                            // WeaponPowerUpLevelUpState, and 4 to 4 goes to
                            // WeaponPowerUpExpUpState.
                            if (state_machine_._WeaponResponsLvUpData.after.weaponLevel - state_machine_._WeaponResponsLvUpData.before.weaponLevel >= 1)
                                state_machine_.SetState<WeaponPowerUpLevelUpState>();
                            else
                                state_machine_.SetState<WeaponPowerUpExpUpState>();
                        }
                        else if (state_machine_._DispType == DispType.SkillLevelUp)
                        {
                            // 武器一覧データのレベルアップ前情報を書き換える
                            state_machine_.main_state_machine_.WeaponList.weaponData.nextSkillLevelExp = state_machine_._WeaponResponsLvUpData.after.nextSkillLevelExp;
                            // The skill ids are copied along with nextSkillLevelExp. They are rows
                            // of masterSkillLevelUps, and the levels are read from those rows
                            // below.
                            state_machine_.main_state_machine_.WeaponList.weaponData.skillLvUpId1 = state_machine_._WeaponResponsLvUpData.after.skillLvUpId1;
                            state_machine_.main_state_machine_.WeaponList.weaponData.skillLvUpId2 = state_machine_._WeaponResponsLvUpData.after.skillLvUpId2;

                            // With no first skill there is no popup, and the flow reloads through
                            // WeaponPowerUpApiLoadState.
                            if (state_machine_._WeaponResponsLvUpData.after.skillLvUpId1 > 0)
                            {
                                int newSkillLv1 = state_machine_._WeaponResponsLvUpData.after.skillLvUpId1;
                                int beforeSkillLv1 = state_machine_._WeaponResponsLvUpData.before.skillLvUpId1;
                                // Levels come from the master rows of the before and after ids: 3
                                // to 4 goes to WeaponPowerUpSkillLevelUpState, and 3 to 3 goes to
                                // WeaponPowerUpSkillExpUpState.
                                MasterSkillLevelUpData data_after = GameSystem.instance.master_data_service.masterSkillLevelUps[newSkillLv1];
                                MasterSkillLevelUpData data_before = GameSystem.instance.master_data_service.masterSkillLevelUps[beforeSkillLv1];

                                if (data_after.level - data_before.level >= 1)
                                    state_machine_.SetState<WeaponPowerUpSkillLevelUpState>();
                                else
                                    state_machine_.SetState<WeaponPowerUpSkillExpUpState>();
                            }
                            else
                            {
                                state_machine_.SetState<WeaponPowerUpApiLoadState>();
                            }
                        }
                        // 覚醒リザルト画面開く
                        else
                        {
                            if (state_machine_._DispType == DispType.Awake)
                            {
                                state_machine_.main_state_machine_.WeaponList.weaponData.evolution = state_machine_._WeaponResponsAwakeData.evolution;
                                var weaponData = state_machine_.main_state_machine_.WeaponList;

                                int itemCount = 0;
                                // Reads the evolution item from the cached inventory and lowers
                                // its cnt by evolItemValue, so the window can show the before and
                                // after counts without another request. For example, cnt 5 with
                                // evolItemValue 3 gives 5 and 2.
                                var itemList = state_machine_._ItemRespons.responce.items.Where(p => { return p.id == weaponData.evolData.evolItemId; }).ToList();
                                if (itemList != null && itemList.Count > 0)
                                {
                                    itemCount = itemList[0].cnt;
                                    itemList[0].cnt -= weaponData.evolData.evolItemValue;
                                }
                                // When the item is missing, both counts shown are 0.
                                int afterItemCount = (itemList != null && itemList.Count > 0) ? itemList[0].cnt : itemCount;

                                // The result is shown in the WeaponLevelUp clone;
                                // WeaponPowerUpAwakeResultState waits for it to report its end.
                                var leveup = state_machine_.objList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>();
                                leveup.gameObject.SetActive(true);
                                leveup.SetAwakeData(state_machine_._WeaponResponsAwakeData);
                                // The skill-up flag is false here, since this branch requires
                                // Awake.
                                leveup.ShowTake3(0, 0, state_machine_._DispType == DispType.SkillLevelUp,
                                    TrainingSelect_LevelUpWindow.LevelUpStepOne.DispState.AwakeWeapon, weaponData.evolData.evolItemId, itemCount, afterItemCount);
                                leveup = null;


                                state_machine_.SetState<WeaponPowerUpAwakeResultState>();
                            }

                        }
                        state_machine_._LvUpAlphaMask.SetActive(false);
                    }
                }
                base.OnUpdate();
            }

            /// <summary>
            /// Stores the before and after pair and replaces WeaponList.weaponData with after at
            /// once. It then hides the WeaponLevelUp clone and lets OnUpdate leave step 0.
            /// </summary>
            private void StrengthSuccess(weaponStrength2Respons response)
            {
                state_machine_._WeaponResponsLvUpData = response.weaponList;
                state_machine_.main_state_machine_.WeaponList.weaponData = response.weaponList.after;

                Debug.Log(response.weaponList);
                state_machine_.objList["WeaponLevelUp"].SetActive(false);
                is_success = true;
            }

            /// <summary>
            /// Leaves WeaponList.weaponData as it is; OnUpdate copies the skill fields after the
            /// effect, and the result state copies skillExp1.
            /// </summary>
            private void SkillSuccess(weaponSkill2Respons respons)
            {
                state_machine_._WeaponResponsLvUpData = respons.weaponList;
                Debug.Log(respons.weaponList);
                state_machine_.objList["WeaponLevelUp"].SetActive(false);
                is_success = true;
            }

            private void AwakeSuccess(weaponEvolRespons respons)
            {
                // Both the stored response and WeaponList.weaponData are set to the returned
                // weapon.
                state_machine_._WeaponResponsAwakeData = respons.weaponList;
                state_machine_.main_state_machine_.WeaponList.weaponData = respons.weaponList;
                Debug.Log(respons.weaponList);
                state_machine_.objList["WeaponLevelUp"].SetActive(false);
                is_success = true;
            }

            private void Error(WebClient.API.ErrorClass responce)
            {
                // Turns off the global loading indicator and re-enables input so the error window
                // can be answered; the error window's answer runs ErrorState.
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }

            private void ErrorState(bool result)
            {
                // true asks for this state again so the request is resent; false changes to the
                // home menu scene.
                if (result)
                {
                    state_machine_.SetState<WeaponPowerUpAnimationState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            }

            /// <summary>
            /// The API objects belong to this state object, and their handlers are reassigned on
            /// every OnEnter.
            /// </summary>
            private weaponStrength2API _StrengthAPI = new weaponStrength2API();
            private weaponSkill2API _SkillAPI = new weaponSkill2API();
            private weaponEvolAPI _AwakeAPI = new weaponEvolAPI();

            /// <summary>
            /// Set only by the success handlers.
            /// </summary>
            private bool is_success;
            /// <summary>
            /// OnUpdate step: 0 waits for the response, 1 starts the effect, 2 waits for the effect
            /// to end.
            /// </summary>
            private int l_state;
        }
    }
}
