/*
 * Implements the quest screen's states as nested classes of the QuestState state machine: a
 * stroking mini-game with a reward request, skippable one-line talk scenes, and the tutorial loop.
 * Each state starts its work in OnEnter and advances by calling SetState from completion
 * callbacks, so most logic runs later inside nested handlers for ADV playback, the event logo,
 * coroutines and API responses. The two stroking states attach handlers to the pat controller for
 * drag progress, not-patting, release and completion, and those handlers share flags such as
 * is_half_time_, is_stroke_ and is_end_. Tutorial flow runs Initialize, then Event, which chooses
 * Basic or Strok; Basic leads to Talk and back to Event, and Strok returns to Basic, until the
 * counters reached through the QuestState type send Basic to the next tutorial scene. The FaceAnim
 * and MouthAnim enums supply the numeric expression codes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Quest;

namespace Quest
{
    public partial class QuestState : StateMachineBase<QuestState>
    {
        // --- Stateクラス外クラス ---
        public enum FaceAnim
        {
            /// <summary>
            /// Each expression takes a block of ten codes: the base value, then Open and Close by
            /// implicit increment, e.g. Happy = 1010, HappyOpen = 1011, HappyClose = 1012.
            /// </summary>
            Normal = 1000,
            NormalOpen,
            NormalClose,
            Happy = 1010,
            HappyOpen,
            HappyClose,
            Angry = 1020,
            AngryOpen,
            AngryClose,
            Sad = 1030,
            SadOpen,
            SadClose,
            Hurry = 1040,
            HurryOpen,
            HurryClose,
            LShy = 1050,
            LShyOpen,
            LShyClose,
            VShy = 1060,
            VShyOpen,
            VShyClose,
            Nade = 1070,
            NadeOpen,
            NadeClose,
        }

        /// <summary>
        /// Mouth codes mirror the FaceAnim blocks in the 3000 range; where a string is needed, as
        /// for ChangeFace or AdvPlayInFacial, the number is passed via ToString, e.g. NadeClose =
        /// 3070 + 2 becomes "3072".
        /// </summary>
        public enum MouthAnim
        {
            NormalLoop = 3000,
            NormalOpen,
            NormalClose,
            Happy = 3010,
            HappyOpen,
            HappyClose,
            Angry = 3020,
            AngryOpen,
            AngryClose,
            Sad = 3030,
            SadOpen,
            SadClose,
            Hurry = 3040,
            HurryOpen,
            HurryClose,
            LShy = 3050,
            LShyOpen,
            LShyClose,
            VShy = 3060,
            VShyOpen,
            VShyClose,
            Nade = 3070,
            NadeOpen,
            NadeClose,
        }

        //
        // なで　ステート
        //
        public partial class QuestStateStroke : StateBase<QuestState>
        {
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // ステートのデバッグ
                Debug.Log("<color=blue> -- QuestStateStoroke -- </color>");

                // なで開始の５種類までのメッセージをランダムで決める
                randam_index_ = Random.Range(0, 5);
                // 半分の時のメッセージは２つ可変なので＋２して２が被らないようする
                var min_index = randam_index_ * 2;

                // Random.Range(0, 5) above yields 0..4, so min_index is 0, 2, 4, 6 or 8 and each
                // begin message owns two half-way message indexes; e.g. randam_index_ 3 gives 6 or
                // 7. Both flags are cleared so each entry starts before any drag has happened.
                is_stroke_ = false;
                is_half_time_ = false;

                // なでエフェクトの初期化
                state_machine_._QuestNadeEffect.Initialize();

                // ホームボタンとリリーフウィンドウの再出現(但し、それなりに操作できるようにOnOff処理をつける)
                state_machine_.ShowHomeButton(() =>
                {
                    // The first callback disables the partner's head collider and the second
                    // re-enables it, so stroking input is switched off and on around the home
                    // button's own handling.
                    state_machine_._QuestCharaModelLoder.EnableUserCharaHeadCollider(state_machine_.m_cos_data_.costumeId, false);
                }, () =>
                {
                    state_machine_._QuestCharaModelLoder.EnableUserCharaHeadCollider(state_machine_.m_cos_data_.costumeId, true);
                });
                // Relief window and gacha button stay visible during stroking; StrokeEvent hides
                // them again together with the home button once stroking completes.
                state_machine_.ShowReliefWindow(null);
                state_machine_.ShowGashaButton();

                // タップ用のコライダーを停止
                state_machine_._TapCollider.SetActive(false);

                // なでるターゲットをセット
                state_machine_._QuestCharaModelLoder.SetNadeTarget(state_machine_.m_cos_data_.costumeId);

                // 総なでなで秒数
                touch_time_ = state_machine_._QuestCharaModelLoder.GetPatChara.TouchTime;

                // UI手のひら
                touch_hand_obj_ = state_machine_._StrokeEventComponent._DragStroke;

                // 必要な情報を代入
                state_machine_.is_none_ = true;

                // アニメーション：ナデ待機
                state_machine_.CharaAnimationLoop("idle_nade_s", false);

                // 目線をカメラに戻す。
                if (state_machine_.m_cos_data_.characterId == 1)
                {
                    // Only character id 1 gets an explicit eye target, here and in the release and
                    // end handlers below.
                    state_machine_.CharaEyeLookAt(state_machine_._3DCameraRoot);
                }

                // 開始の口パクを決める
                int mouth_id = (int)QuestState.MouthAnim.NormalLoop;

                // ボイス再生
                var alpha_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                // Voice sheet and cue names are built from the character's alphabetName, e.g.
                // sheet name + "_quest_voice" and cue name + "_quest_nadenade".
                GameSystem.instance.cri_manager.PlayVoice(alpha_name + "_quest_voice", alpha_name + "_quest_nadenade", null, false);

                // なで開始の時の表情
                state_machine_.CharaFaceAnimation(QuestState.FaceAnim.LShyOpen, QuestState.MouthAnim.NormalLoop);

                // なで開始のADVを移行してはtouch_hand_を表示する
                state_machine_.AdvPlay("quest_message_nade_begin", randam_index_, true, true, false, 3.5f);
                // Everything below waits for the begin message to finish: then the event logo
                // shows, and only in the logo's completion callback are the prompt, pat handlers
                // and end event set up.
                state_machine_.CheckADVEnd(() =>
                {
                    // 口のみ終了する。
                    mouth_id = (int)QuestState.MouthAnim.LShyClose;
                    // mouth_id is a local captured by all nested lambdas, so an assignment in one
                    // handler changes the value that later handlers read and pass on as a string.
                    state_machine_.CharaFaceAnimation(QuestState.FaceAnim.LShyOpen, QuestState.MouthAnim.NormalClose);

                    state_machine_._EventLogo.gameObject.SetActive(true);
                    // Setup order inside the logo callback is prompt label, pat update handlers,
                    // release handler, end event, and PermitPatEvent last.
                    state_machine_._EventLogo.Show(QuestEventLogo.EventType.eNadeNade, () =>
                    {
                        under_message_ = state_machine_._StrokeEventComponent._TapWindow.GetComponent<UILabel>();
                        under_message_.text = "パートナーの頭を[FF83AF]なでなで[-]しよう！";
                        under_message_.gameObject.SetActive(true);

                        // Receives val, which is compared below against half of TouchTime and fed
                        // to the camera zoom, so it is stroke progress in the same unit as
                        // TouchTime.
                        state_machine_._QuestCharaModelLoder.GetPatChara.OnPatUpdate += (val) =>
                        {
                            touch_hand_obj_.SetActive(true);
                            // The hand icon follows the mouse or touch position, converted to
                            // world space through the main camera.
                            touch_hand_obj_.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            // なでエフェクトの描画
                            state_machine_._QuestNadeEffect.PlayNadeTouchEffect();
                            state_machine_._QuestNadeEffect.UpdateNadeTouchEffect(Input.mousePosition);

                            is_stroke_ = true;
 
                            // is_once_anim_ lets the stroke face and the nade_s loop start once
                            // per drag; OnPatDragEnd clears it for the next drag.
                            if (!is_once_anim_)
                            {
                                // 表情：ナデ処理
                                state_machine_.CharaFaceAnimation(QuestState.FaceAnim.NadeClose, QuestState.MouthAnim.NadeClose);

                                state_machine_.CharaAnimationLoop("nade_s", false);
                                is_once_anim_ = true;
                            }

                            
                            if (!is_half_time_)
                            {
                                // Half-way trigger: with TouchTime 4, the first update where val
                                // reaches 2.0 enters this block, and it fires at most once per
                                // drag because is_half_time_ stays true until OnPatDragEnd.
                                if (touch_time_ / 2.0f <= val)
                                {
                                    is_half_time_ = true;

                                    // 文字を消す。
                                    under_message_.gameObject.SetActive(false);

                                    // half_count_ counts drags that reached the half-way point;
                                    // the end sequence checks half_count_ > 2 to choose the final
                                    // expression.
                                    half_count_++;

                                    mouth_id = (int)QuestState.MouthAnim.NormalLoop;

                                    // The reaction voice and half-way message only start if no
                                    // message is already playing, so a running line is not
                                    // overlapped.
                                    if (!state_machine_._MessagePlayer.is_play)
                                    {
                                        // 喜ぶボイス
                                        var chara_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                                        // Integer Random.Range excludes the max, so num is 1 or 2
                                        // and the cue is "_communication_blush_01" or
                                        // "_communication_blush_02".
                                        var num = Random.Range(1, 3);
                                        GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_communication_blush_0" + num);

                                        Debug.Log("ランダム : " + min_index + " / " + (min_index + 1));

                                        // Picks min_index or min_index + 1, keeping the half-way
                                        // line inside the pair owned by the begin message; the
                                        // mouth string passed is "3000" from NormalLoop.
                                        half_index_ = Random.Range(min_index, min_index + 2);
                                        state_machine_.AdvPlayInFacial("quest_message_nade_half", half_index_, true, false, false, string.Empty, string.Empty, mouth_id.ToString(), 1.8f);
                                    }

                                    // Registered even when no message was started; when the
                                    // message ends the mouth is set to NadeClose ("3072") and the
                                    // prompt reappears unless is_end_ shows stroking has already
                                    // completed.
                                    state_machine_.CheckADVEnd(() =>
                                    {
                                        // 口のみ終了する。
                                        mouth_id = (int)QuestState.MouthAnim.NadeClose;
                                        state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).ChangeFace(mouth_id.ToString());

                                        if (!is_end_)
                                        {
                                            under_message_.gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            under_message_.gameObject.SetActive(false);
                                        }
                                    });

                                }

                                // Zoom follows val only until the current drag reaches half-way,
                                // because this call sits inside the !is_half_time_ branch;
                                // prev_timer_ likewise keeps the last val seen before then.
                                state_machine_._CharaModelCamera.CameraZoomUpdate(0.6f, val);

                                prev_timer_ = val;
                            }
                        };

                        // Not-patting updates stop the touch effect, pause rather than reset the
                        // zoom and hide the hand; no flags change, so the drag's half-way state is
                        // kept.
                        state_machine_._QuestCharaModelLoder.GetPatChara.OnNotPatUpdate += () =>
                        {
                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();
                            state_machine_._CharaModelCamera.PauseCameraZoom();

                            touch_hand_obj_.SetActive(false);
                        };

                        // On release both per-drag flags reset, so the next drag can replay nade_s
                        // and fire the half-way message again.
                        state_machine_._QuestCharaModelLoder.GetPatChara.OnPatDragEnd += () =>
                        {
                            is_half_time_ = false;
                            is_once_anim_ = false;

                            // is_stroke_ is set by any pat update and cleared only in StrokeEvent,
                            // so the finish animation and zoom reset play when some stroking
                            // happened and the pat controller reports the hand hit.
                            if (is_stroke_ && state_machine_._QuestCharaModelLoder.GetPatChara.IsHitHand)
                            {
                                state_machine_.CharaFaceAnimation(QuestState.FaceAnim.LShyOpen, QuestState.MouthAnim.LShyClose);

                                // 強制的にアニメーションを更新する。
                                state_machine_.ForceCharAnimation("q_nade_e", 0.1f, () =>
                                {
                                    if (state_machine_.m_cos_data_.characterId == 1)
                                    {
                                        // q_nade_e is forced first; when it completes the long
                                        // idle loop starts, with the boolean argument true only
                                        // for character id 1.
                                        state_machine_.CharaAnimationLoop("idle_nade_l", true);
                                    }
                                    else
                                    {
                                        state_machine_.CharaAnimationLoop("idle_nade_l", false);
                                    }
                                });

                                state_machine_._CharaModelCamera.ResetCameraZoom();
                            }

                            if (state_machine_.m_cos_data_.characterId == 1)
                            {
                                state_machine_.CharaEyeLookAt(state_machine_._3DCameraRoot);
                            }

                            // ADVが再生されていたら強制的に閉じる。
                            if (!is_end_)
                            {
                                // While stroking is unfinished, releasing cancels any half-way
                                // message; once is_end_ is set the success message is left to
                                // play.
                                state_machine_._MessagePlayer.Stop();
                            }

                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();

                            touch_hand_obj_.SetActive(false);
                        };

                        // なで終了の時実行するイベントの登録
                        state_machine_._QuestCharaModelLoder.StrokeEvent = () =>
                        {
                            // is_end_ is set first so pending CheckADVEnd callbacks keep the
                            // prompt hidden and later releases no longer stop the message player.
                            is_end_ = true;
                            is_stroke_ = false;
                            is_half_time_ = false;

                            // 画面をfalseにする
                            under_message_.gameObject.SetActive(false);
                            state_machine_._StrokeEventComponent._TapWindow.SetActive(false);
                            touch_hand_obj_.SetActive(false);

                            // なで処理を禁止にする。
                            state_machine_._QuestCharaModelLoder.BanPatEvent();

                            // テープーエフェクト停止
                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();

                            // エフェクトを再生
                            state_machine_._QuestNadeEffect.PlayNadeBackGlitter();

                            // ホームボタンとリリーフウィンドウとホーム用ガシャボタンを廃止
                            state_machine_.HideHomeButton();
                            // Home, relief and gacha UI shown on entry are removed for the ending
                            // sequence and reward request.
                            state_machine_.HideReliefWindow();
                            state_machine_.HideGashaButton();

                            // アニメーション
                            state_machine_.ForceCharAnimation("q_nade_e", 0.1f, () =>
                            {
                                state_machine_.CharaAnimationLoop("idle_nade_l", false);
                            });

                            // The coroutine runs on the state machine; after _EffectShowTime
                            // seconds it sets the closing face, plays a voice and the success
                            // message, and only when that message ends calls OnStrokeEnd.
                            state_machine_.StartCoroutine(EffectShow(() =>
                            {
                                // 下の文字を消す。
                                under_message_.gameObject.SetActive(false);

                                // なで終了の時の表情
                                if (half_count_ > 2)
                                {
                                    // Three or more half-way drags (half_count_ > 2) give the
                                    // Normal face, with eyes on the stroke camera root for
                                    // character 1; fewer give HappyClose.
                                    state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NadeClose);

                                    if (state_machine_.m_cos_data_.characterId == 1)
                                    {
                                        state_machine_.CharaEyeLookAt(state_machine_._StrokeEventComponent._CameraRoot);
                                    }
                                }
                                else
                                {
                                    state_machine_.CharaFaceAnimation(QuestState.FaceAnim.HappyClose, QuestState.MouthAnim.HappyClose);
                                }

                                // 口の表情を決める
                                mouth_id = (int)QuestState.MouthAnim.NormalLoop;

                                // ランダムボイス再生
                                var chara_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                                // 5が終了ボイス
                                var num = Random.Range(3, 6);

                                // Random.Range(3, 6) yields 3, 4 or 5: 5 plays the touch_04 cue,
                                // while 3 and 4 play blush_03 or blush_04.
                                if (num == 5)
                                {
                                    // ナデ終了ボイス再生
                                    GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_touch_04");
                                }
                                else
                                {
                                    // 普通のボイス
                                    GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_communication_blush_0" + num);
                                }

                                // randam_index_ is the index chosen on entry, so the success line
                                // shares the begin line's index; the mouth string is "3000".
                                state_machine_.AdvPlayInFacial("quest_message_nade_success", randam_index_, true, false, false, string.Empty, string.Empty, mouth_id.ToString(), 2.3f);
                                state_machine_.CheckADVEnd(() =>
                                {
                                    OnStrokeEnd();
                                });
                            }));
                        };

                        // Pat input is enabled only after every handler and the end event are in
                        // place, so no pat callback fires before its handler exists.
                        state_machine_._QuestCharaModelLoder.PermitPatEvent();
                    });
                });

                // Returns right away; the whole stroke flow continues through the callbacks
                // registered above.
                base.OnEnter();
            }
            //
            // なで終了演出
            //
            private IEnumerator EffectShow(System.Action end_ev)
            {
                // 演出秒数待ったら
                yield return new WaitForSeconds(state_machine_._StrokeEventComponent._EffectShowTime);

                // A null callback just ends the wait with no action.
                if (end_ev != null)
                {
                    end_ev();
                }
            }
            //
            //  なで終了
            //
            void OnStrokeEnd()
            {
                // Clears the flag set on entry, then restores the normal face and idle animation.
                state_machine_.is_none_ = false;

                // 読み込んだ時の表情にする。
                state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);

                // アイドルアニメにする
                state_machine_.CharaChoiceAnimation("idle", 0.2f);

                // エフェクト停止
                state_machine_._QuestNadeEffect.StopNadeBackGlitter();

                // イベント追加：交流するためのイベントになるのでカウントを増やす。
                state_machine_._TalkEventComponent.event_counter_++;

                // Tap window and stroke effect resources are released before the request; the
                // loading indicator stays up until ApiSuccess or ApiFailure hides it.
                state_machine_._StrokeEventComponent._TapWindow.SetActive(false);
                state_machine_._QuestNadeEffect.ReleaseNadeEffect();

                GameSystem.instance.loading_indicator.SetActive(true);

                // The greeting API is called with the saved break data type and 1; its handlers
                // lead either to the reward popup or to the error window.
                var api = new WebClient.API.questGreetingAPI();
                api.success_handler = ApiSuccess;
                api.failure_handler = ApiFailure;
                api.Request(state_machine_._QuestSaveDataObject.break_data_.type, 1);
            }
            //
            // API成功
            //
            private void ApiSuccess(WebClient.API.questGreetingRespons res)
            {
                // Hides the indicator shown in OnStrokeEnd before the reward sound and popup.
                GameSystem.instance.loading_indicator.SetActive(false);

                // なで報酬のSEを再生
                GameSystem.instance.cri_manager.PlaySE("common_se", "get", null, false);

                // 報酬の表示
                state_machine_._RewordPopUp.close_callback_ = () =>
                {
                    // アイコン消す。
                    state_machine_._EventLogo.Hide();
                    // The close callback is set before Show, so closing the reward popup hides the
                    // event logo and moves to QuestStateAPILoad.
                    state_machine_.SetState<QuestState.QuestStateAPILoad>();
                };

                // res.reward goes straight to the popup, and the stroking zoom is reset while it
                // is open.
                state_machine_._RewordPopUp.Show(res.reward);
                // カメラを戻す。
                state_machine_._CharaModelCamera.ResetCameraZoom();
            }
            //
            // API失敗
            //
            private void ApiFailure(WebClient.API.ErrorClass error)
            {
                // Indicator is hidden before the error window so it does not stay over it.
                GameSystem.instance.loading_indicator.SetActive(false);

                // is_cone true unloads the BGM and returns to HomeMenu; false does nothing here
                // and leaves the state unchanged.
                state_machine_.ApiErrorWindow(error, (bool is_cone) =>
                {
                    if (is_cone)
                    {
                        state_machine_.UnloadBGM();
                        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                    }
                });
            }
            //
            // EXIT
            //
            public override void OnExit()
            {
                base.OnExit();
            }
        }
        //
        // ADV会話ステート
        //
        public class QuestStateTalk : StateBase<QuestState>
        {
            // スキップ用ボタンの情報
            UIButton tap_collider_ = null;
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // Plays one random line, arms a full-screen tap to skip it, and when the ADV ends
                // removes the tap handler and runs Function.
                Debug.Log("<color=blue> -- QuestStateTalk -- </color>");

                // セリフを食べるorsサイドを決める。
                OneWord();

                // スキップ用スクリーンタップの起動
                state_machine_._SkipTapCollider.SetActive(true);
                tap_collider_ = state_machine_._SkipTapCollider.GetComponent<UIButton>();
                // EventDelegate.Set replaces the button's onClick list with SkipTalk alone, so
                // handlers do not accumulate across entries.
                EventDelegate.Set(tap_collider_.onClick, SkipTalk);

                // ADVが終わったかどうか
                state_machine_.CheckADVEnd(() =>
                {
                    if (!state_machine_.is_skip_)
                    {
                        state_machine_.is_skip_ = false;
                    }

                    // 画面のタッチコライダーを消す。
                    state_machine_._SkipTapCollider.SetActive(false);
                    // Removed here as well as in SkipTalk, so the handler is gone whether the
                    // message ended by itself or by a tap.
                    EventDelegate.Remove(tap_collider_.onClick, SkipTalk);

                    Function();
                });

                base.OnEnter();
            }
            //
            // EXIT
            //
            public override void OnExit()
            {
                base.OnExit();
            }

            //
            // ファンクション
            //
            private void Function()
            {

                //Level Up Check
                if (state_machine_.CheckLevelUp())
                {
                    // With a level up, the window's callback, which receives ap, returns to
                    // QuestStateBasic; without one the state changes immediately.
                    state_machine_.LevelUpWindow((int ap) =>
                    {
                        //パートナーとの交流にもどる。
                        state_machine_.SetState<QuestStateBasic>();
                    });

                    // SetLevelUpAP(true) runs right after the window is opened, before its
                    // callback fires.
                    state_machine_.SetLevelUpAP(true);
                }
                else
                {
                    state_machine_.SetState<QuestStateBasic>();
                }
            }
            //
            // セリフ１つのみ決める
            //
            private void OneWord()
            {
                // Random.Range(0, 20) picks line index 0..19 of quest_message_oneword.
                var index = Random.Range(0, 20);
                state_machine_.AdvPlay("quest_message_oneword", index, true, true, 2.3f);
            }
            //
            //　スキップ処理の登録
            //
            private void SkipTalk()
            {
                Debug.Log("スキップされました。");

                state_machine_._SkipTapCollider.SetActive(false);
                EventDelegate.Remove(tap_collider_.onClick, SkipTalk);
                // Stops the message and sets is_skip_; the state change itself is left to the
                // CheckADVEnd callback registered in OnEnter.
                state_machine_._MessagePlayer.Stop();
                state_machine_.is_skip_ = true;
            }
        }
        //
        // 会話ステート上だけで使資料ステート
        //
        public class QuestStateTalkOnly : StateBase<QuestState>
        {
            // スキップ用ボタンの情報
            UIButton tap_collider_ = null;
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // Same skippable one-line talk as QuestStateTalk, but on completion it goes to
                // QuestStateAPILoad with no level-up check.
                OnNextEvent();

                base.OnEnter();
            }
            // 
            // EXIT
            //
            public override void OnExit()
            {
                // is_skip_ set by SkipTalk is cleared on exit so it does not carry into the next
                // state.
                state_machine_.is_skip_ = false;
                base.OnExit();
            }

            private void OnNextEvent()
            {
                // セリフを決める
                var index = Random.Range(0, 20);
                // Random.Range(0, 20) picks line index 0..19.
                state_machine_.AdvPlay("quest_message_oneword", index, true, true, 2.3f);

                // スキップ用スクリーンタップの起動
                state_machine_._SkipTapCollider.SetActive(true);
                tap_collider_ = state_machine_._SkipTapCollider.GetComponent<UIButton>();
                EventDelegate.Set(tap_collider_.onClick, SkipTalk);

                // ADVが終わったかどうか
                state_machine_.CheckADVEnd(() =>
                {
                    if (!state_machine_.is_skip_)
                    {
                        state_machine_.is_skip_ = false;
                    }

                    // 画面のタッチコライダーを消す。
                    state_machine_._SkipTapCollider.SetActive(false);
                    EventDelegate.Remove(tap_collider_.onClick, SkipTalk);

                    // No transition happens until the ADV ends, whether by itself or through
                    // SkipTalk stopping the player.
                    state_machine_.SetState<QuestStateAPILoad>();
                });
            }
            //
            //　スキップ処理の登録
            //
            private void SkipTalk()
            {
                Debug.Log("スキップされました。");

                state_machine_._SkipTapCollider.SetActive(false);
                EventDelegate.Remove(tap_collider_.onClick, SkipTalk);
                state_machine_._MessagePlayer.Stop();
                state_machine_.is_skip_ = true;
            }
        }

        //
        // チュートリアル基本ステート
        //
        public class QuestTutorialStateBasic : StateBase<QuestState>
        {
            // タップウィンドウ
            private GameObject tap_window_ = null;
            // タップコンポーネント
            private UIButton tap_collider_ = null;
            //
            // ENTER
            //
            public override void OnEnter()
            {
                Debug.Log("<color=blue> QuestTutorialStateBasic </color>");

                state_machine_.CharaFaceAnimation(QuestState.FaceAnim.Normal, QuestState.MouthAnim.NormalClose);

                // canvas (Adventure) / タップウィンドウをもらって顔で隠されていた文字を修正
                tap_window_ = state_machine_._BaseEventComponent._TapWindow;
                // The label is shared with other states, so the prompt text is set again on every
                // entry.
                tap_window_.GetComponent<UILabel>().text = "女の子にタッチ！";
                tap_window_.SetActive(true);

                // タップコライダーを有効化して次のステートへ遷移できるように
                state_machine_._TapCollider.SetActive(true);
                tap_collider_ = state_machine_._TapCollider.GetComponent<UIButton>();
                // Set replaces onClick with OnNextEvent, and OnNextEvent turns the collider off,
                // so one tap advances once.
                EventDelegate.Set(tap_collider_.onClick, OnNextEvent);

                base.OnEnter();
            }

            //
            // 次のステートに変更
            // 
            private void OnNextEvent()
            {
                state_machine_._TapCollider.SetActive(false);

                // チュートリアル進捗を取る
                QuestState.CurrentQuestTutorialData.current_step_++;
                // current_step_ is reached through the QuestState type, not state_machine_, so the
                // counter is not held by this instance. Example with step_count 3: reaching step 3
                // stays here (3 < 3 is false), reaching step 4 loads the next tutorial.
                Debug.Log(state_machine_.tutorial_data_.step_count + "<" + QuestState.CurrentQuestTutorialData.current_step_);

                // 次のチュートリアルへ
                if (state_machine_.tutorial_data_.step_count < QuestState.CurrentQuestTutorialData.current_step_)
                {
                    //BGMはバトルに引き継ぐ為多重にロードしない
                    GameSystem.instance.cri_manager.UnloadACB("quest_bgm01");
                    //SEはバトルに引き継ぐ為多重にロードしない
                    GameSystem.instance.cri_manager.UnloadACB("battle_se");

                    // current_index_ is advanced so that the next initialization reads the
                    // following entry of _QuestTutorialDataList.
                    QuestState.CurrentQuestTutorialData.current_index_++;

                    // Leaving for TutorialAdventure ends this state machine's flow for the current
                    // segment.
                    GameSystem.instance.scene_manager.NextScene(SceneName.TutorialAdventure, null);
                }
                // バトルへ
                else
                {
                    var start_count_ = state_machine_.tutorial_data_.start_count;
                    var step_count_ = state_machine_.tutorial_data_.step_count;
                    var end_count_ = state_machine_.tutorial_data_.end_count;
                    var current_step_count_ = QuestState.CurrentQuestTutorialData.current_step_;

                    // Arguments go in the order start, end, step, current step, matching the call
                    // in the initializer.
                    state_machine_._QuestInfo.UpdateProgress(start_count_, end_count_, step_count_, current_step_count_, true);

                    // 何か決まりましたよSE
                    state_machine_.PlayCommonSE("go");
                    tap_window_.SetActive(false);
                    // After the go SE and hiding the prompt, Talk plays a line and then returns to
                    // QuestTutorialStateEvent.
                    state_machine_.SetState<QuestTutorialStateTalk>();
                }
            }
        }
        //
        // チュートリアルイベントステート
        //
        public class QuestTutorialStateEvent : StateBase<QuestState>
        {
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // チュートリアルタイプによってステートを変更する。
                switch (state_machine_.tutorial_data_.type)
                {
                    // Tutorial_1 always goes to the tap-only basic state.
                    case QuestTutorialData.TutorialType.Tutorial_1:
                        state_machine_.SetState<QuestTutorialStateBasic>();
                        break;

                    case QuestTutorialData.TutorialType.Tutorial_2:
                        // is_once_strok_ makes Tutorial_2 run the stroke state only on its first
                        // visit; later visits, e.g. after QuestTutorialStateTalk, go to Basic.
                        if (!CurrentQuestTutorialData.is_once_strok_)
                        {
                            CurrentQuestTutorialData.is_once_strok_ = true;
                            state_machine_.SetState<QuestTutorialStateStrok>();
                        }
                        else
                        {
                            state_machine_.SetState<QuestTutorialStateBasic>();
                        }
                        // Tutorial_3 and none match no case, so this OnEnter makes no transition
                        // for them.
                        break;
                }
            }
        }

        //
        // チュートリアル初期化ステート
        //
        public class QuestTutorialStateInitialize : StateBase<QuestState>
        {
            //
            // ENTER
            //
            public override void OnEnter()
            {
                Debug.Log("<color=blue> QuestTutorialStateInitialize </color>");

                // Indicator stays on through the nested loads and is hidden only after both fades
                // complete.
                GameSystem.instance.loading_indicator.SetActive(true);

                // cri core 1 - opening
                GameSystem.instance.cri_manager.LoadACB("quest_bgm01");

                Debug.Log("--- ADV Daload End ---");

                // Costume comes from the fixed master key 3000; its characterId picks the voice
                // sheets below.
                state_machine_.m_cos_data_ = GameSystem.instance.master_data_service.masterCharacterCostumes[3000];
                state_machine_._QuestCharaModelLoder.LoadCharaModel(state_machine_.m_cos_data_, QuestCharaModelLoder.PivotType.UserPartner, () =>
                {
                    Debug.Log("--- キャラモデル データのロード完了 ---");

                    // ボイスのロード
                    var alpha_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                    // These are the sheets the tutorial stroke state plays its voices from.
                    GameSystem.instance.cri_manager.LoadACB(alpha_name + "_quest_voice");
                    GameSystem.instance.cri_manager.LoadACB(alpha_name + "_common_voice");

                    // Each step starts in the previous one's callback: model, voices, ADV files,
                    // background, then BGM, partner display and UI.
                    state_machine_.AdvFileLoad(() =>
                    {
                        state_machine_._ChangeBackground.ChangeBackground("bg_courtyard", () =>
                       {
                           //cri core 2 - battle
                           GameSystem.instance.cri_manager.PlayBGM("quest_bgm01", "quest01", null, 500);

                           // パートナー表示
                           state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(true);

                           // adventureのPlayerInfoUI表示
                           state_machine_._QuestPlayerInfo.SetLevel(1);

                           // teートリアル進捗を取る
                           Debug.Log("現在のデータ : " + CurrentQuestTutorialData.current_index_);
                           // current_index_ selects this segment's tutorial data and must be
                           // within _QuestTutorialDataList.
                           state_machine_.tutorial_data_ = state_machine_._QuestTutorialDataList[CurrentQuestTutorialData.current_index_];


                           var start_count_ = state_machine_.tutorial_data_.start_count;
                           var step_count_ = state_machine_.tutorial_data_.step_count;
                           var end_count_ = state_machine_.tutorial_data_.end_count;
                           var current_step_count_ = CurrentQuestTutorialData.current_step_;

                           // Shows progress from the loaded data and the current step before the
                           // screen fades in.
                           state_machine_._QuestInfo.UpdateProgress(start_count_, end_count_, step_count_, current_step_count_, true);

                           // フェード
                           GameSystem.instance.fade_controller.FadeIn(() =>
                           {
                            // The global fade-in finishes before the 0.2-second quest fade-out;
                            // only then are the UIs shown and the Event state entered.
                            state_machine_._QuestFade.FadeOut(0.2f, () =>
                               {
                                   GameSystem.instance.loading_indicator.SetActive(false);

                                   // Adv操作用のUI表示
                                   state_machine_._QuestPlayerInfo.GetComponent<MenuUIBase>().showUI(null);
                                   state_machine_._QuestInfo.GetComponent<MenuUIBase>().showUI(null);

                                   state_machine_.SetState<QuestTutorialStateEvent>();
                               });
                           });
                       });
                    });
                });
                // Returns before any load completes; the transition happens from the innermost
                // callback.
                base.OnEnter();
            }
            public override void OnExit()
            {
                base.OnExit();
            }
        }
        //
        // チュートリアルがなで）ステート
        //
        public class QuestTutorialStateStrok : StateBase<QuestState>
        {
            // なでコンポーネント
            private GameObject touch_hand_obj_ = null;
            // 下のメッセージ
            private UILabel under_message_ = null;
            // 半分いったらメッセージとSE
            private bool is_half_time_ = false;
            // 必要になでなでするタイム
            private float touch_time_ = 0f;
            // 一回だけアニメーションを実行適応にするための判定
            private bool is_once_anim_ = false;
            // 触ってるかどうか判定
            private bool is_stroke_ = false;
            // 終了判定
            private bool is_end_ = false;
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // Tutorial version of the stroke flow: same handler layout as QuestStateStroke,
                // but animations are driven with CrossFade on the character controller, message
                // indexes are fixed, and on completion it returns to QuestTutorialStateBasic with
                // no API call.
                Debug.Log("<color=blue> -- QuestStateStoroke -- </color>");

                // Nade SE is initialized here and released in OnExit.
                state_machine_._QuestCharaModelLoder.GetPatChara.InitializeNadeSE();
                // cc is captured by the handlers below and used for every CrossFade in this state.
                var cc = state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId);

                // なでるターゲットをセット
                state_machine_._QuestCharaModelLoder.SetNadeTarget(state_machine_.m_cos_data_.costumeId);

                // Both flags are cleared on entry; is_once_anim_ and is_end_ keep their values.
                is_half_time_ = false;
                is_stroke_ = false;

                // なでエフェクトの初期化
                state_machine_._QuestNadeEffect.Initialize();

                // タップ用のコライダーを停止
                state_machine_._TapCollider.SetActive(false);

                // 総なでなで秒数
                touch_time_ = state_machine_._QuestCharaModelLoder.GetPatChara.TouchTime;

                // UI手のひら
                touch_hand_obj_ = state_machine_._StrokeEventComponent._DragStroke;

                // 必要な情報を代入
                state_machine_.is_none_ = true;

                // 強制的にアニメーションを更新する。
                string ani_name = "idle_nade_s";
                // Starts the short nade idle directly with a 0.1 blend; ani_name only holds the
                // clip name passed.
                cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity);

                // ボイス再生
                var alpha_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                GameSystem.instance.cri_manager.PlayVoice(alpha_name + "_quest_voice", alpha_name + "_quest_nadenade", null, false);

                // なで開始のADVを移行してはtouch_hand_を表示する
                state_machine_.AdvPlay("quest_message_nade_begin", 0, true, true, true, 2.3f);
                // The begin message index is fixed at 0; logo and pat handlers are set up only
                // after it ends.
                state_machine_.CheckADVEnd(() =>
                {
                    state_machine_._EventLogo.gameObject.SetActive(true);
                    state_machine_._EventLogo.Show(QuestEventLogo.EventType.eNadeNade, () =>
                    {
                        under_message_ = state_machine_._StrokeEventComponent._TapWindow.GetComponent<UILabel>();
                        under_message_.text = "パートナーの頭を[FF83AF]なでなで[-]しよう！";
                        under_message_.gameObject.SetActive(true);

                        state_machine_._QuestCharaModelLoder.GetPatChara.OnPatUpdate += (val) =>
                        {
                            touch_hand_obj_.SetActive(true);
                            touch_hand_obj_.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            // なでエフェクトの描画
                            state_machine_._QuestNadeEffect.PlayNadeTouchEffect();
                            state_machine_._QuestNadeEffect.UpdateNadeTouchEffect(Input.mousePosition);

                            // Marks that stroking happened, which the release handler needs before
                            // playing the finish animation.
                            is_stroke_ = true;

                            // Plays nade_s once per drag; OnPatDragEnd clears is_once_anim_.
                            if (!is_once_anim_)
                            {
                                ani_name = "nade_s";
                                cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity);
                                is_once_anim_ = true;
                            }

                            if (!is_half_time_)
                            {
                                // Fires once per drag when val reaches half of TouchTime, e.g. 2.0
                                // for a TouchTime of 4.
                                if (touch_time_ / 2.0f <= val)
                                {
                                    is_half_time_ = true;

                                    // 文字を消す。
                                    under_message_.gameObject.SetActive(false);

                                    if (!state_machine_._MessagePlayer.is_play)
                                    {
                                        // 喜ぶボイス
                                        var chara_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                                        var num = Random.Range(1, 3);
                                        GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_communication_blush_0" + num);

                                        // Random.Range(0, 2) picks half-way message 0 or 1.
                                        state_machine_.AdvPlay("quest_message_nade_half", Random.Range(0, 2), true, false, true, 0.8f);
                                    }

                                    // When the message ends, the prompt returns only if stroking
                                    // has not completed.
                                    state_machine_.CheckADVEnd(() =>
                                    {
                                        if (!is_end_)
                                        {
                                            under_message_.gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            under_message_.gameObject.SetActive(false);
                                        }
                                    });
                                }

                                // Zoom follows val only before the half-way point of the current
                                // drag.
                                state_machine_._CharaModelCamera.CameraZoomUpdate(0.6f, val);
                            }
                        };

                        // Stops the effect, pauses the zoom and hides the hand without touching
                        // any flag.
                        state_machine_._QuestCharaModelLoder.GetPatChara.OnNotPatUpdate += () =>
                        {
                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();
                            state_machine_._CharaModelCamera.PauseCameraZoom();

                            touch_hand_obj_.SetActive(false);
                        };

                        // Release resets the per-drag flags so the next drag replays nade_s and
                        // the half-way message.
                        state_machine_._QuestCharaModelLoder.GetPatChara.OnPatDragEnd += () =>
                        {
                            is_half_time_ = false;
                            is_once_anim_ = false;

                            if (is_stroke_ && state_machine_._QuestCharaModelLoder.GetPatChara.IsHitHand)
                            {
                                // 強制的にアニメーションを更新する。
                                ani_name = "nade_e";
                                // nade_e plays first and its completion callback starts the long
                                // idle loop.
                                cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity, () =>
                                {
                                    ani_name = "idle_nade_l";
                                    cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity);
                                });

                                state_machine_._CharaModelCamera.ResetCameraZoom();
                            }

                            // Unlike QuestStateStroke, the message player is stopped on every
                            // release regardless of is_end_.
                            state_machine_._MessagePlayer.Stop();

                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();

                            touch_hand_obj_.SetActive(false);
                        };

                        // なで終了の時実行するイベントの登録
                        state_machine_._QuestCharaModelLoder.StrokeEvent = () =>
                        {
                            // is_end_ makes pending CheckADVEnd callbacks keep the prompt hidden.
                            is_end_ = true;

                            is_half_time_ = false;
                            is_stroke_ = false;

                            // なで処理を禁止にする。
                            state_machine_._QuestCharaModelLoder.BanPatEvent();

                            // 画面をfalseにする
                            under_message_.gameObject.SetActive(false);
                            // Hand icon is hidden along with the prompt once stroking completes.
                            touch_hand_obj_.SetActive(false);

                            // テープーエフェクト停止
                            state_machine_._QuestNadeEffect.StopNadeTouchEffect();

                            // エフェクトを再生
                            state_machine_._QuestNadeEffect.PlayNadeBackGlitter();

                            // 強制的にアニメーションを更新する。
                            ani_name = "nade_e";
                            // Same nade_e then idle_nade_l sequence as on release, played once
                            // more for the ending.
                            cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity, () =>
                            {
                                ani_name = "idle_nade_l";
                                cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity);
                            });

                            // After _EffectShowTime seconds: a voice, success message 0, and
                            // OnStrokeEnd when that message ends.
                            state_machine_.StartCoroutine(EffectShow(() =>
                            {
                        // 下の文字を消す。
                        under_message_.gameObject.SetActive(false);

                        // ランダムボイス再生
                        var chara_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
                                // 5が終了ボイス
                                var num = Random.Range(3, 6);

                                // num is 3, 4 or 5; 5 plays touch_04, the others blush_03 or
                                // blush_04.
                                if (num == 5)
                                {
                                    // ナデ終了ボイス再生
                                    GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_touch_04");
                                }
                                else
                                {
                                    // 普通のボイス
                                    GameSystem.instance.cri_manager.PlayVoice(chara_name + "_common_voice", chara_name + "_communication_blush_0" + num);
                                }

                                state_machine_.AdvPlay("quest_message_nade_success", 0, true, true, true, 2.3f);
                                state_machine_.CheckADVEnd(() =>
                                {
                        OnStrokeEnd();
                                });
                            }));
                        };

                        // Enabled last, after every handler and the end event are registered.
                        state_machine_._QuestCharaModelLoder.PermitPatEvent();
                    });
                });

                // Returns immediately; the flow continues in the callbacks above.
                base.OnEnter();
            }
            public override void OnExit()
            {
                // Releases the nade SE initialized at the start of OnEnter.
                state_machine_._QuestCharaModelLoder.GetPatChara.ReleaseNadeSE();
                base.OnExit();
            }
            //
            // なで終了演出
            //
            private IEnumerator EffectShow(System.Action end_ev)
            {
                // 演出秒数待ったら
                yield return new WaitForSeconds(state_machine_._StrokeEventComponent._EffectShowTime);

                // A null callback ends the wait with no action.
                if (end_ev != null)
                {
                    end_ev();
                }
            }
            //
            //  なで終了
            //
            void OnStrokeEnd()
            {
                // 強制的にアニメーションを更新する。
                var cc = state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId);
                string ani_name = "idle";
                // Back to the plain idle animation before resetting zoom and returning to the
                // basic tutorial state.
                cc.CrossFade(ani_name, 0.1f, float.NegativeInfinity);

                state_machine_._CharaModelCamera.ResetCameraZoom();

                // Clears the flag set on entry.
                state_machine_.is_none_ = false;

                // エフェクト停止
                state_machine_._QuestNadeEffect.StopNadeBackGlitter();

                state_machine_._StrokeEventComponent._TapWindow.SetActive(false);
                // The event logo shown for stroking is hidden here, since in the tutorial no
                // reward popup follows to hide it.
                state_machine_._EventLogo.Hide();

                // Basic then waits for a tap, which advances the tutorial step.
                state_machine_.SetState<QuestTutorialStateBasic>();
            }
        }
        //
        // チュートリアル会話（のみ）ステート
        // シナリオを見せる時使う。
        //
        public class QuestTutorialStateTalk : StateBase<QuestState>
        {
            //
            // ENTER
            //
            public override void OnEnter()
            {
                // Plays one random line and, when it ends, returns to QuestTutorialStateEvent,
                // which picks Basic or Strok again.
                Debug.Log("<color=blue> QuestTutorialStateTalk </color>");

                //ADVを一人の会話を決める
                OneWord();

                // ADVが終わったかどうか
                state_machine_.CheckADVEnd(() =>
                {
                    state_machine_.SetState<QuestTutorialStateEvent>();
                });

                base.OnEnter();
            }
            //
            // セリフ１つのみ決める
            //
            private void OneWord()
            {
                // Random.Range(0, 20) picks line index 0..19; no skip tap is armed in this state.
                var index = Random.Range(0, 20);
                state_machine_.AdvPlay("quest_message_oneword", index, true, true, 2.3f);
            }
        }
    }
}
