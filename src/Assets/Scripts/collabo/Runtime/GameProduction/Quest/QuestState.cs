/*
 * Runs quest-scene events as states nested inside the QuestState state machine, each state reading
 * and writing shared data on state_machine_ such as random_event_data_, m_cos_data_,
 * statuses_data_ and the UI component groups. The switcher state waits for any running ADV
 * message, shows a level-up window when one is due, then maps random_event_data_.eventId to the
 * next state. The chance-zone state plays an encounter line, then shows a countdown, an AP-cost
 * entry button, a return button and a banner, and either sends the entry request or goes straight
 * back to QuestStateAPILoad. The choice state parses an index from the event's script name, loads
 * three ADV scripts for it, shows four options, plays the reaction and reports the pick to the
 * server before showing rewards. The boss part here switches the deck-select button and the center
 * button's battle handler on and off, and the friend part loads the friend's voice bank on entry
 * and unloads it on exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// クエストシーン管理用のステートマシン.
    /// </summary>
    public partial class QuestState : StateMachineBase<QuestState>
    {
        /// <summary>
        /// ボス遭遇ステート.
        /// </summary>
        public partial class QuestStateBoss : StateBase<QuestState>
        {
            /// <summary>
            /// ボスバトルボタンをデッキ選択可能に.
            /// </summary>
            private void SetOperationDeckChoice()
            {
                // The deck-select button is turned off and BattleButtonEvent is taken off the
                // center button; ReleaseOperationDeckChoice undoes both steps, so the two calls
                // form a pair around whatever runs between them.
                state_machine_._DeckSelectButton.enabled = false;
                // battle_bt_ is fetched from the center object on every call, so it always refers
                // to the UIButton currently on _Center.
                battle_bt_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
                // A new Callback wrapping BattleButtonEvent is built here; NGUI compares delegates
                // by target and method, so it matches and removes the entry that Set added
                // earlier.
                EventDelegate.Remove(battle_bt_.onClick, new EventDelegate.Callback(BattleButtonEvent));
            }

            /// <summary>
            /// デッキ選択可能リリース.
            /// </summary>
            private void ReleaseOperationDeckChoice()
            {
                state_machine_._DeckSelectButton.enabled = true;
                battle_bt_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
                // NGUI's EventDelegate.Set clears the onClick list before adding, so any handler
                // another state put on the center button is dropped and only BattleButtonEvent
                // remains.
                EventDelegate.Set(battle_bt_.onClick, new EventDelegate.Callback(BattleButtonEvent));
            }
        }

        /// <summary>
        /// チャンスゾーンステート.
        /// </summary>
        public class QuestStateChanceZone : StateBase<QuestState>
        {
            /// <summary>
            /// ボタンアニメーションスピード.
            /// </summary>
            private float move_speed = 0.25f;

            // ステートのオーバーライド.
            /// <summary>
            /// ステートの開始.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateQuestStateChanceZone -- </color>");

                //チャンスゾーン時のメッセージ
                var index_rand = Random.Range(
                    0,
                    3);

                // The current costume's character alphabet name builds a character-specific file
                // name; index_rand above is 0, 1 or 2, since the int overload of Random.Range
                // excludes its maximum.
                string cos = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                string fileName = state_machine_._MessageDataLoader.CreateFileName("quest_message_drive_encount", cos);
                var data = state_machine_._MessageDataLoader.GetMessageData(fileName);
                // With no character-specific drive-encounter data, the generic encounter script
                // plays instead; both branches pass the same line index and the same trailing
                // arguments, so only the script name differs.
                if (data == null)
                {
                    Debug.Log("チャンスゾーンメッセージが見つかりませんでした。");
                    state_machine_.AdvPlay(
                        "quest_message_encount",
                        index_rand,
                        true,
                        true,
                        2.3f); // 遭遇時一言メッセージ.
                }
                else
                {
                    state_machine_.AdvPlay(
                        "quest_message_drive_encount",
                        index_rand,
                        true,
                        true,
                        2.3f); // 遭遇時一言メッセージ.
                }

                // ADV終了を監視して終了後にイベント発生.
                state_machine_.CheckADVEnd(() =>
                {
                    // Everything in this callback runs only after the encounter ADV ends: the
                    // character goes back to idle over 0.1 s first, then the panel, timer and
                    // effects are built.
                    state_machine_.ForceCharAnimation("idle", 0.1f);

                    Setting();
                    var timer_ProducerComponent = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                    // The countdown length comes from the event data's time field and is set
                    // before ChanceZoneTimerStart; Setting already activated this object, so the
                    // SetActive below keeps it shown.
                    timer_ProducerComponent.ChanceZoneTimerSetting(state_machine_.random_event_data_.time);
                    timer_ProducerComponent.ChanceZoneTimerStart();
                    state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(true);

                    // The chance effect is initialized before it plays; Release later calls
                    // ReleaseChanceZoneEffect to take it down again.
                    state_machine_._QuestNadeEffect.ChanceZoneEffectInitialize();
                    state_machine_._QuestNadeEffect.PlayChanceEffect();

                    // The type starts as chance, so CHANCE, CHANCE_FIRST and any id other than
                    // HIGH_CHANCE all show the normal chance production; only HIGH_CHANCE switches
                    // it to hichance.
                    QuestEncountProd.EncountType type = QuestEncountProd.EncountType.chance;

                    if ((int)Definitions.QuestEventID.CHANCE ==
                        state_machine_.random_event_data_.eventId)
                    {
                        type = QuestEncountProd.EncountType.chance;
                    }
                    else
                    if ((int)Definitions.QuestEventID.HIGH_CHANCE ==
                        state_machine_.random_event_data_.eventId)
                    {
                        type = QuestEncountProd.EncountType.hichance;
                    }

                    // For the first chance zone a tutorial popup is created from the
                    // _OverDriveTutorialPopup prefab, and the encounter production starts only
                    // from its OnOpen callback; every other id starts the production at once.
                    if ((int)Definitions.QuestEventID.CHANCE_FIRST
                        == state_machine_.random_event_data_.eventId)
                    {
                        var resource = state_machine_._OverDriveTutorialPopup;
                        var window = Object.Instantiate(resource).GetComponent<DuelTutorialPopup>();
                        // SetParent keeps world placement by default, so local position and scale
                        // are reset afterwards to put the popup at the origin of _2DRoot at unit
                        // scale.
                        window.transform.SetParent(state_machine_._2DRoot);
                        window.transform.localPosition = Vector3.zero;
                        window.transform.localScale = Vector3.one;
                        window.OnOpen(() =>
                        {
                            state_machine_._EncountProd.gameObject.SetActive(true);
                            // Both callbacks given to Show are empty, so this state does nothing
                            // when the production ends; the buttons built by Setting decide what
                            // happens next.
                            state_machine_._EncountProd.Show(type, () => { }, () => { });
                        });
                    }
                    else
                    {
                        state_machine_._EncountProd.gameObject.SetActive(true);
                        state_machine_._EncountProd.Show(type, () => { }, () => { });
                    }
                });
                // base.OnEnter runs right after the ADV watcher is registered, before any part of
                // the callback above has run.
                base.OnEnter();
            }

            /// <summary>
            /// ステートの終了.
            /// </summary>
            public override void OnExit()
            {
                base.OnExit();
            }

            /// <summary>
            /// イベントの表示.
            /// </summary>
            private void Setting()
            {
                // Setting builds the whole chance-zone panel in one pass: side buttons, the
                // sliding timer, the AP-cost entry button, the return button and the banner, each
                // moved to an offset and tweened back to the place it held before.
                state_machine_.ShowHomeButton();
                state_machine_.ShowReliefWindow();
                state_machine_.ShowGashaButton();

                // ゴール到達までの残り時間の表示.
                GameObject timer = state_machine_._ChanceZoneEventComponent._NextTimer;
                // The timer's current local position is saved as the tween target; it is moved up
                // to y = 414 and LeanTween slides it back over move_speed, which is 0.25 s.
                Vector3 nextTimerPosition = timer.transform.localPosition;
                timer.transform.localPosition = new Vector3(nextTimerPosition.x, 414.0f, 0.0f);
                timer.gameObject.SetActive(true);
                LeanTween.moveLocal(timer.gameObject, nextTimerPosition, move_speed);

                // AP消費量の計算.
                int by_quest_set_id = GameSystem.instance.master_data_service
                    .masterQuestStages
                    .FindStage(state_machine_.statuses_data_.beforeStatus.stageId)
                    .questSetId;
                // The AP cost is found from the stage the player stood on before this event: stage
                // id gives questSetId, and the quest set record gives apCost.
                int ap_cost = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(by_quest_set_id).apCost;
                float productionAP = 0;
                // rate stays 0 unless czRank is 0 or 1, and then the button shows an AP cost of 0.
                float rate = 0; // 通常成功率.
                // チャンスゾーン進行イベント.
                if (state_machine_.statuses_data_.beforeStatus.czRank == 0)
                {
                    // czRank 0 takes the rate of the quest-state record keyed by the saved break
                    // event id and break type; the stored value is divided by 100, so 150 becomes
                    // 1.5.
                    rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState((int)state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).rate / 100.0f;
                }
                // ハイチャンスゾーン進行イベント.
                else if (state_machine_.statuses_data_.beforeStatus.czRank == 1)
                {
                    // czRank 1 takes higeRate from the same record instead, scaled by 100 in the
                    // same way.
                    rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState((int)state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).higeRate / 100.0f;
                }
                // The scaled cost is rounded up: ap_cost 30 with rate 1.5 gives 45, and with rate
                // 0.33 gives 9.9, which becomes 10.
                productionAP = System.Convert.ToSingle(System.Math.Ceiling((float)(ap_cost * rate)));

                // 「突入する」ボタン表示.
                QuestButtonNeedAp center = state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>();
                // The center button turns into the entry button showing the computed AP; after
                // Ceiling the value is whole, so the int cast loses no fraction.
                center.Initialize(QuestButtonNeedAp.Type.NeedAp, "突入する", (int)productionAP, "quest_button_00");

                // ボタンの表示ラグ.
                UIButton buttonCenter = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
                Vector3 buttonCenterPosition = buttonCenter.transform.localPosition;
                // Both buttons are moved down to y = -430 and slide back to their saved positions
                // over move_speed seconds, giving the staggered appearance the comment above
                // names.
                buttonCenter.transform.localPosition = new Vector3(buttonCenterPosition.x, -430.0f, 0.0f);
                buttonCenter.gameObject.SetActive(true);
                // After the tween starts, the center onClick list is replaced outright by
                // EventDelegate.Set, so a handler left by another state, such as
                // BattleButtonEvent, cannot fire while this panel is up.
                LeanTween.moveLocal(buttonCenter.gameObject, buttonCenterPosition, move_speed);

                // ボタンイベント付け替え.
                EventDelegate.Set(buttonCenter.onClick, new EventDelegate.Callback(PlungButtonEvent));

                // 「クエストに戻る」ボタン表示.
                QuestButtonNeedAp right = state_machine_._ButtonComponent._Right.GetComponent<QuestButtonNeedAp>();
                // The right button uses the NoAp type and carries no cost; its click list is
                // replaced the same way, with BackSerchButtonEvent only.
                right.Initialize(QuestButtonNeedAp.Type.NoAp, "クエストに戻る", "quest_button_00");

                // ボタンの表示ラグ.
                UIButton buttonRight = state_machine_._ButtonComponent._Right.GetComponent<UIButton>();
                Vector3 buttonRightPosition = buttonRight.transform.localPosition;
                buttonRight.transform.localPosition = new Vector3(buttonRightPosition.x, -430.0f, 0.0f);
                buttonRight.gameObject.SetActive(true);
                LeanTween.moveLocal(buttonRight.gameObject, buttonRightPosition, move_speed);

                // ボタンイベント付け替え.
                EventDelegate.Set(buttonRight.onClick, new EventDelegate.Callback(BackSerchButtonEvent));

                // チャンスゾーン表示.
                QuestChanceZoneWindow window = state_machine_._ChanceZoneEventComponent._ChanceZoneMessage.GetComponent<QuestChanceZoneWindow>();
                // The banner text depends on czPlay (1 gives the high-chance text, any other value
                // the normal one), while the AP rate above depends on czRank.
                if (state_machine_.statuses_data_.beforeStatus.czPlay != 1)
                {
                    window.SetChanceTextLabel("チャンスゾーンを発見！");
                }
                else
                {
                    window.SetChanceTextLabel("ハイチャンスゾーンを発見！");
                }

                Vector3 windowPosition = window.transform.localPosition;
                // The banner starts at x = -900 and slides in sideways, unlike the timer and
                // buttons, which slide vertically.
                window.transform.localPosition = new Vector3(-900.0f, windowPosition.y, 0.0f);
                window.gameObject.SetActive(true);
                LeanTween.moveLocal(window.gameObject, windowPosition, move_speed);
            }

            /// <summary>
            /// 解放.
            /// </summary>
            private void Release()
            {
                // Release hides what Setting showed plus the chance effect, but leaves the
                // countdown timer alone; each caller stops and hides or shows the timer itself.
                state_machine_.HideHomeButton();
                state_machine_.HideReliefWindow();
                state_machine_.HideGashaButton();

                // ボタン非表示.
                state_machine_._ButtonComponent._Center.SetActive(false);
                state_machine_._ButtonComponent._Right.SetActive(false);
                state_machine_._ChanceZoneEventComponent._ChanceZoneMessage.SetActive(false);

                state_machine_._QuestNadeEffect.ReleaseChanceZoneEffect();
            }

            /// <summary>
            /// チャンスゾーン探索に戻る.
            /// </summary>
            private void BackSerchButtonEvent()
            {
                // Going back skips the server: the countdown is stopped and hidden, the panel
                // released, and QuestStateAPILoad takes over.
                var timer = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                timer.ChanceZoneTimerStop();
                state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(false);

                Release();
                state_machine_.SetState<QuestStateAPILoad>();
            }

            /// <summary>
            /// 突入するが押された.
            /// </summary>
            private void PlungButtonEvent()
            {
                // チャンスゾーン通信.
                var api = new WebClient.API.questChanceZoneAPI();
                // Both handlers are set before Request; the request carries the saved break type.
                api.success_handler = ApiSuccess;
                api.failure_handler = ApiFailuer;
                api.Request(state_machine_._QuestSaveDataObject.break_data_.type);

                // タイマーをストップしておく
                var timer = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                // The timer is stopped and the panel released right after the request is sent,
                // without waiting for the reply, so the buttons are gone and cannot be pressed
                // again while the call is pending.
                timer.ChanceZoneTimerStop();
                state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(false);

                // 解放.
                Release();
            }

            /// <summary>
            /// ホームボタンイベント.
            /// </summary>
            private void HomeButtonEvent()
            {
                // Removes HomeButtonEvent from the chance-zone home button before loading
                // HomeMenu, so the handler cannot run again from that button.
                UIButton button = state_machine_._ChanceZoneEventComponent._HomeButton.GetComponent<UIButton>();
                EventDelegate.Remove(button.onClick, new EventDelegate.Callback(HomeButtonEvent));
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }

            /// <summary>
            /// APIの成功.
            /// </summary>
            /// <param name="res">Res.</param>
            private void ApiSuccess(WebClient.API.questChanceZoneRespons res)
            {
                // On success the timer object is shown again, Release runs once more
                // (PlungButtonEvent already ran it), and the state changes to QuestStateAPILoad.
                state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(true);

                Debug.Log("<color=blue> チャンスゾーンへ突入 </color>");
                Release();
                state_machine_.SetState<QuestStateAPILoad>();
            }

            /// <summary>
            /// APIの失敗.
            /// </summary>
            /// <param name="error">Error.</param>
            private void ApiFailuer(WebClient.API.ErrorClass error)
            {
                // The error window hands its callback a flag; only when it is true are the BGM
                // unloaded and HomeMenu loaded, and when it is false this state takes no further
                // step.
                state_machine_.ApiErrorWindow(
                    error,
                    is_cone =>
                {
                    if (is_cone)
                    {
                        state_machine_.UnloadBGM();
                        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                    }
                });
            }
        }

        /// <summary>
        /// 選択肢ステート.
        /// </summary>
        public class QuestStateChoice : StateBase<QuestState>
        {
            /// <summary>
            /// 選ばれた文章のindex.
            /// </summary>
            private int random_index_ = 0;

            /// <summary>
            /// 開始関数.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateChoice -- </color>");

                // The script name is stripped using the partner's alphabet name, while most other
                // lookups in these states use m_cos_data_; the suffix is removed only when the
                // script was named with that same partner's name.
                int partner_index = GameSystem.instance.user_parameter_.partner_.characterId;
                string cos = GameSystem.instance.master_data_service.masterCharacters[partner_index].alphabetName;
                string path = state_machine_.random_event_data_.adv.script;
                // Example: with alphabet name "xyz" and script
                // "quest_message_select_5_choice_xyz", the first Replace leaves "5_choice_xyz",
                // the second leaves "5", and random_index_ becomes 5; any other leftover text
                // makes int.Parse throw FormatException.
                string path_replace = path.Replace("quest_message_select_", string.Empty);
                string index_replace = path_replace.Replace("_choice_" + cos, string.Empty);
                random_index_ = int.Parse(index_replace);

                // In debug API mode a nonzero choice_debug_index overrides the parsed value; 0
                // means no override.
                if (state_machine_.is_debug_api_ && state_machine_.choice_debug_index != 0)
                {
                    random_index_ = state_machine_.choice_debug_index;
                }

                Debug.Log("選出Index : " + random_index_);

                // 専用ADV読み込み開始.
                string[] load_msg_list =
                {
                    "select_" + random_index_ + "_choice_",
                    "select_" + random_index_ + "_begin_",
                    "select_" + random_index_ + "_reaction_",
                };
                // For index 5 the queued prefixes are select_5_choice_, select_5_begin_ and
                // select_5_reaction_; MainProc is passed as the callback for when the load
                // completes.
                state_machine_.AddAdvFileLoad(load_msg_list, MainProc);

                base.OnEnter();
            }

            /// <summary>
            /// 終了関数.
            /// </summary>
            public override void OnExit()
            {
                // random_index_ goes back to 0 on exit, so every entry parses the script name
                // afresh and no old index carries over.
                random_index_ = 0;
                base.OnExit();
            }

            /// <summary>
            /// メイン.
            /// </summary>
            private void MainProc()
            {
                // ShowHomeButton receives two callbacks: the first turns every choice button off
                // and the second turns them back on.
                state_machine_.ShowHomeButton(() =>
                {
                    // 決定待ちの時のみホームボタン押下可能.
                    state_machine_._ChoiceEventComponent._ChoiceWindow.AllButtonEnable(false);
                }, () =>
                {
                    state_machine_._ChoiceEventComponent._ChoiceWindow.AllButtonEnable(true);
                });

                // Random.Range(1, 3) yields 1 or 2 with equal odds, choosing the hero call voice
                // or the plain call voice from the character's common voice bank.
                int random = Random.Range(1, 3);
                string cos = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                if (random == 1)
                {
                    GameSystem.instance.cri_manager.PlayVoice(cos + "_common_voice", cos + "_communication_call_hero");
                }
                else
                {
                    GameSystem.instance.cri_manager.PlayVoice(cos + "_common_voice", cos + "_communication_call");
                }

                //キャラはidleループアニメーション
                state_machine_._EventLogo.gameObject.SetActive(true);
                // The logo object is activated before its Show call below, and the character
                // blends to idle over 0.3 s.
                state_machine_.CharaChoiceAnimation("idle", 0.3f);

                // イベントロゴ表示.
                state_machine_._EventLogo.Show(
                    QuestEventLogo.EventType.eSelection,
                    () =>
                    {
                        // The begin script plays with face and mouth names passed as strings of
                        // these numbers; mouth_name is captured by the nested lambdas and
                        // reassigned inside them.
                        int face_name = 1000;
                        int mouth_name = 3000;
                        state_machine_.AdvPlayInFacial(
                            "quest_message_select_" + random_index_ + "_begin",
                            0,
                            false,
                            false,
                            false,
                            string.Empty,
                            face_name.ToString(),
                            mouth_name.ToString(),
                            2.3f);

                        // 待機.
                        state_machine_.StartCoroutine(ChoiceWaiter(() =>
                        {
                            // After ChoiceWaiter's delay the mouth is changed directly on the
                            // costume's character controller and the wait_s animation is set, then
                            // the options are loaded.
                            mouth_name = 3002;

                            // やおら口「大」開始.
                            var cos_controller = state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId);
                            cos_controller.ChangeFace(mouth_name.ToString());
                            state_machine_.CharaAnimationLoop("wait_s", false);

                            // 選択肢読込.
                            state_machine_.ChoicesLoad(
                                 random_index_,
                                 () =>
                                 {
                                     // ロードが終わったら決定待ち.
                                     state_machine_._ChoiceEventComponent._ChoiceWindow.SetChoice(
                                          state_machine_._ChoiceEventComponent._ChoiceMessageList[0],
                                          state_machine_._ChoiceEventComponent._ChoiceMessageList[1],
                                          state_machine_._ChoiceEventComponent._ChoiceMessageList[2],
                                          state_machine_._ChoiceEventComponent._ChoiceMessageList[3]);

                                     // SetChoice above reads entries 0 to 3 of _ChoiceMessageList,
                                     // so ChoicesLoad has to leave at least four messages;
                                     // HomeButtonEnable becomes the window's home-button hook.
                                     state_machine_._ChoiceEventComponent._ChoiceWindow.HomeButtonEvent = state_machine_.HomeButtonEnable;

                                     // SetButtonEvent takes four handlers in button order; each
                                     // plays the select sound, disables the home button, stops the
                                     // message, hides the window, waits for playback to end, sets
                                     // the face from the matching field of the ADV master record
                                     // and calls ChoiceEvent.
                                     state_machine_._ChoiceEventComponent._ChoiceWindow.SetButtonEvent(
                                         () =>
                                         {
                                             // 決定音.
                                             state_machine_.PlayCommonSE("select");

                                             // Stopping the message player lets the WaitWhile on
                                             // is_play in ChoiceHideWait finish.
                                             state_machine_.HomeButtonEnable(false);
                                             state_machine_._MessagePlayer.Stop();
                                             state_machine_._ChoiceEventComponent._ChoiceWindow.Hide();
                                             state_machine_.StartCoroutine(ChoiceHideWait(
                                             () =>
                                             {
                                                 // 表情戻し.
                                                 var advData = GameSystem.instance.master_data_service.masterQuestAdvs[state_machine_.random_event_data_.adv.advId];
                                                 // A field value of 3 picks the happy face and mouth;
                                                 // any other value brings back the normal face with
                                                 // closed mouth.
                                                 if (advData.first == 3)
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.HappyClose, QuestState.MouthAnim.HappyClose);
                                                 }
                                                 else
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);
                                                 }

                                                 // The index passed to ChoiceEvent equals the button
                                                 // position and is sent to the server, so reordering
                                                 // these handlers changes the reported choice.
                                                 ChoiceEvent(0);
                                             }));
                                         }, () =>
                                         {
                                             // 決定音.
                                             state_machine_.PlayCommonSE("select");

                                             state_machine_.HomeButtonEnable(false);
                                             state_machine_._MessagePlayer.Stop();
                                             state_machine_._ChoiceEventComponent._ChoiceWindow.Hide();
                                             state_machine_.StartCoroutine(ChoiceHideWait(
                                             () =>
                                             {
                                                 // 表情戻し.
                                                 var adv_data = GameSystem.instance.master_data_service.masterQuestAdvs[state_machine_.random_event_data_.adv.advId];
                                                 // Second option: reads the record's second field and
                                                 // reports index 1.
                                                 if (adv_data.second == 3)
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.HappyClose, QuestState.MouthAnim.HappyClose);
                                                 }
                                                 else
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);
                                                 }

                                                 ChoiceEvent(1);
                                             }));
                                         }, () =>
                                         {
                                             // 決定音.
                                             state_machine_.PlayCommonSE("select");

                                             state_machine_.HomeButtonEnable(false);
                                             state_machine_._MessagePlayer.Stop();
                                             state_machine_._ChoiceEventComponent._ChoiceWindow.Hide();
                                             state_machine_.StartCoroutine(ChoiceHideWait(
                                             () =>
                                             {
                                                 // 表情戻し.
                                                 var adv_data = GameSystem.instance.master_data_service.masterQuestAdvs[state_machine_.random_event_data_.adv.advId];
                                                 // Third option: reads the third field and reports
                                                 // index 2.
                                                 if (adv_data.third == 3)
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.HappyClose, QuestState.MouthAnim.HappyClose);
                                                 }
                                                 else
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);
                                                 }

                                                 ChoiceEvent(2);
                                             }));
                                         }, () =>
                                         {
                                             // 決定音.
                                             state_machine_.PlayCommonSE("select");

                                             state_machine_.HomeButtonEnable(false);
                                             state_machine_._MessagePlayer.Stop();
                                             state_machine_._ChoiceEventComponent._ChoiceWindow.Hide();
                                             state_machine_.StartCoroutine(ChoiceHideWait(
                                             () =>
                                             {
                                                 // 表情戻し.
                                                 var adv_data = GameSystem.instance.master_data_service.masterQuestAdvs[state_machine_.random_event_data_.adv.advId];
                                                 // Fourth option: reads the fourth field and reports
                                                 // index 3.
                                                 if (adv_data.fourth == 3)
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.HappyClose, QuestState.MouthAnim.HappyClose);
                                                 }
                                                 else
                                                 {
                                                     state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);
                                                 }

                                                 ChoiceEvent(3);
                                             }));
                                         });

                                     // The window is shown only after the texts, the home hook and
                                     // all four handlers are in place.
                                     state_machine_._ChoiceEventComponent._ChoiceWindow.Show();
                                 });
                        }));
                    });
            }

            /// <summary>
            /// ホームボタンが押されたとき.
            /// </summary>
            private void HomeButtonEvent()
            {
                // Plays the select sound, detaches this handler from the choice home button and
                // loads HomeMenu without any server call.
                state_machine_.PlayCommonSE("select");

                UIButton button = state_machine_._ChoiceEventComponent._HomeButton.GetComponent<UIButton>();
                EventDelegate.Remove(button.onClick, new EventDelegate.Callback(HomeButtonEvent));
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }

            /// <summary>
            /// 選択肢のボタンチェック.
            /// </summary>
            /// <param name="index">Index.スキップボタンが、0からベタ打ち実装だったので.</param>
            private void ChoiceEvent(int index)
            {
                // The home button is hidden and its input switched back on, since every option
                // handler switched it off before reaching this point.
                state_machine_.HideHomeButton();
                state_machine_.HomeButtonEnable(true);

                // ADV汎用表示物を非表示にする.
                state_machine_._ChoiceEventComponent._MessageWindow.SetActive(false);

                int mouth_name = 3000;
                // The reaction entry is picked by the option index, so option k plays entry k of
                // the select_N_reaction script.
                state_machine_.AdvPlayInFacial(
                    "quest_message_select_" + random_index_ + "_reaction",
                    index,
                    true,
                    true,
                    false,
                    string.Empty,
                    string.Empty,
                    mouth_name.ToString(),
                    2.3f);

                state_machine_.CheckADVEnd(() =>
                {
                    // Once the reaction ends, the mouth changes, the loading indicator appears and
                    // the progress request sends break type, ADV id and the chosen index; both
                    // handlers hide the indicator again.
                    mouth_name = 3002;
                    var cos_controller = state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId);
                    cos_controller.ChangeFace(mouth_name.ToString());

                    GameSystem.instance.loading_indicator.SetActive(true);

                    // アドベンチャー終了時に進行更新 API.
                    var api = new WebClient.API.questAdvAPI();
                    api.success_handler = AdvApiSuccessEventHandler;
                    api.failure_handler = AdvApiErrorEventHandler;
                    api.Request(state_machine_._QuestSaveDataObject.break_data_.type, state_machine_.random_event_data_.adv.advId, index);
                });
            }

            /// <summary>
            /// ミニ待機.
            /// </summary>
            /// <returns>The hide wait.</returns>
            /// <param name="end_ev">End ev.</param>
            private IEnumerator ChoiceHideWait(System.Action end_ev)
            {
                // Resumes once the message player reports is_play as false, then calls end_ev.
                yield return new WaitWhile(() => state_machine_._MessagePlayer.is_play);

                end_ev();
            }

            /// <summary>
            /// ミニ待機.
            /// </summary>
            /// <returns>The hide wait.</returns>
            /// <param name="end_ev">End ev.</param>
            private IEnumerator ChoiceWaiter(System.Action end_ev)
            {
                // 返答の予感.
                yield return new WaitForSeconds(state_machine_._ChoiceEventComponent._ChoiceBeginTimer);

                // WaitForSeconds runs on scaled time, so the _ChoiceBeginTimer delay stretches or
                // halts with Time.timeScale.
                end_ev();
            }

            /// <summary>
            /// ADVのAPI成功.
            /// </summary>
            /// <param name="res">Res.</param>
            private void AdvApiSuccessEventHandler(WebClient.API.questAdvRespons res)
            {
                // ロードインジケーター非アクティブ.
                GameSystem.instance.loading_indicator.SetActive(false);

                // The close callback is set before Show, so it is in place whenever the popup
                // closes: idle animation, clearing the option list for the next choice event,
                // hiding the logo, then QuestStateAPILoad.
                state_machine_._RewordPopUp.close_callback_ = () =>
                {
                    state_machine_.CharaChoiceAnimation("idle", 0.3f);

                    // 選択肢クリア.
                    state_machine_._ChoiceEventComponent._ChoiceMessageList.Clear();
                    state_machine_._EventLogo.Hide();
                    state_machine_.SetState<QuestStateAPILoad>();
                };
                state_machine_._RewordPopUp.Show(res.reward);
            }

            /// <summary>
            /// ADVのAPI失敗.
            /// </summary>
            /// <param name="error">Error.</param>
            private void AdvApiErrorEventHandler(WebClient.API.ErrorClass error)
            {
                // ロードインジケーター非アクティブ.
                GameSystem.instance.loading_indicator.SetActive(false);
                // Same error path as the chance zone: the indicator is hidden first, and only a
                // true flag unloads the BGM and sends the player home.
                state_machine_.ApiErrorWindow(
                    error,
                    is_cone =>
                {
                    if (is_cone)
                    {
                        state_machine_.UnloadBGM();
                        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                    }
                });
            }
        }

        /// <summary>
        /// 次のステートへ移行するステート.
        /// 拡張性対応.
        /// </summary>
        public class QuestStateEventSwitcher : StateBase<QuestState>
        {
            /// <summary>
            /// 開始.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateEventSwitcher -- </color>");

                // Waits for any running ADV first; with a pending level-up the next event starts
                // from the window's callback, otherwise immediately.
                state_machine_.CheckADVEnd(() =>
                {
                    if (state_machine_.CheckLevelUp())
                    {
                        state_machine_.LevelUpWindow((int ap) =>
                        {
                            EventSerch();
                        });
                        // SetLevelUpAP(false) runs right after LevelUpWindow returns, not inside
                        // its callback, and the ap value handed to that callback is not used.
                        state_machine_.SetLevelUpAP(false);

                    }
                    else
                    {
                        EventSerch();
                    }
                });
                base.OnEnter();
            }

            /// <summary>
            /// 終了.
            /// </summary>
            public override void OnExit()
            {
                base.OnExit();
            }

            /// <summary>
            /// イベント検索.
            /// </summary>
            private void EventSerch()
            {
                // Several ids share a target: CHANCE, CHANCE_FIRST and HIGH_CHANCE go to
                // QuestStateChanceZone, the clear ids to QuestStateStageClear, the raid, EX and
                // challenge ids to QuestStateRaidBoss; an id with no case, or one that only logs,
                // requests no new state.
                int eventId = state_machine_.random_event_data_.eventId;
                switch ((Definitions.QuestEventID)eventId)
                {
                    // 選択肢.
                    case Definitions.QuestEventID.QUESTION:
                        Debug.Log("<color=red> 次のイベントは <color=green>選択肢</color> です。 </color>");

                        state_machine_.SetState<QuestStateChoice>();
                        break;

                    // フレンド遭遇.
                    case Definitions.QuestEventID.FRIEND:
                        Debug.Log("<color=red> 次のイベントは <color=green>フレンド遭遇</color> です。 </color>");

                        state_machine_.SetState<QuestStateFriendRequest>();
                        break;

                    // なでなで.
                    case Definitions.QuestEventID.NADE:
                        Debug.Log("<color=red> 次のイベントは <color=green>なでなで</color> です。 </color>");

                        state_machine_.SetState<QuestStateStroke>();
                        break;

                    // チャンスゾーン.
                    case Definitions.QuestEventID.CHANCE:
                    // CHANCE and CHANCE_FIRST share this case; the chance-zone state tells them
                    // apart itself to decide whether to show the tutorial popup.
                    case Definitions.QuestEventID.CHANCE_FIRST:
                        Debug.Log("<color=red> 次のイベントは <color=green>チャンスゾーン</color> です。 </color>");

                        state_machine_.SetState<QuestStateChanceZone>();
                        break;

                    // ハイチャンスゾーン.
                    case Definitions.QuestEventID.HIGH_CHANCE:
                        Debug.Log("<color=red> 次のイベントは <color=green>ハイチャンスゾーン</color> です。 </color>");

                        state_machine_.SetState<QuestStateChanceZone>();
                        break;

                    // ボス遭遇.
                    case Definitions.QuestEventID.S_BOSS:
                        Debug.Log("<color=red> 次のイベントは <color=green>ボス遭遇</color> です。 </color>");

                        state_machine_.SetState<QuestStateBoss>();
                        break;
                    // BOSS and S_BOSS reach the same boss state through two separate cases.
                    case Definitions.QuestEventID.BOSS:
                        Debug.Log("<color=red> 次のイベントは <color=green>ボス遭遇</color> です。 </color>");

                        state_machine_.SetState<QuestStateBoss>();
                        break;

                    // レイドボス遭遇.
                    case Definitions.QuestEventID.RAID:
                        Debug.Log("<color=red> 次のイベントは <color=green>レイドボス遭遇</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;

                    // セットクリア.
                    case Definitions.QuestEventID.CLEAR_SET:
                        Debug.Log("<color=red> 次のイベントは <color=green>セットクリア</color> です。 </color>");

                        state_machine_.SetState<QuestStateStageClear>();
                        break;

                    // ステージクリア.
                    case Definitions.QuestEventID.CLEAR_STAGE:
                        Debug.Log("<color=red> 次のイベントは <color=green>ステージクリア</color> です。 </color>");

                        state_machine_.SetState<QuestStateStageClear>();
                        break;

                    // セクションクリア.
                    case Definitions.QuestEventID.CLEAR_SECTION:
                        Debug.Log("<color=red> 次のイベントは <color=green>セクションクリア</color> です。 </color>");

                        state_machine_.SetState<QuestStateStageClear>();
                        break;

                    // チャンスゾーンクリア.
                    case Definitions.QuestEventID.CLEAR_CHANCE:
                        Debug.Log("<color=red> 次のイベントは <color=green>チャンスゾーンクリア</color> です。 </color>");

                        state_machine_.SetState<QuestStateStageClear>();
                        break;

                    // チャンスゾーンタイムオーバー.
                    case Definitions.QuestEventID.CHANCE_TIMEOUT:
                        Debug.Log("<color=red> 次のイベントは <color=green>チャンスゾーンタイムアウト</color> です。 </color>");

                        break;

                    // AP不足.
                    case Definitions.QuestEventID.AP_LACK:
                        Debug.Log("<color=red> 次のイベントは <color=green>AP不足</color> です。 </color>");

                        state_machine_.SetState<QuestStateShortAp>();
                        break;

                    // 章クリア.
                    case Definitions.QuestEventID.CLEAR_TYPE_QUEST:
                        Debug.Log("<color=red> 次のイベントは <color=green>章クリア</color> です。 </color>");

                        state_machine_.SetState<QuestStateStageClear>();
                        break;

                    // チャンスゾーン中キャラの一言.
                    case Definitions.QuestEventID.TALK:
                        Debug.Log("<color=red> 次のイベントは <color=green>一言を流す</color> です。 </color>");

                        state_machine_.SetState<QuestStateTalkOnly>();
                        break;

                    // 初回遭遇風イベント.
                    case Definitions.QuestEventID.RAID_FIRST:
                        Debug.Log("<color=red> 次のイベントは <color=green>一言を流す</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;

                    // EXボス.
                    case Definitions.QuestEventID.EX_BOSS:
                        Debug.Log("<color=red> 次のイベントは <color=green>EXボス遭遇</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;

                    // EXボス敗北.
                    case Definitions.QuestEventID.EX_BOSS_LOSE:
                        Debug.Log("<color=red> 次のイベントは <color=green>EXボス敗北</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;

                    // 連続ボス.
                    case Definitions.QuestEventID.CHALLENGE:
                        Debug.Log("<color=red> 次のイベントは <color=green>連続ボス</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;

                    // 連続ボス敗北.
                    case Definitions.QuestEventID.CHALLENGE_LOSE:
                        Debug.Log("<color=red> 次のイベントは <color=green>連続ボス敗北</color> です。 </color>");

                        state_machine_.SetState<QuestStateRaidBoss>();
                        break;
                }
            }
        }

        /// <summary>
        /// フレンド要請ステート
        /// </summary>
        public partial class QuestStateFriendRequest : StateBase<QuestState>
        {
            /// <summary>
            /// パートナーの終了フラグ.
            /// </summary>
            private bool is_p_end_ = false;

            /// <summary>
            /// サポートキャラの終了フラグ.
            /// </summary>
            private bool is_s_end_ = false;

            /// <summary>
            /// パートナーマスターデータ.
            /// </summary>
            private MasterCharacterCostumeData m_partner_data_;

            /// <summary>
            /// サポートマスターデータ.
            /// </summary>
            private MasterCharacterCostumeData m_syujinkou_data_;

            /// <summary>
            /// ボタンアニメーションスピード.
            /// </summary>
            private float move_speed = 0.25f;

            // ステートのオーバーライド.
            /// <summary>
            /// ステートの開始.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateFriendRequest -- </color>");

                // The friend's voice bank is loaded only when the friend is a different character
                // from the current costume's; OnExit repeats the same test to unload it, so load
                // and unload stay paired while these ids stay unchanged.
                if (state_machine_.m_cos_data_.characterId != state_machine_.random_event_data_.friend.characterId)
                {
                    string cos = GameSystem.instance.master_data_service.masterCharacters[state_machine_.random_event_data_.friend.characterId].alphabetName;
                    GameSystem.instance.cri_manager.LoadACB(cos + "_common_voice");
                }

                // Normally the encounter line (index 0 to 2) plays and MainProc waits for it to
                // end; when is_friend_encount_skip_ is set, the flag is cleared and MainProc runs
                // at once.
                if (!state_machine_.is_friend_encount_skip_)
                {
                    // Look-at is turned off and is_none_ is set before the encounter line plays.
                    state_machine_.CharaNoLookAt();
                    state_machine_.is_none_ = true;
                    //フレンド時のメッセージ.
                    var index_rand = Random.Range(
                        0,
                        3);
                    state_machine_.AdvPlay(
                        "quest_message_encount",
                        index_rand,
                        true,
                        true,
                        2.3f); // 遭遇時一言メッセージ.

                    // ADV終了を監視して終了後にイベント発生.
                    state_machine_.CheckADVEnd(() =>
                    {
                        MainProc();
                    });
                }
                else
                {
                    // あらかじめ遭遇を再生していたので、ファンファーレ再生スキップ.
                    state_machine_.is_friend_encount_skip_ = false;
                    MainProc();
                }

                base.OnEnter();
            }

            /// <summary>
            /// ステートの終了.
            /// </summary>
            public override void OnExit()
            {
                // Mirrors the load in OnEnter with the same character-id test before base.OnExit.
                if (state_machine_.m_cos_data_.characterId != state_machine_.random_event_data_.friend.characterId)
                {
                    string cos = GameSystem.instance.master_data_service.masterCharacters[state_machine_.random_event_data_.friend.characterId].alphabetName;
                    GameSystem.instance.cri_manager.UnloadACB(cos + "_common_voice");
                }

                base.OnExit();
            }
        }
    }
}
