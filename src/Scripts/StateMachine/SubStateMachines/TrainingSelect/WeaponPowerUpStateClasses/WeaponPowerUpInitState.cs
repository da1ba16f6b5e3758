/*
 * Sets up the power-up screen for the current weapon, then moves straight to
 * WeaponPowerUpDispInitState. OnEnter sets the title, the sort and filter handlers, the back key
 * and the status panels, and picks the mode. The mode is level-up below weaponMaxLv, skill-up at
 * max level when the first skill is absent or below level 10, and awakening otherwise; two later
 * checks adjust the skill and awake buttons. onSort and the filter handlers open the shared sort
 * window. onLevel and onSkill switch mode and rebuild the grid, and onAwake leaves for
 * WeaponPowerUpAwakeState.
 */
using WebClient.Struct;
using UnityEngine;
using System.Collections.Generic;
using TrainingSelect_Present;
using TrainingSelect_Common;
using Common;
using TrainingSelect_Common.StatusWindow;

namespace TrainingSelect_PowerUp
{
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpInitState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpInitState OnEnter");

                //タイトル
                state_machine_.objList["TitleBase"].GetComponent<TrainingSelect_ItemList.TitleCtrl>().SetParam("武装の強化");

                // ソート
                state_machine_._Sort.onPush(onSort);
                // The handlers are registered again on every entry to this state, which follows
                // each reload.
                state_machine_._characterFilterBtn.onPush(onCharacterFilter);
                state_machine_._distanceFilterBtn.onPush(onDistanceFilter);

                // ソートデータ読み込んどく
                state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Initialize("WeaponPowerUpSort");
                state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().WindowRoot = state_machine_._Root.gameObject;

                // アンドロイドバックで一覧に戻る
                state_machine_._GridTop.AndroidBackKey = state_machine_.onBack;


                // 表示設定
                WeaponListData data = state_machine_.main_state_machine_.WeaponList;

                MasterSkillLevelUps master_skill_reform = GameSystem.instance.master_data_service.masterSkillLevelUps;

                // マスターデータ
                MasterCharacterWeaponsData master = GameSystem.instance.master_data_service.masterCharacterWeapons[data.weaponData.weaponId];

                // Turns the buttons back on after WeaponPowerUpDispState turned them off for a
                // confirmation.
                state_machine_.ButtonEnable(true);

                // 武装ID
                int id = data.weaponData.weaponId;

                // 武装レベル
                int level = data.weaponData.weaponLevel;

                // スキルレベル1
                int skillLv = 0;

                // スキルレベル2
                int skillLv2 = 0;

                // Sums WeaponExp(2) through WeaponExp(level), the exp spent reaching the current
                // level; level 1 gives 0, and level 3 gives WeaponExp(2) + WeaponExp(3).
                int before_total_exp = 0;
                for(int i = 2; i <= level; i++)
                {
                    before_total_exp += CharaParamUtility.WeaponExp(i);
                }

                // GetTotalExp
                 int rest_exp = state_machine_.main_state_machine_.WeaponList.weaponData.exp - before_total_exp;

                // The bar runs from rest_exp, the exp already into this level, to rest_exp +
                // need_exp. For example, exp 1250 with 1200 spent and nextLevelExp 300 shows 50 of
                // 350.
                int need_exp = state_machine_.main_state_machine_.WeaponList.weaponData.nextLevelExp;

                // スキルレベル1
                if (data.weaponData.skillLvUpId1 > 0)
                {
                    // Stays 0 when the slot has no skill.
                    skillLv = master_skill_reform[data.weaponData.skillLvUpId1].level;
                }

                // スキルレベル2
                if (data.weaponData.skillLvUpId2 > 0)
                {
                    skillLv2 = master_skill_reform[data.weaponData.skillLvUpId2].level;
                }

                // At max level the upper panel shows 0 exp to go.
                if (level >= data.weaponData.weaponMaxLv)
                {
                    state_machine_._StatusWindow.UpperUI.SetParam(level, 0);
                }
                else
                {
                    state_machine_._StatusWindow.UpperUI.SetParam(level, need_exp);
                }
                // 次レベルまでのバーを表示
                state_machine_._StatusWindow.UpperUI.SetExpBarParam(rest_exp, rest_exp + need_exp);
                // 武装ステータス
                state_machine_._StatusWindow.BottomUI.SetWeaponParam(id, level, skillLv, skillLv2, data.weaponData.evolution, master.rarity);

