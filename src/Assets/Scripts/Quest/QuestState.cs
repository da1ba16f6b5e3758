/*
 * Runs two nested states of the quest state machine, and both read and write shared data through
 * state_machine_. QuestStateBasic.OnNextEvent handles a tap during a quest step. It applies the AP
 * and EXP changes that match the server's before and after statuses, counts shown turns in
 * current_turn_, and moves to QuestStateEventSwitcher or QuestStateTalk. QuestStateBoss.OnEnter
 * can first play a queued episode or an encounter message, then hands off to MainProcConnection.
 * That method loads the enemy models while the screen is faded out, waits 1.2 seconds, fades in,
 * and wires up the deck select, team info, relief, encounter production and battle buttons. The
 * battle button sends battleQuestAPI; success charges AP and opens the Battle scene, and failure
 * opens either the AP item window or an error dialog.
 */
using System;
using System.Collections;
using WebClient;
using WebClient.API;
using UnityEngine;

namespace Quest
{
    public partial class QuestState : StateMachineBase<QuestState>
    {
        public partial class QuestStateBasic : StateBase<QuestState>
        {
            /// <summary>
            /// Tap handler for a quest step. It also updates the local AP, AP recovery timer and
            /// EXP from statuses_data_, then decides whether the turns the server advanced have all
            /// been shown.
            /// </summary>
            private void OnNextEvent()
            {
                state_machine_.PlayCommonSE("go");
                // In skip mode the tap UI is left alone. Otherwise the handler hides the collider
                // and window and removes itself from tap_collider_.onClick, so one tap cannot run
                // it twice.
                if ( !state_machine_.is_skip_ ){
                    state_machine_._TapCollider.SetActive(false);
                    tap_window_.SetActive(false);
                    EventDelegate.Remove(tap_collider_.onClick, OnNextEvent);
                }

                // czPlay of 0 or less picks the normal path, which compares turn. A positive
                // czPlay picks the other path, which compares czTurn and uses rank-based rates.
                if (state_machine_.statuses_data_.afterStatus.czPlay <= 0)
                {
                    // AP and EXP change only when the server's turn counter went up. setAP gets
                    // the reduced value with max_ap as its second argument.
                    if( state_machine_.statuses_data_.beforeStatus.turn < state_machine_.statuses_data_.afterStatus.turn )
                    {
                        GameSystem.instance.user_parameter_.setAP(state_machine_.user_param_.current_ap - state_machine_.m_set_data_.apCost, GameSystem.instance.user_parameter_.max_ap);

                        // Each AP spent adds RECOVERY_INTERVAL_AP_ seconds to the recovery timer.
                        // With apCost 5 and an interval of 300, 1500 seconds are added to
                        // ap_rec_timer_.
                        int ap = state_machine_.m_set_data_.apCost * state_machine_._UserInfo.RECOVERY_INTERVAL_AP_;
                        TimeSpan span = new TimeSpan( 0,0,0, state_machine_._UserInfo.ap_rec_timer_ + ap);
                        Debug.Log("<color=red> 回復時間 : " + span.ToString() + " </color>");
                        GameSystem.instance.user_parameter_.setApRecoverTime(state_machine_._UserInfo.ap_rec_timer_ + ap);

                        
	                    // after_ex is used only in the log. setEX gets the same sum again,
	                    // current_ex plus the quest set's experiencePoint, with max_ex as its
	                    // second argument.
	                    int after_ex = state_machine_.user_param_.current_ex + state_machine_.m_set_data_.experiencePoint;
                        Debug.Log("<color=green> 経験値 : " + after_ex + " / " + GameSystem.instance.user_parameter_.max_ex + "</color>");
	                        GameSystem.instance.user_parameter_.setEX(state_machine_.user_param_.current_ex + state_machine_.m_set_data_.experiencePoint, GameSystem.instance.user_parameter_.max_ex);
                    }
                }
                else
                {
                    // On this path the costs apply only when czTurn went up between beforeStatus
                    // and afterStatus.
                    if(state_machine_.statuses_data_.beforeStatus.czTurn < state_machine_.statuses_data_.afterStatus.czTurn)
                    {
                        // For a czRank other than 1 or 2 the rate stays 0, so cost_ap and later
                        // get_ex both become 0.
                        float cost_rate = 0.0f;
                        if( state_machine_.statuses_data_.beforeStatus.czRank == 1 )
                        {
                            // The quest state record is found by the saved event id and
                            // break_data_.type. Its percentage is turned into a factor, so 150
                            // becomes 1.5.
                            cost_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).rate / 100.0f;
                        }
                        else if( state_machine_.statuses_data_.beforeStatus.czRank == 2 )
                        {
                            cost_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).higeRate / 100.0f;
                        }

                        // Base AP comes from the quest set of the stage in beforeStatus, not from
                        // m_set_data_ as on the normal path.
                        int quest_set_id = GameSystem.instance.master_data_service.masterQuestStages.FindStage(state_machine_.statuses_data_.beforeStatus.stageId).questSetId;
                        int base_ap = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(quest_set_id).apCost;

                        // The scaled cost is rounded up. Base 7 at rate 1.5 gives 10.5, so 11 AP
                        // is taken.
                        float cost_ap = Mathf.Ceil((float)base_ap * cost_rate);
                        GameSystem.instance.user_parameter_.setAP(state_machine_.user_param_.current_ap - (int)cost_ap, GameSystem.instance.user_parameter_.max_ap);

                        // Recovery adds cost_ap times the interval to ap_rec_timer_. The logged
                        // span shows only the added seconds.
                        int ap = (int)cost_ap * state_machine_._UserInfo.RECOVERY_INTERVAL_AP_;
                        TimeSpan span = new TimeSpan(0, 0, 0, ap);
                        Debug.Log("<color=red> 回復時間 : " + span.ToString() + " </color>");
                        GameSystem.instance.user_parameter_.setApRecoverTime(state_machine_._UserInfo.ap_rec_timer_ + ap);

                        // Uses the same rank rule as cost_rate, but reads the reward percentages.
                        // Again, any other rank leaves the rate at 0.
                        float get_rate = 0.0f;
                        if (state_machine_.statuses_data_.beforeStatus.czRank == 1)
                        {
                            get_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).rewardRate / 100.0f;
                        }
                        else if (state_machine_.statuses_data_.beforeStatus.czRank == 2)
                        {
                            get_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).rewardHigeRate / 100.0f;
                        }

