/*
 * Builds the selectable weapon grid for the current mode and previews each choice on the status
 * panels. OnEnter labels the sort and filter buttons, orders the owned weapons by _sortNo and
 * applies the character and distance filters. It then passes the list with _manicationData to
 * PresentGridTop.WeaponDataCreate and moves straight on to WeaponPowerUpDispState. The grid's push
 * callback, PushPresent, turns the collected points into a predicted level and attack, or a
 * predicted skill level. Its drop callback, DropPresent, restores the weapon's current values.
 */
using WebClient.Struct;
using UnityEngine;
using TrainingSelect_Present;
using System.Linq;
using Common;
using TrainingSelect_Common.StatusWindow;
using TrainingSelect_Common.StatusWindow.BottomUI;
using TrainingSelect_Common.StatusWindow.UpperUI;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    using PresentItem = TrainingSelect_Present.PresentItem;
    public partial class WeaponPowerUpState:SubStateMachineBase<WeaponPowerUpState,TrainingSelect>
    {
        public class WeaponPowerUpDispInitState:SubStateBase<WeaponPowerUpState,TrainingSelect>
        {
            public override void OnEnter()
            {
                Debug.Log("WeaponpowerupDispInitState OnEnter");
                // The labels use the indices that WeaponPowerUpDispState writes back from the sort
                // window.
                state_machine_._Sort.SetParam(state_machine_.GetLine1SortList()[state_machine_._sortNo]);
                state_machine_._characterFilterBtn.SetParam(state_machine_._charaFilterList[state_machine_._charaFilter].name);
                state_machine_._distanceFilterBtn.SetParam(state_machine_._distanceFilterList[state_machine_._distanceFilter].name);

               // マスターデータ
               MasterCharacterWeapons _masterWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons;

                // ソート処理
                var sortList = state_machine_._weaponData.ResponseData.weaponList;
                // The branches follow GetLine1SortList order; an index above 5 keeps the server
                // order.
                if (state_machine_._sortNo == 0)
                {
                    sortList = sortList.OrderBy(p => { return p.weaponId; }).ToList();
                }
                else if (state_machine_._sortNo == 1)
                {
                    sortList = sortList.OrderByDescending(p => { return p.weaponId; }).ToList();
                }
                else if (state_machine_._sortNo == 2)
                {
                    // Attack and rarity orders read master data for each weapon id.
                    sortList = sortList.OrderBy(p => { return _masterWeapon[p.weaponId].baseAttackPoint; }).ToList();
                }
                else if (state_machine_._sortNo == 3)
                {
                    sortList = sortList.OrderByDescending(p => { return _masterWeapon[p.weaponId].baseAttackPoint; }).ToList();
                }
                else if (state_machine_._sortNo == 4)
                {
                    sortList = sortList.OrderBy(p => { return _masterWeapon[p.weaponId].rarity; }).ToList();
                }
                else if (state_machine_._sortNo == 5)
                {
                    sortList = sortList.OrderByDescending(p => { return _masterWeapon[p.weaponId].rarity; }).ToList();
                }

                // キャラフィルター
                if (state_machine_._charaFilter != 0)
                {
                    // Keeps weapons whose master characterId equals the chosen row's; for example,
                    // index 2 is the second enabled character.
                    sortList = sortList.Where(p => { return _masterWeapon[p.weaponId].characterId ==
                        state_machine_._charaFilterList[state_machine_._charaFilter].characterId; }).ToList();
                }

                // 距離フィルター
                if (state_machine_._distanceFilter != 0)
                {
                    // Index n keeps weaponType n - 1: index 1 keeps 0, 2 keeps 1, and 3 keeps 2.
                    sortList = sortList.Where(p => { return _masterWeapon[p.weaponId].weaponType ==
                        state_machine_._distanceFilter-1; }).ToList();
                }

                // セレクトフィルター(武装のレベルや覚醒度が最大の場合はセレクト項目が非表示)
                bool is_limit = false;
                // With neither level nor skill mode active, as in awakening-only, the grid gets a
                // null list and is_limit, and the sort and filter buttons are hidden.
                if(!state_machine_._ButtonList.isLevelActive && !state_machine_._ButtonList.isSkillActive)
                {
                    sortList = null;
                    state_machine_._Sort.gameObject.SetActive(false);
                    state_machine_._characterFilterBtn.gameObject.SetActive(false);
                    state_machine_._distanceFilterBtn.gameObject.SetActive(false);
                    is_limit = true;
                }

                // グリッドデータ作成（プレゼント選択画面を開く）
                state_machine_._GridTop.WeaponDataCreate(sortList, state_machine_._manicationData, true, is_limit, PushPresent, DropPresent);
                // Marks the screen as built, so the next item load returns to
                // WeaponPowerUpInitState without reloading the model.
                state_machine_.isInitFlag = true;
                // PushPresent compares each pushed item id with this value to decide on the
                // campaign bonus.
                state_machine_._GridTop.TargetItemId = state_machine_.main_state_machine_.WeaponList.weaponData.weaponId;
                // Leaves at once; OnExit then shows the UI.
                state_machine_.SetState<WeaponPowerUpDispState>();

                base.OnEnter();
            }

            public override void OnExit()
            {
                Debug.Log("WeaponPowerUpDispInitState OnExit");
                // Runs right after OnEnter switches state, showing the grid and the moving UI.
                state_machine_.showUI();
                base.OnExit();
            }

            /// <summary>
            /// LvUp←で呼ばれる
            /// </summary>
            void DispLeft()
            {
                // セレクト音
                state_machine_.main_state_machine_.SelectSE();
                // 攻撃力アップ表示
                state_machine_._DispType = DispType.LevelUp;
                // グリッドデータ作成（プレゼント選択画面を閉じる）
                state_machine_._GridTop.WeaponDataCreate(state_machine_._weaponData.ResponseData.weaponList, null, true);
                // Re-entering this state applies the new mode's labels, sort and filters to a
                // fresh grid.
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }

            /// <summary>
            /// スキルレベルアップ↑で呼ばれる
            /// </summary>
            void DispCenter()
            {
                state_machine_.main_state_machine_.SelectSE();
                // スキルレベルアップ表示
                state_machine_._DispType = DispType.SkillLevelUp;
                // グリッドデータ作成（プレゼント選択画面を閉じる）
                state_machine_._GridTop.WeaponDataCreate(state_machine_._weaponData.ResponseData.weaponList, null, true);
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }

            /// <summary>
            /// 覚醒→で呼ばれる
            /// </summary>
            void DispRight()
            {
                state_machine_.main_state_machine_.SelectSE();
                // 覚醒表示
                state_machine_._DispType = DispType.Awake;
                // グリッドデータ作成（プレゼント選択画面を閉じる）
                state_machine_._GridTop.WeaponDataCreate(state_machine_._weaponData.ResponseData.weaponList, null, true);
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }

            /// <summary>
            /// プレゼント送りコールバック
            /// </summary>
            /// <param name="in_present_item"></param>
            private void PushPresent(PresentItem in_present_item)
            {
                // 強化後の表示色
                Color DistanceAttackColor = new Color(255.0f / 255.0f, 0.0f, 171.0f / 255.0f);
                // データ作成
                WeaponData data = state_machine_.main_state_machine_.WeaponList.weaponData;
                // 武器マスター
                int push_num = GameSystem.instance.master_data_service.masterCharacterWeapons[in_present_item.ItemId].addReforcePoint;
                // 渡すアイテムIDとキャンペーンの武装IDが等しければキャンペーン値を足す
                if (state_machine_._GridTop.TargetItemId == in_present_item.ItemId)
                {
                    // Only an item whose id equals TargetItemId gets the campaign adjustment from
                    // GetCampaingData.
                    push_num = state_machine_._GridList.GetComponent<PresentGridTop>().GetCampaingData(
                        GameSystem.instance.master_data_service.masterCharacterWeapons[in_present_item.ItemId].characterId, push_num, state_machine_._manicationData);
                }

                BottomUICtrl ctrl = state_machine_._StatusWindow.BottomUI;
                UpperUICtrl upper = state_machine_._StatusWindow.UpperUI;

                // push_num becomes the item's points plus the grid's TotalPoint, and with
                // isCheckIcon set the item's points are taken off again. For example, an item
                // worth 100 with TotalPoint 300 gives 400, or 300 when checked.
                int tmp_num = push_num;
                push_num += state_machine_._GridList.GetComponent<PresentGridTop>().TotalPoint;
                
                // 贈与アイテムアイコンのONOFFで加算と比較
                if (in_present_item.isCheckIcon)
                {
                    // In awakening mode neither branch below runs, so nothing is previewed.
                    push_num -= tmp_num;
                }

                // レベルアップ
                if(state_machine_._DispType == DispType.LevelUp)
                {
                    // タイル    ：次の必要ポイント
                    upper.SetRemainingExp(push_num);
                    // 次のレベルに届かなければ抜ける
                    if (push_num - data.nextLevelExp < 0)
                    {
                        // Below the next level's cost only the remaining exp changes, for example
                        // 400 points against nextLevelExp 500.
                        return;
                    }

                    // Counts the levels gained. From level 2 upward, the first step costs
                    // nextLevelExp and each further step costs WeaponExp of the level being
                    // reached. Example: level 5, nextLevelExp 200, 1000 points, WeaponExp(7) 300
                    // and WeaponExp(8) 600. That leaves 800 and +1, then 500 and +2, then -100
                    // stops, giving level 7.
                    int next_level = 0;
                    // 次のレベルまでの分を先に引く
                    if (data.weaponLevel-1 >= 1)
                    {
                        push_num -= data.nextLevelExp;
                        next_level++;
                    }
                    // レベルアップ可能回数取得
                    int count = 0;
                    // The loop ends on the first step that cannot be paid, leaving push_num
                    // negative.
                    while (push_num >= 0)
                    {
                        count = CharaParamUtility.WeaponExp(data.weaponLevel + next_level + 1);
                        push_num -= count;
                        if (push_num >= 0)
                        {
                            next_level++;
                        }
                    }
                    int nextLevel = data.weaponLevel + next_level;
                    // レベルがMAXか？
                    if (nextLevel >= data.weaponMaxLv)
                    {
                        // Capped at weaponMaxLv; for example, level 18 with max 20 and a predicted
                        // 23 gives 20 and a gain of 2.
                        nextLevel = data.weaponMaxLv;
                        next_level = data.weaponMaxLv - data.weaponLevel;
                        push_num = 0;
                    }
                    // 攻撃力(数値)
                    int after_value = CharaParamUtility.AttackParam(data.weaponId, nextLevel);
                    // 攻撃力(補正値)
                    int correction_value = after_value - CharaParamUtility.AttackParam(data.weaponId, data.weaponLevel);

                    // タイル
                    upper.SetLevelParam(nextLevel, DistanceAttackColor, next_level);
                    // 攻撃力補正値
                    ctrl.SetWeaponText(after_value, correction_value);
                    // Previewed values use DistanceAttackColor, and DropPresent sets them back to
                    // black.
                    ctrl.SetWeaponColor(DistanceAttackColor);
                    
                    return;
                }
                else if (state_machine_._DispType == DispType.SkillLevelUp)
                {
                    // スキルマスター
                    int skillId = data.skillLvUpId1;
                    // 現在の強化経験値
                    int exp = data.skillExp1 + push_num;

                    // Skill exp is skillExp1 plus the points. Higher levels are read at skillId +
                    // n, so each next level is the following master row.
                    MasterSkillLevelUps master = GameSystem.instance.master_data_service.masterSkillLevelUps;
                    // 次のスキルレベルまでに必要な経験地
                    int next_skill_level = 0;
                    // Climbs while the current row is below level 10 and the next row's
                    // needReinforcePoint is at most exp. For example, skillExp1 50 plus 100 points
                    // gives 150, and next rows needing 100 then 200 give one level.
                    while (true)
                    {
                        // スキルレベルがMAXなら抜ける
                        if (master[skillId + next_skill_level].level >= 10)
                        {
                            break;
                        }
                        // レベルアップができるなら
                        if (master[skillId + next_skill_level + 1].needReinforcePoint <= exp)
                        {
                            next_skill_level++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // スキルLvの増加が無ければ抜ける
                    if (next_skill_level <= 0)
                    {
                        // With no gain the skill panel stays as it was.
                        return;
                    }
                    // ステータスパネル
                    ctrl.SetSkill1Text(master[skillId + next_skill_level].level.ToString());
                    ctrl.SetSkill1Color(DistanceAttackColor);
                    return;
                }
            }
            /// <summary>
            /// プレゼント外したコールバック
            /// </summary>
            /// <param name="in_present_item"></param>
            private void DropPresent(PresentItem in_present_item)
            {
                // Resets the panels to the stored weapon whichever item was removed: level and
                // next exp, attack with -1 as the correction argument, and black colours.
                WeaponData data = state_machine_.main_state_machine_.WeaponList.weaponData;

                UpperUICtrl upper = state_machine_._StatusWindow.UpperUI;
                BottomUICtrl ctrl = state_machine_._StatusWindow.BottomUI;

                // タイル
                upper.SetParam(data.weaponLevel, data.nextLevelExp);

                // 攻撃力
                ctrl.SetWeaponText(CharaParamUtility.AttackParam(data.weaponId, data.weaponLevel), -1);
                // ステータスパネル色変え
                ctrl.SetWeaponColor(Color.black);

                // スキル存在するなら
                if (data.skillLvUpId1 > 0)
                {
                    // The skill text is restored only when a first skill exists.
                    MasterSkillLevelUps master_skill_reform = GameSystem.instance.master_data_service.masterSkillLevelUps;
                    // スキル1
                    ctrl.SetSkill1Text(master_skill_reform[data.skillLvUpId1].level.ToString());
                    // キャラステータスパネル色変え
                    ctrl.SetSkill1Color(Color.black);
                }
            }
        }
    }

}