                // 強化種別はステータスによってバラバラ
                if (level < data.weaponData.weaponMaxLv
                    && (data.weaponData.skillLvUpId1 <= 0 || (data.weaponData.skillLvUpId1 > 0 && master_skill_reform[data.weaponData.skillLvUpId1].level < 10)))
                {
                    // The level can rise and the skill is absent or below 10: level-up is
                    // selected, skill is offered and awake is off.
                    state_machine_._DispType = DispType.LevelUp;
                    state_machine_._ButtonList.SetLevelEnable(ButtonParamCtrl.ButtonType.Selected);
                    state_machine_._ButtonList.onLevelPush(onLevel);
                    state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Active);
                    // The skill button gets its handler too, so the user can switch to skill-up.
                    state_machine_._ButtonList.onSkillPush(onSkill);
                    state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Disable);
                }
                else if (level >= data.weaponData.weaponMaxLv
                    && (data.weaponData.skillLvUpId1 <= 0 || (data.weaponData.skillLvUpId1 > 0 && master_skill_reform[data.weaponData.skillLvUpId1].level < 10)))
                {
                    // Max level with the skill absent or below 10: skill-up is selected and awake
                    // is offered.
                    state_machine_._DispType = DispType.SkillLevelUp;
                    state_machine_._ButtonList.SetLevelEnable(ButtonParamCtrl.ButtonType.Disable);
                    state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Selected);
                    state_machine_._ButtonList.onSkillPush(onSkill);
                    // The awake button's final state is decided by the awake check below.
                    state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Active);
                    state_machine_._ButtonList.onAwakePush(onAwake);
                }
                else if (level < data.weaponData.weaponMaxLv
                    && (data.weaponData.skillLvUpId1 <= 0 || (data.weaponData.skillLvUpId1 > 0 && master_skill_reform[data.weaponData.skillLvUpId1].level >= 10)))
                {
                    // Reached only with a first skill at level 10 and the level below max:
                    // level-up only.
                    state_machine_._DispType = DispType.LevelUp;
                    state_machine_._ButtonList.SetLevelEnable(ButtonParamCtrl.ButtonType.Selected);
                    state_machine_._ButtonList.onLevelPush(onLevel);
                    state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Disable);
                    state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Disable);
                }
                else if (level >= data.weaponData.weaponMaxLv
                    && (data.weaponData.skillLvUpId1 <= 0 || (data.weaponData.skillLvUpId1 > 0 && master_skill_reform[data.weaponData.skillLvUpId1].level >= 10)))
                {
                    // Reached only with max level and a first skill at level 10: awakening only.
                    state_machine_._DispType = DispType.Awake;
                    state_machine_._ButtonList.SetLevelEnable(ButtonParamCtrl.ButtonType.Disable);
                    state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Disable);
                    state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Active);
                    state_machine_._ButtonList.onAwakePush(onAwake);
                }


                // スキル強化値取得(武装マスターに同じ項目が無い)
                    if (data.weaponData.skillLvUpId1 <= 0)
                    {
                        // Without a first skill the skill button is off, overriding the cases
                        // above.
                        state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Disable);
                    }
                // 覚醒
                    if (level >= data.weaponData.weaponMaxLv && data.weaponData.evolution < master.rarity)
                    {
                        // The awake button depends only on max level and evolution below rarity,
                        // overriding the cases above; for example, evolution 2 at rarity 3 is
                        // offered, but 3 at 3 is not.
                        state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Active);
                        state_machine_._ButtonList.onAwakePush(onAwake);
                    }
                    else
                    {
                        state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Disable);
                    }

                // Always continues to build the grid, since no branch above leaves earlier.
                state_machine_.SetState<WeaponPowerUpDispInitState>();
                base.OnEnter();
            }

            public override void OnExit()
            {
                Debug.Log("WeaponPowerUpInitState OnExit");
                // The UI is shown on leaving, once the mode and buttons are set.
                state_machine_.showUI();
                base.OnExit();
            }

            #region ソート操作
            /// <summary>
            /// ソート操作
            /// </summary>
            private void onSort()
            {
                // _sortType tells WeaponPowerUpDispState which field the picked row updates.
                state_machine_._sortType = 0;
                OpenSortWindow(state_machine_.GetLine1SortList(), state_machine_._sortNo);
            }

            /// <summary>
            /// キャラフィルター
            /// </summary>
            private void onCharacterFilter()
            {
                state_machine_._sortType = 1;
                // The rows copy the filter list in order, so the picked index maps straight back
                // into it.
                List<string> nameList = new List<string>();
                foreach (var p in state_machine_._charaFilterList)
                {
                    nameList.Add(p.name);
                }
                OpenSortWindow(nameList, state_machine_._charaFilter);
            }

            /// <summary>
            /// 距離フィルター
            /// </summary>
            private void onDistanceFilter()
            {
                state_machine_._sortType = 2;
                List<string> nameList = new List<string>();
                foreach(var p in state_machine_._distanceFilterList)
                {
                    nameList.Add(p.name);
                }
                OpenSortWindow(nameList, state_machine_._distanceFilter);
            }

            /// <summary>
            /// ソート文字コールバック
            /// </summary>
            private void OpenSortWindow(List<string> nameList, int _Disp)
            {
                // ソート表示オブジェクトを開く
                state_machine_.objList["SortWindow_Single"].SetActive(true);
                // スクロールビューを見えないようにする
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
                // ソートデータ渡す
                state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(nameList, _Disp, null);
            }
            #endregion

            #region ボタン操作
            private void onLevel()
            {
                // A press on the current mode does nothing; otherwise the grid is rebuilt for
                // level-up.
                if (state_machine_._DispType == DispType.LevelUp)
                    return;
                state_machine_._DispType = DispType.LevelUp;
                state_machine_._ButtonList.SetLevelEnable(ButtonParamCtrl.ButtonType.Selected);
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }
            private void onSkill()
            {
                // Same as onLevel, for skill-up.
                if (state_machine_._DispType == DispType.SkillLevelUp)
                    return;
                state_machine_._DispType = DispType.SkillLevelUp;
                state_machine_._ButtonList.SetSkillEnable(ButtonParamCtrl.ButtonType.Selected);
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }
            private void onAwake()
            {
                // Goes to the confirmation window instead of rebuilding the grid, clearing the
                // back key registration first.
                state_machine_._DispType = DispType.Awake;
                state_machine_._ButtonList.SetAwakeEnable(ButtonParamCtrl.ButtonType.Selected);
                GameSystem.instance.android_backkey.Reset();
                state_machine_.SetState<WeaponPowerUpAwakeState>();
            }
            #endregion
        }
    }
}