                        // EXP is twice the AP spent, scaled and rounded up. For 11 AP at
                        // rewardRate 120: 11 * 2 * 1.2 = 26.4, so 27 EXP. The second argument here
                        // is beforeStatus.needExp, not max_ex.
                        float get_ex = Mathf.Ceil((cost_ap * 2.0f) * get_rate);
                        GameSystem.instance.user_parameter_.setEX(state_machine_.user_param_.current_ex + (int)get_ex, state_machine_.statuses_data_.beforeStatus.needExp);
                    }
                }

                //--- サーバー情報と同一にするために修正 ---
                int time = 0;
                // time is the number of turns the server advanced in this step, taken from turn or
                // czTurn using the same czPlay test as above.
                if (state_machine_.statuses_data_.afterStatus.czPlay <= 0)
                {
                    time = state_machine_.statuses_data_.afterStatus.turn - state_machine_.statuses_data_.beforeStatus.turn;
                }
                else
                {
                    time = state_machine_.statuses_data_.afterStatus.czTurn - state_machine_.statuses_data_.beforeStatus.czTurn;
                }

                // current_turn_ counts the turns already shown. If it already equals time (for
                // example time 0 and current_turn_ 0), the counter resets and control leaves at
                // once, and the progress bar is not advanced.
                if ( time == state_machine_.current_turn_ )
                {
                    state_machine_.current_turn_ = 0;
                    state_machine_.SetState<QuestStateEventSwitcher>();
                    return;
                }
                //--- ここまで修正 ---

                state_machine_.current_turn_++;

                // ターンの進捗バー更新
                state_machine_._QuestInfo.UpdateTurnProgress();

                // Checked again after the increment. With time 3, the first two taps go to
                // QuestStateTalk, and the third brings current_turn_ to 3, which resets it to 0
                // and goes to QuestStateEventSwitcher.
                if ( time == state_machine_.current_turn_ )
                {
                    state_machine_.current_turn_ = 0;
                    state_machine_.SetState<QuestStateEventSwitcher>();
                }
                else
                {
                    state_machine_.SetState<QuestStateTalk>();
                }
            }

        }

        public partial class QuestStateBoss : StateBase<QuestState>
        {
            /// <summary>
            /// HomeButtonEvent reads this button to remove its own onClick handler.
            /// </summary>
            UIButton home_bt_;
            /// <summary>
            /// Set whenever the center button is wired. BattleButtonEvent detaches from it, and the
            /// AP-shortage close event attaches to it again.
            /// </summary>
            UIButton battle_bt_;
            /// <summary>
            /// Set when a pre-event episode starts playing. If OnEnter later runs again on this
            /// instance with the flag set, the encounter message branch is skipped.
            /// </summary>
            bool is_encount_;


            /// <summary>
            /// Entry point for the boss or duel encounter. A queued episode takes priority; if none
            /// plays, the BGM is switched, info panels are hidden, and control reaches
            /// MainProcConnection, directly or after the encounter message.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateBoss -- </color>");

                // イベント前の会話の確認
                if(state_machine_._QuestSaveDataObject.epi_list_ != null)
                {
                    // The first queued cue is removed before it plays, so each cue is tried only
                    // once. If PlayMainAdv returns true, OnEnter returns early, without the BGM
                    // change, the UI setup or base.OnEnter.
                    if(state_machine_._QuestSaveDataObject.epi_list_.Count > 0)
                    {
                        int cueId = state_machine_._QuestSaveDataObject.epi_list_[0];
                        state_machine_._QuestSaveDataObject.epi_list_.Remove(cueId);
                        if (state_machine_.PlayMainAdv(cueId, SceneName.Quest) == true)
                        {
                            is_encount_ = true;
                            return;
                        }
                    }
                }

                // Unloads the quest BGM bank before the pre-battle BGM starts.
                GameSystem.instance.cri_manager.UnloadACB("quest_bgm01");
                GameSystem.instance.cri_manager.PlayBGM("battle_before", "adv06");

                // バトル情報用アクティブ解除
                state_machine_._BattleInfo.gameObject.SetActive(false);

                // レイドバトル情報用
                if( state_machine_._RaidBossComponent.raid_info.gameObject.activeSelf )
                {
                    // The raid info panel is hidden with its hide animation and only deactivated
                    // in the completion callback, so the animation can finish first.
                    state_machine_._RaidBossComponent.raid_info.GetComponent<Common.MenuUIBase>().hideUI(() =>
                    {
                        state_machine_._RaidBossComponent.raid_info.gameObject.SetActive(false);
                    });
                }

                // Only defeat and rival events can show the encounter message. Every other event
                // id goes straight to MainProcConnection.
                if (state_machine_.random_event_data_.eventId == (int)QuestEventEnum.defeatEvent ||
                    state_machine_.random_event_data_.eventId == (int)QuestEventEnum.rivalCharacterEvent )
                {
                    // クエストウィンドウを非表示
                    if( is_encount_ == false )
                    {
                        // is_encount_message_ belongs to the state machine, so the message plays
                        // at most once until something resets it. Later entries skip straight to
                        // loading.
                        if( state_machine_.is_encount_message_ == false )
                        {
                            state_machine_.is_encount_message_ = true;
                            state_machine_.CharaNoLookAt();
                            state_machine_.is_none_ = true;
                            // Random.Range with int bounds excludes the upper bound, so index is
                            // 0, 1 or 2.
                            int index = UnityEngine.Random.Range(0, 3 );
                            state_machine_.AdvPlay("quest_message_encount", index, true, true, 2.3f);
                            // MainProcConnection is deferred until the ADV ends, so loading does
                            // not start while the message is on screen.
                            state_machine_.CheckADVEnd(MainProcConnection);
                        }
                        else
                        {
                            MainProcConnection();
                        }
                    }
                    else
                    {
                        MainProcConnection();
                    }
                }
                else
                {
                    MainProcConnection();
                }

                // Runs on every path except the early return for a queued episode. By then
                // MainProcConnection may still be in progress through its callbacks.
                base.OnEnter();
            }

            public override void OnExit()
            {
                base.OnExit();
            }

            /// <summary>
            /// Does the encounter setup inside a fade-out callback, in two parts. First it hides
            /// the player model and asks for the enemy models by event type. Then it starts
            /// LoadWait, whose fixed 1.2 seconds begin as soon as the loads are requested, not when
            /// they finish.
            /// </summary>
            private void MainProcConnection()
            {
                // 入れ替える
                var enemy_data = state_machine_.random_event_data_.battle.enemy;

                // キャラを隠す
                GameSystem.instance.fade_controller.FadeOut(() => {
                    // フェードアウト後の処理
                    {
                        // クエスト用会場位置調節
                        state_machine_._QuestCharaModelLoder.ResetOtherPivotPosition();
                        // Pivots and camera are reset first, so that the later
                        // SettingCameraPosition calls start from a known position.
                        state_machine_._QuestCharaModelLoder.ResetChameraPosition();

                        // ユーザーの表示を消す
                        state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(false);

                        // Defeat event: the first enemy goes on the right pivot and the optional
                        // second on the left. Loads are nested so that each SetParts call reads
                        // GetWeaponData right after that character's own weapon has loaded.
                        if( state_machine_.random_event_data_.eventId == (int)QuestEventEnum.defeatEvent )
                        {
                            // 位置調節でキャラの表示位置を中央から右へ移動
                            {
                                // 対象キャラが存在する場合
                                if (enemy_data.costumeId1 != -1)
                                {
                                    // なんやかんやして衣装データを取る
                                    MasterCharacterCostumeData m_1_data = null;
                                    // A characterId1 of 25 uses costume record 100000 instead of
                                    // costumeId1.
                                    if(enemy_data.characterId1 == 25)
                                    {
                                        // アルフィーだけ特別処理
                                        m_1_data = GameSystem.instance.master_data_service.masterCharacterCostumes[100000];
                                    }
                                    else
                                    {
                                        m_1_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId1];

                                    }
                                    // Inside the load callback the camera is set for the first
                                    // enemy, then that enemy's weapon is loaded and attached
                                    // before the model is enabled.
                                    state_machine_._QuestCharaModelLoder.LoadCharaModel(m_1_data, QuestCharaModelLoder.PivotType.OtherRight, () =>
                                    {
                                        //--- 対象キャラのカメラ位置を調整 ---
                                        state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_1_data.characterId);
                                        MasterCharacterWeaponsData w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId1];
                                        state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
                                        {
                                            state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_1_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                                            state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_1_data.costumeId, QuestCharaModelLoder.PivotType.OtherRight, true);

                                            // ステートの切り替え
                                            if(m_1_data.costumeId == 100000)
                                            {
                                                // アルフィーだけ特別設定
                                                var chainname = w_data.weaponType.ToString() + "_stand";
                                                // Costume 100000 gets an animation named from its
                                                // weapon type plus "_stand". Every other first enemy
                                                // uses "battle_idle".
                                                state_machine_.ForceUserCharaAnimation(m_1_data.costumeId, chainname);
                                            }
                                            else
                                            {
                                                state_machine_.ForceUserCharaAnimation(m_1_data.costumeId, "battle_idle");
                                            }

                                            // A costumeId2 of -1 means there is no second enemy.
                                            // Otherwise the camera is set again for both
                                            // characters before the second load.
                                            if (enemy_data.costumeId2 != -1)
                                            {
                                                // なんやかんやして衣装データを取る
                                                MasterCharacterCostumeData m_2_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId2];

                                                //--- ２体目のカメラ位置調整 ---
                                                state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_1_data.characterId, m_2_data.characterId);

                                                state_machine_._QuestCharaModelLoder.LoadCharaModel(m_2_data, QuestCharaModelLoder.PivotType.OtherLeft, () =>
                                                {
                                                    // w_data is the captured local, so the first enemy's
                                                    // weapon record is overwritten here with weaponId2.
                                                    w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId2];
                                                    state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
                                                    {
                                                        state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_2_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                                                        state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_2_data.costumeId, QuestCharaModelLoder.PivotType.OtherLeft, true);

                                                        // ステートの切り替え
                                                        state_machine_.ForceUserCharaAnimation(m_2_data.costumeId, "battle_idle");
                                                    });
                                                });
                                            }
                                        });
                                    });
                                }
                            }
                        }
                        else if( state_machine_.random_event_data_.eventId == (int)QuestEventEnum.rivalCharacterEvent )
                        {
                            // 位置調節
                            if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 == -1)
                            {
                                // なんやかんやして衣装データを取る
                                MasterCharacterCostumeData m_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId1];
                                // Rival event with one enemy: the camera is placed using the
                                // costume record's own characterId before it is overwritten below.
                                state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_data.characterId);

                                // IDを気にする仕様になってしまった
                                m_data.characterId = enemy_data.characterId1;
                                // The model is loaded at the center pivot with characterId already
                                // set to the enemy's characterId1.
                                state_machine_._QuestCharaModelLoder.LoadCharaModel(m_data, QuestCharaModelLoder.PivotType.OtherCenter, () =>
                                {
                                    MasterCharacterWeaponsData w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId1];
                                    state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
                                    {
                                        state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                                        state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_data.costumeId, QuestCharaModelLoder.PivotType.OtherCenter, true);

                                        // ステートの切り替え
                                        state_machine_.ForceUserCharaAnimation(m_data.costumeId, "battle_idle");
                                    });
                                });
                            }
                            else if(enemy_data.costumeId1 != -1 && enemy_data.costumeId2 != -1)
                            {
                                // なんやかんやして衣装データを取る
                                MasterCharacterCostumeData m_1_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId1];
                                // Rival event with two enemies. If costumeId1 is -1, neither
                                // branch matches and no enemy model is loaded.
                                MasterCharacterCostumeData m_2_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId2];
                                // The camera is set for both characters before either load starts.
                                state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_1_data.characterId, m_2_data.characterId);

                                state_machine_._QuestCharaModelLoder.LoadCharaModel(m_1_data, QuestCharaModelLoder.PivotType.OtherRight, () =>
                                {
                                    MasterCharacterWeaponsData w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId1];
                                    state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
                                    {
                                        state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_1_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                                        state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_1_data.costumeId, QuestCharaModelLoder.PivotType.OtherRight, true);

                                        // ステートの切り替え
                                        state_machine_.ForceUserCharaAnimation(m_1_data.costumeId, "battle_idle");

                                       // The second model is requested only after the first weapon
                                       // is attached, which keeps GetWeaponData matched to the
                                       // right character.
                                       state_machine_._QuestCharaModelLoder.LoadCharaModel(m_2_data, QuestCharaModelLoder.PivotType.OtherLeft, () =>
                                       {
                                           w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId2];
                                           state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
                                           {
                                               state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_2_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                                               state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_2_data.costumeId, QuestCharaModelLoder.PivotType.OtherLeft, true);

                                               // ステートの切り替え
                                               state_machine_.ForceUserCharaAnimation(m_2_data.costumeId, "battle_idle");
                                           });
                                       });
                                    });
                                });


                            }
                        }
                    }

                    // The rest runs after LoadWait's 1.2 seconds, still inside the fade-out
                    // callback, and ends with the fade-in.
                    state_machine_.StartCoroutine(LoadWait(() =>
                    {
                        GameSystem.instance.fade_controller.FadeIn(); //== キャラの表示などフェードアウト中に処理を終了したいのしたいので処理追加するたびに修正すること ===
                        // ボス情報表示
                        state_machine_._BossEventComponent._DeckSelectButton.SetActive(true);
                        // ボスデータを渡す
                        DeckSelectButtonCtrl dsbc = state_machine_._BossEventComponent._DeckSelectButton.GetComponent<DeckSelectButtonCtrl>();
                        // Returns a lookup indexed by SelectNumber. Its entries [0] and [1] are
                        // passed to TeamInfo.Show together with the matching user party.
                        var dec_dic = dsbc.QuestBatttleState(state_machine_.random_event_data_.battle.user);
                        // When a different deck is picked, team info is redrawn with the new
                        // SelectNumber. The closure reads dsbc and dec_dic from this call.
                        dsbc.SetSelectAction(() =>
                        {
                            // thisはオブジェクトのdsbcを指してしまっているので、State側のデックセレクト用変数(m_deck_list_)
                            state_machine_._TeamInfo.SetAtlas(state_machine_.battle_chara_icon_atlas);
                            state_machine_._TeamInfo.Show(state_machine_.random_event_data_.eventId, state_machine_.random_event_data_.battle.user[dsbc.SelectNumber],
                                dec_dic[dsbc.SelectNumber][0], dec_dic[dsbc.SelectNumber][1],                                    
                                state_machine_.random_event_data_.battle.enemy, state_machine_.random_event_data_.battle.partyType);
                        }
                        );

                        // First team info display, for the deck selected now.
                        state_machine_._TeamInfo.SetAtlas(state_machine_.battle_chara_icon_atlas);
                        state_machine_._TeamInfo.Show(state_machine_.random_event_data_.eventId, state_machine_.random_event_data_.battle.user[dsbc.SelectNumber],
						    dec_dic[dsbc.SelectNumber][0], dec_dic[dsbc.SelectNumber][1],                                    
                            state_machine_.random_event_data_.battle.enemy, state_machine_.random_event_data_.battle.partyType);

                        // レイド戦救援ボタン対応
                        if (state_machine_._QuestSaveDataObject.break_data_.type == 4 && 
                            state_machine_.random_event_data_.raid.supportTimes > 0)
                        {
                            // The relief button appears only when break_data_.type is 4 and
                            // support times remain. Otherwise it is hidden, so a button left over
                            // from an earlier entry cannot show.
                            state_machine_._RaidBossComponent.relief_button.gameObject.SetActive(true);
                            // EventDelegate.Set replaces any existing onClick delegates, so
                            // entering again does not stack handlers.
                            EventDelegate.Set(state_machine_._RaidBossComponent.relief_button.onClick, ReliefButtonEvent);
                        }
                        else
                        {
                            state_machine_._RaidBossComponent.relief_button.gameObject.SetActive(false);
                        }

                        // イベント毎にエンカウント表示を切り替える
                        QuestEncountProd.EncountType encount_type = QuestEncountProd.EncountType.boss;
                        
                        // boss is the default. Rival keeps boss and defeat switches to duel.
                        if( state_machine_.random_event_data_.eventId == (int)QuestEventEnum.rivalCharacterEvent )
                        {
                            encount_type = QuestEncountProd.EncountType.boss;
                        }else if (state_machine_.random_event_data_.eventId == (int)QuestEventEnum.defeatEvent)
                        {
                            encount_type = QuestEncountProd.EncountType.duel;
                        }
                        state_machine_._EncountProd.gameObject.SetActive(true);
                        // The first callback wires the center button when the production finishes.
                        // The second callback does nothing.
                        state_machine_._EncountProd.Show(encount_type, () =>
                        {
                            QuestButtonNeedAp button = state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>();
                            if (state_machine_.random_event_data_.eventId == (int)QuestEventEnum.defeatEvent)
                            {
                                // The defeat event gets its own label. Both labels show NeedAp()
                                // as the cost.
                                button.Initialize(QuestButtonNeedAp.Type.NeedAp, "受けて立つ", state_machine_.NeedAp() ,"quest_button_01");
                            }
                            else
                            {
                                button.Initialize(QuestButtonNeedAp.Type.NeedAp, "ボスと戦う", state_machine_.NeedAp() ,"quest_button_01");
                            }
                            battle_bt_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
                            battle_bt_.gameObject.SetActive(true);

                            // Set replaces the listeners, so wiring the button both here and below
                            // still leaves one BattleButtonEvent.
                            EventDelegate.Set(battle_bt_.onClick, BattleButtonEvent);
                        }, () => { return; });

                        // 強制的にホームボタンが押せないように
                        state_machine_.HomeButtonEnable(true);

                        // ホームボタンの追加
                        state_machine_.ShowHomeButton(() =>
                        {
                            // ok
                            state_machine_.SetState<QuestStateStageEnd>();

                        }, () =>
                        {
                            // cancel
                            return;
                        });

                        // Shows the gasha button next to the home button.
                        state_machine_.ShowGashaButton();

                        // バトル開始のイベント設定
                        QuestButtonNeedAp need_ap_button = state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>();
                        // The center button is also set up at once, before the encounter
                        // production finishes. The production callback then sets it up again the
                        // same way.
                        if (state_machine_.random_event_data_.eventId == (int)QuestEventEnum.defeatEvent)
                        {
                            need_ap_button.Initialize(QuestButtonNeedAp.Type.NeedAp, "受けて立つ", state_machine_.NeedAp(), "quest_button_01");
                        }
                        else
                        {
                            need_ap_button.Initialize(QuestButtonNeedAp.Type.NeedAp, "ボスと戦う", state_machine_.NeedAp(), "quest_button_01");
                        }
                        battle_bt_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
                        battle_bt_.gameObject.SetActive(true);

                        EventDelegate.Set(battle_bt_.onClick, BattleButtonEvent);
                    }));

                });
            }

            /// <summary>
            /// Waits the given number of seconds, then activates the battle info panel and calls
            /// Show with null.
            /// </summary>
            private System.Collections.IEnumerator BossInfoWaitCoroutine(float time)
            {
                yield return new WaitForSeconds(time);

                state_machine_._BattleInfo.gameObject.SetActive(true);
                state_machine_._BattleInfo.Show(null);
            }

            /// <summary>
            /// Sets the alpha of the boss encounter fade widget. Its shape fits a tween value
            /// callback.
            /// </summary>
            void FadeVal( float val )
            {
                state_machine_._BossEventComponent._BossEncountFade.alpha = val;
            }

            /// <summary>
            /// Sets the alpha of the first sprite in the boss encounter list.
            /// </summary>
            void EncountFadeVal( float val )
            {
                state_machine_._BossEventComponent._BossEncountSpriteList[0].alpha = val;
            }

            /// <summary>
            /// Sets the alpha of the second sprite, so the list must have at least two entries.
            /// </summary>
            void EncountTempFadeVal(float val)
            {
                state_machine_._BossEventComponent._BossEncountSpriteList[1].alpha = val;
            }

            /// <summary>
            /// Detaches itself before the scene change, so a repeated tap cannot ask for the home
            /// scene twice.
            /// </summary>
            void HomeButtonEvent()
            {
                state_machine_.PlayCommonSE("select");
                EventDelegate.Remove(home_bt_.onClick, HomeButtonEvent);
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }

            /// <summary>
            /// Detaches itself so the relief request is started once, then hands control to
            /// GoRelief.
            /// </summary>
            void ReliefButtonEvent()
            {
                state_machine_.PlayCommonSE("select");
                EventDelegate.Remove(state_machine_._RaidBossComponent.relief_button.onClick, ReliefButtonEvent);
                state_machine_.GoRelief();
            }

            /// <summary>
            /// Detaches the handler and disables the home button before sending, so a second tap
            /// during the request sends nothing. The handler is attached again only by the
            /// AP-shortage close event or by a new wiring of the button.
            /// </summary>
            void BattleButtonEvent()
            {
                EventDelegate.Remove(battle_bt_.onClick, BattleButtonEvent);
                state_machine_.HomeButtonEnable(false);

                state_machine_.PlayCommonSE("select");

                // 通信中のインディケータ表示
                GameSystem.instance.loading_indicator.SetActive(true);

                // 現在のボスデータ送信
                // エンカウントデータの送信
                battleQuestAPI api = new battleQuestAPI();
                api.success_handler = BattleSuccessHandller;
                api.failure_handler = ErrorHandller;
                DeckSelectButtonCtrl dsbc = state_machine_._BossEventComponent._DeckSelectButton.GetComponent<DeckSelectButtonCtrl>();
                // Sends the battle id and the deck index chosen in the deck select control, both
                // as strings.
                api.Request(state_machine_.random_event_data_.battle.battleId.ToString(), dsbc.SelectNumber.ToString());
            }

            /// <summary>
            /// AP is charged only after the server accepts the battle. With NeedAp() 10 and an
            /// interval of 300, 3000 seconds are added to the recovery timer before the Battle
            /// scene is opened with the server response and Quest as the scene to return to.
            /// </summary>
            void BattleSuccessHandller(battleQuestResponse res)
            {
                state_machine_._BattleInfo.gameObject.SetActive(false);
                state_machine_.UnloadBGM();
                GameSystem.instance.cri_manager.UnloadACB("battle_before");

                // 経験値の取得場所をこのタイミングに変更
                GameSystem.instance.user_parameter_.setAP(GameSystem.instance.user_parameter_.current_ap - state_machine_.NeedAp(), GameSystem.instance.user_parameter_.max_ap);

                int ap = state_machine_.NeedAp() * state_machine_._UserInfo.RECOVERY_INTERVAL_AP_;
                TimeSpan span = new TimeSpan(0, 0, 0, state_machine_._UserInfo.ap_rec_timer_ + ap);
                Debug.Log("<color=red> 回復時間 : " + span.ToString() + " </color>");
                GameSystem.instance.user_parameter_.setApRecoverTime(state_machine_._UserInfo.ap_rec_timer_ + ap);

                // 通信中のインディケータ消去
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(res.serverResponse, SceneName.Quest));
            }

            /// <summary>
            /// Does the same steps as BattleSuccessHandller for a battleEventDuelResponse: hide the
            /// info, unload the audio, charge NeedAp() and its recovery time, then open the Battle
            /// scene.
            /// </summary>
            void EventBattleSuccessHandller(battleEventDuelResponse res)
            {
                state_machine_._BattleInfo.gameObject.SetActive(false);
                state_machine_.UnloadBGM();
                GameSystem.instance.cri_manager.UnloadACB("battle_before");

                // 経験値の取得場所をこのタイミングに変更
                GameSystem.instance.user_parameter_.setAP(GameSystem.instance.user_parameter_.current_ap - state_machine_.NeedAp(), GameSystem.instance.user_parameter_.max_ap);

                int ap = state_machine_.NeedAp() * state_machine_._UserInfo.RECOVERY_INTERVAL_AP_;
                TimeSpan span = new TimeSpan(0, 0, 0, state_machine_._UserInfo.ap_rec_timer_ + ap);
                Debug.Log("<color=red> 回復時間 : " + span.ToString() + " </color>");
                GameSystem.instance.user_parameter_.setApRecoverTime(state_machine_._UserInfo.ap_rec_timer_ + ap);

                // 通信中のインディケータ消去
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(res.serverResponse, SceneName.Quest));
            }

            /// <summary>
            /// The loading indicator is cleared first on every path, then the result depends on the
            /// error code.
            /// </summary>
            void ErrorHandller(ErrorClass error)
            {
                // 通信中のインディケータ消去
                GameSystem.instance.loading_indicator.SetActive(false);

                // AP不足の場合
                if (error.code == 2002)
                {
                    // Code 2002 is the case the handler treats as not enough AP, and it opens the
                    // AP item window. Closing the window turns the home button back on and
                    // attaches the battle handler again, since BattleButtonEvent removed it. A
                    // successful item use enters QuestStateBoss again.
                    Debug.Log("APが足りない");
                    GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.AP, () => { return; }, true );
                    GameSystem.instance.item_consum_window.CloseEvent = () => { state_machine_.HomeButtonEnable(true); 
                        EventDelegate.Set(battle_bt_.onClick, BattleButtonEvent); };
                    GameSystem.instance.item_consum_window.QuestSuccessEvent = () => { state_machine_.SetState<QuestStateBoss>(); };
                }
                else
                {
                    // Any other error shows the standard error dialog. Only when the callback gets
                    // true are the audio unloaded and the home scene opened.
                    state_machine_.ApiErrorWindow(error, (is_cone) =>
                    {
                        if( is_cone )
                        {
                            state_machine_.UnloadBGM();
                            GameSystem.instance.cri_manager.UnloadACB("battle_before");
                            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);

                        }
                    });
                }
            }

	        /// <summary>
	        /// Fixed 1.2-second delay before end_ev runs. A null action is skipped.
	        /// </summary>
	        IEnumerator LoadWait(Action end_ev)
	        {
		        yield return new WaitForSeconds(1.2f);
		        if( end_ev != null ){ end_ev(); }
	        }

        }
    }
}
