/*
 * Runs three states of the quest screen's state machine: a friend-request encounter, the quest's
 * first loading, and a raid-boss encounter. Each state reads and writes data kept on
 * state_machine_, such as random_event_data_, m_cos_data_, _QuestSaveDataObject and reward_data_.
 * Each one chains its asynchronous steps (model loads, fades, coroutines, popups, API replies)
 * through nested callbacks, so every step starts only once the one before it has called back.
 * Control then passes on through SetState<QuestStateAPILoad>() or a scene change. The
 * initialization state fills m_cos_data_, which the other two states use when they hide and show
 * the user's partner model.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WebClient.API;

namespace Quest
{
  // クエスト状態管理
  public partial class QuestState : StateMachineBase<QuestState>
  {
    public partial class QuestStateFriendRequest : StateBase<QuestState>
    {
      /// <summary>
      /// The encounter production's first callback does the work. It hides the user's partner
      /// model, loads the friend model and then the costume-100000 model, and starts ModelLoadWait.
      /// Only after both loads report back are the models shown, the greeting voice and motions
      /// played, and the friend's profile message opened. Closing the message leads to Setting,
      /// either directly or after the reward popup closes. EnableOtherCharaModel needs the loaded
      /// models, so the display steps must stay inside the wait callback.
      /// </summary>
      void MainProc()
      {
        state_machine_._EncountProd.gameObject.SetActive(true);

        state_machine_._EncountProd.Show(QuestEncountProd.EncountType.friend, () => { 
          // The partner from m_cos_data_ is switched off so only the two loaded models are seen.
          // Release turns it back on through GetCharaController.
          state_machine_._QuestCharaModelLoder.EnableUserCharaModel(state_machine_.m_cos_data_.costumeId, false);

          // フレンド側のキャラクタロード
          m_partner_data_ = GameSystem.instance.master_data_service.masterCharacterCostumes[state_machine_.random_event_data_.friend.costumeId];
          // Costume id 100000 is fixed here. The same literal is passed to ForceUserCharaAnimation
          // and DeleteOtherCharaModel below, so a change here must be made there too.
          m_syujinkou_data_ = GameSystem.instance.master_data_service.masterCharacterCostumes[100000];

          // The second load starts only inside the first load's callback, so is_s_end_ cannot
          // become true before is_p_end_.
          state_machine_._QuestCharaModelLoder.LoadCharaModel(m_partner_data_, QuestCharaModelLoder.PivotType.OtherLeft, () => {
            is_p_end_ = true;
            state_machine_._QuestCharaModelLoder.LoadCharaModel(m_syujinkou_data_, QuestCharaModelLoder.PivotType.OtherRight, () => {
              is_s_end_ = true;
            });
          });

          // ロードが完了したらStateを切り替える
          state_machine_.StartCoroutine(ModelLoadWait(() => {
            // 表示
            state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_partner_data_.costumeId, QuestCharaModelLoder.PivotType.OtherLeft, true);
            // Both models are enabled at the same pivots they were loaded at: the friend at
            // OtherLeft and costume 100000 at OtherRight.
            state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_syujinkou_data_.costumeId, QuestCharaModelLoder.PivotType.OtherRight, true);

            // 挨拶モーションをさせる
            {
              // With int arguments Random.Range excludes the maximum, so pct is 5, 6 or 7. The cue
              // therefore ends in "_communication_greeting_05", "_06" or "_07".
              int pct = UnityEngine.Random.Range(5, 8);
              // The sheet and cue names are built from the friend character's alphabetName. For
              // alphabetName abc and pct 6 this gives sheet abc_common_voice and cue
              // abc_communication_greeting_06.
              string aph_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.random_event_data_.friend.characterId].alphabetName;
              GameSystem.instance.cri_manager.PlayVoice(aph_name + "_common_voice", aph_name + "_communication_greeting_0" + pct);
            }

            // Both displayed models get the same greeting motion with a Happy face and HappyClose
            // mouth, blended over 0.1 seconds.
            state_machine_.ForceUserCharaAnimation(100000, "greeting", QuestState.FaceAnim.Happy, MouthAnim.HappyClose, 0.1f, null);
            state_machine_.ForceUserCharaAnimation(state_machine_.random_event_data_.friend.costumeId, "greeting", QuestState.FaceAnim.Happy, MouthAnim.HappyClose, 0.1f, null);

            // メッセージの表示
            Debug.Log(state_machine_.random_event_data_.friend.profile);
            state_machine_._FriendMessage.gameObject.SetActive(true);
            // This callback runs once the message finishes, and it decides whether the reward
            // popup comes before the buttons.
            state_machine_._FriendMessage.Show(state_machine_.random_event_data_.friend.profile, () => { 
              // With rewards, the message is hidden and Setting waits for the popup's close
              // callback. Only reward_data_[0] is shown, even when the list holds more. With no
              // rewards, the select sound plays and Setting runs at once.
              if(state_machine_.reward_data_.Count > 0)
              {
                state_machine_._FriendMessage.gameObject.SetActive(false);
                // Plain assignment replaces any close callback the shared popup held before.
                state_machine_._RewordPopUp.close_callback_ = () => { //報酬ポップアップが閉じたら、設定をする。
                  Setting();
                };
                state_machine_._RewordPopUp.Show(state_machine_.reward_data_[0]);
              }else
              {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                Setting();
              }
            });
          }));
        }, ()=> {

        });
      }

      /// <summary>
      /// Shows the home, relief and gacha UI and the friend's parameter panel, then sets up the
      /// three shared buttons. The center button is for the friend request, the left for details
      /// and the right for going back. Each button is set to y -430 with z 0 and then tweened back
      /// to the local position read just before, so it slides in from below.
      /// </summary>
      void Setting()
      {
        state_machine_.ShowHomeButton();
        state_machine_.ShowReliefWindow(null);
        state_machine_.ShowGashaButton();

        state_machine_._FriendParameter.gameObject.SetActive(true);
        state_machine_._FriendParameter.Show(state_machine_.random_event_data_.friend);

        // セットボタン
        QuestButtonNeedAp center_button = state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>();
        // NoAp type with a label and a sprite name. The same sprite is used for all three buttons.
        center_button.Initialize(QuestButtonNeedAp.Type.NoAp, "フレンド申請", "quest_button_00");
        UIButton cSet = center_button.GetComponent<UIButton>();
        var cpos = cSet.transform.localPosition;
        // cpos is read before this move, so the tween target is the button's original position.
        cSet.transform.localPosition = new Vector3(cpos.x, -430f, 0);
        cSet.gameObject.SetActive(true);
        // EventDelegate.Set replaces whatever click handlers the shared button had, so handlers
        // left by other states do not fire.
        EventDelegate.Set(cSet.onClick, FriendRequestEvent);
        // move_speed is passed to LeanTween as the tween's duration.
        LeanTween.moveLocal(cSet.gameObject, cpos, move_speed);

        QuestButtonNeedAp left_button = state_machine_._ButtonComponent._Left.GetComponent<QuestButtonNeedAp>();
        left_button.Initialize(QuestButtonNeedAp.Type.NoAp, "詳しく見る", "quest_button_00");
        UIButton lSet = left_button.GetComponent<UIButton>();
        var lpos = lSet.transform.localPosition;
        // Same slide-in as the center button: start at y -430, tween back to lpos.
        lSet.transform.localPosition = new Vector3(lpos.x, -430f, 0);
        lSet.gameObject.SetActive(true);
        // Leads to the friend's profile scene.
        EventDelegate.Set(lSet.onClick, FriendDetailEvent);
        LeanTween.moveLocal(lSet.gameObject, lpos, move_speed);

        QuestButtonNeedAp right_button = state_machine_._ButtonComponent._Right.GetComponent<QuestButtonNeedAp>();
        right_button.Initialize(QuestButtonNeedAp.Type.NoAp, "クエストに戻る", "quest_button_00");
        UIButton rSet = right_button.GetComponent<UIButton>();
        var rpos = rSet.transform.localPosition;
        // Same slide-in as the other two buttons, tweening back to rpos.
        rSet.transform.localPosition = new Vector3(rpos.x, -430f, 0);
        rSet.gameObject.SetActive(true);
        // Leads back to the quest through QuestStateAPILoad.
        EventDelegate.Set(rSet.onClick, BackSerchButtonEvent);
        LeanTween.moveLocal(rSet.gameObject, rpos, move_speed);
      }

      /// <summary>
      /// Undoes Setting and the model display of MainProc, but does not delete the two other
      /// models. Callers call DeleteOtherCharaModel themselves after this. It needs m_partner_data_
      /// and m_syujinkou_data_ to be set, which happens only inside MainProc's production callback.
      /// </summary>
      void Release()
      {
        //ボタンの非表示
        state_machine_._ButtonComponent._Center.SetActive(false);
        state_machine_._ButtonComponent._Left.SetActive(false);
        state_machine_._ButtonComponent._Right.SetActive(false);

        //ホームを戻すのオブジェクトの削除
        state_machine_.HideHomeButton();

        //救援要請の削除
        state_machine_.HideReliefWindow();

        //召喚のボタンの削除
        state_machine_.HideGashaButton();

        state_machine_._FriendParameter.gameObject.SetActive(false);

        // Shows the user's partner again, after MainProc switched it off.
        state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(true);

        state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_partner_data_.costumeId, QuestCharaModelLoder.PivotType.OtherLeft, false);
        state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_syujinkou_data_.costumeId, QuestCharaModelLoder.PivotType.OtherRight, false);
      }

      IEnumerator Waiter(System.Action ev)
      {
        yield return new WaitForSeconds(1.4f);
        ev();
      }

      void RequestWindow()
      {
        // The buttons are disabled before the popup opens so they cannot be pressed behind it.
        // Only Cancel, or a reply from the API, enables them again.
        EnableButton(false);
        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btns = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
        // OK goes on to ConfirmationWindow, which sends the request.
        btns.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, ConfirmationWindow));
        btns.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, 
                                                                                        () => {
                                                                                          EnableButton(true);
                                                                                        }));
        // string.Format with no arguments just returns the text unchanged.
        string text = string.Format("※返答される前に、あなたのフレンドリストが\n埋まったら、自動的にキャンセルされます。");
        GameSystem.instance.common_popup_window.Open("フレンド申請をしますか？", text, btns, true);
      }

      /// <summary>
      /// The loading indicator stays on until ApiSuccess or ApiFailre hides it. The friend's
      /// numeric userId is sent as a string.
      /// </summary>
      void ConfirmationWindow()
      {
        GameSystem.instance.loading_indicator.SetActive(true);

        friendRequestAPI api = new friendRequestAPI();
        api.success_handler = ApiSuccess;
        api.failure_handler = ApiFailre;
        api.Request(state_machine_.random_event_data_.friend.userId.ToString());
      }

      /// <summary>
      /// When userData is -1 only the buttons are enabled again and this state remains. Any other
      /// value opens a popup whose OK runs Release, deletes both loaded models, enables the buttons
      /// and switches to QuestStateAPILoad.
      /// </summary>
      void ApiSuccess(friendApplicationRespons res)
      {
        GameSystem.instance.loading_indicator.SetActive(false);

        if (res.userData != -1) {
          List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btns = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
          btns.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => {
            Release();
            // The deleted ids match the two costumes loaded in MainProc.
            state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(100000);
            state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(state_machine_.random_event_data_.friend.costumeId);
            EnableButton(true);
            state_machine_.SetState<QuestStateAPILoad>();
          }));
          string text = string.Format("申請を送りました。");
          GameSystem.instance.common_popup_window.Open(text, btns, true);
        } else {
          EnableButton(true);
        }
      }

      /// <summary>
      /// The flag passed back by ApiErrorWindow decides the outcome. When it is true, the BGM is
      /// unloaded and the scene moves to HomeMenu. When it is false, nothing more happens here.
      /// </summary>
      void ApiFailre(ErrorClass error)
      {
        GameSystem.instance.loading_indicator.SetActive(false);

        state_machine_.ApiErrorWindow(error, (bool is_cone) => {
          if (is_cone)
          {
            state_machine_.UnloadBGM();
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
          }
        });
      }

      void HomeButtonEvent()
      {
        //セレクト音
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        UIButton btn = state_machine_._FriendRequestEventComponent._HomeButton.GetComponent<UIButton>();
        EventDelegate.Remove(btn.onClick, HomeButtonEvent);

        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
      }

      /// <summary>
      /// This handler stays registered, so after Cancel in the popup the center button can start
      /// another request.
      /// </summary>
      void FriendRequestEvent()
      {
        //セレクト音
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        RequestWindow();
      }

      /// <summary>
      /// Removing this handler first means further clicks on the left button do nothing while the
      /// scene changes. Both loaded models are deleted before leaving.
      /// </summary>
      void FriendDetailEvent()
      {
        //セレクト音
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        UIButton btn = state_machine_._ButtonComponent._Left.GetComponent<UIButton>();
        EventDelegate.Remove(btn.onClick, FriendDetailEvent);

        state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(100000);
        state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(state_machine_.random_event_data_.friend.costumeId);

        UserProfileSetting setting_data = new UserProfileSetting();
        // The profile scene receives Quest as scene_name and the friend's user id.
        setting_data.scene_name = SceneName.Quest;
        setting_data.user_id = state_machine_.random_event_data_.friend.userId;

        // プロフィールシーンへ
        GameSystem.instance.scene_manager.NextScene(SceneName.UserProfile, null, setting_data);
      }


      /// <summary>
      /// Unregisters itself, runs Release and deletes both models. It then sets is_friend_through_
      /// on the state machine before the switch, so the flag is already in place when
      /// QuestStateAPILoad is entered.
      /// </summary>
      void BackSerchButtonEvent()
      {
        //セレクト音
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        UIButton btn = state_machine_._ButtonComponent._Right.GetComponent<UIButton>();
        EventDelegate.Remove(btn.onClick, BackSerchButtonEvent);

        Release();

        state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(100000);
        state_machine_._QuestCharaModelLoder.DeleteOtherCharaModel(state_machine_.random_event_data_.friend.costumeId);

        state_machine_.is_friend_through_ = true;

        state_machine_.SetState<QuestStateAPILoad>();
      }

      /// <summary>
      /// WaitWhile checks the condition every frame and resumes once both load flags are true. If
      /// either load never calls back, end_ev never runs.
      /// </summary>
      IEnumerator ModelLoadWait(System.Action end_ev)
      {
        yield return new WaitWhile(() => { return !(is_p_end_ && is_s_end_); });

        end_ev();
      }

      void DebugFriendInfo()
      {
        
      }

      /// <summary>
      /// Sets the UIButton components' enabled flag rather than deactivating the objects, so the
      /// buttons stay visible but ignore clicks. The home button follows the same flag.
      /// </summary>
      void EnableButton(bool is_enable)
      {
        state_machine_.HomeButtonEnable(is_enable);

        state_machine_._ButtonComponent._Center.GetComponent<UIButton>().enabled = is_enable;
        state_machine_._ButtonComponent._Left.GetComponent<UIButton>().enabled = is_enable;
        state_machine_._ButtonComponent._Right.GetComponent<UIButton>().enabled = is_enable;
      }
    }

    // クエスト初期化状態
    public class QuestStateInitialize : StateBase<QuestState>
    {
      /// <summary>
      /// When adventure episodes are still pending, plays the first one and returns without loading
      /// anything. Otherwise it loads sounds, the partner model, battle icons, the background and
      /// adventure files in that nested order. It then waits 1.0 s, fades, sets up the user and
      /// stage data, and finally enters QuestStateAPILoad.
      /// </summary>
      public override void OnEnter()
      {
        Debug.Log("<color=blue> -- QuestStateInitialize --</color>");

        // 継続中の会話があるかどうか
        if (state_machine_._QuestSaveDataObject.epi_list_ != null && state_machine_._QuestSaveDataObject.epi_list_.Count > 0)
        {
          // Break types 1 and 2 play a main adventure, and any other type plays an event
          // adventure. Both pass SceneName.Quest as the scene to come back to.
          if (state_machine_._QuestSaveDataObject.break_data_.type == 1 || state_machine_._QuestSaveDataObject.break_data_.type == 2)
          {
            int advid = state_machine_._QuestSaveDataObject.epi_list_[0];
            // Remove drops the first element equal to advid, which is the one at index 0. For
            // example, [12, 15] plays 12 and leaves [15] for the next time this state is entered.
            state_machine_._QuestSaveDataObject.epi_list_.Remove(advid);
            state_machine_.PlayMainAdv(advid, SceneName.Quest);
          }
          else {
            int index = state_machine_._QuestSaveDataObject.epi_list_[0];
            state_machine_._QuestSaveDataObject.epi_list_.Remove(index);
            state_machine_.PlayEventAdv(index, SceneName.Quest);
          }
          // Returning here also skips base.OnEnter().
          return;
        }

        GameSystem.instance.loading_indicator.SetActive(true);

        // A save object that has break_data_ is kept in temp_save_quest_data. One without it is
        // replaced by that kept reference, so the stage lookups below read stored break data.
        if (state_machine_._QuestSaveDataObject.break_data_ != null)
        {
          temp_save_quest_data = state_machine_._QuestSaveDataObject;
        }
        else if(state_machine_._QuestSaveDataObject.break_data_ == null && temp_save_quest_data != null)
        {
          state_machine_._QuestSaveDataObject = temp_save_quest_data;
        }

        // シーン情報取得
        int set_id = GameSystem.instance.master_data_service.masterQuestStages.FindStage(state_machine_._QuestSaveDataObject.break_data_.stageId).questSetId;
        // The background, BGM sheet and cue all come from the quest set of the saved stage.
        string bg = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(set_id).background;
        string bgm_sheet = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(set_id).bgmSheet;
        string bgm_que = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(set_id).bgmQue;

        // The BGM sheet is loaded now but played only after the fade, further down.
        GameSystem.instance.cri_manager.LoadACB(bgm_sheet);
        // SE読み込み
        GameSystem.instance.cri_manager.LoadACB("battle_se");
        // battle_before is the sheet that QuestStateRaidBoss plays its adv06 cue from.
        GameSystem.instance.cri_manager.LoadACB("battle_before");

        // キャラクターのロード
        int cols_id = GameSystem.instance.user_parameter_.partner_.costumeId;
        // m_cos_data_ set here is what the friend-request and raid-boss states use to hide and
        // show the user's partner.
        state_machine_.m_cos_data_ = GameSystem.instance.master_data_service.masterCharacterCostumes[cols_id];

        state_machine_._QuestCharaModelLoder.LoadCharaModel(state_machine_.m_cos_data_, QuestCharaModelLoder.PivotType.UserPartner, () => {
          Debug.Log("--- キャラモデル データのロード完了 ---");

          string al_name = GameSystem.instance.master_data_service.masterCharacters[state_machine_.m_cos_data_.characterId].alphabetName;
          GameSystem.instance.cri_manager.LoadACB(al_name + "_quest_voice");
          // The partner character's quest voice sheet is loaded and its common voice sheet
          // unloaded.
          GameSystem.instance.cri_manager.UnloadACB(al_name + "_common_voice");

          state_machine_._QuestCharaModelLoder.GetPatChara.InitializeNadeSE();

          state_machine_.LoadBattleCharaIcon(() => {
            // 背景差し替え
            state_machine_._ChangeBackground.ChangeBackground(bg, () => {

              // ADV情報のロード
              state_machine_.AdvFileLoad(()=> {
                //フェードインが終わったらゲーム開始
                state_machine_.StartCoroutine(Waiter(()=> {
                  // Everything from here down runs only after the 1.0 s Waiter delay and this 0.1
                  // s fade.
                  state_machine_._QuestFade.FadeOut(0.1f, () => {
                    Debug.Log("--- ADV データのロード完了 ---");
                    // キャラ描画を消す
                    state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(false);
                    // ナデナデ用に描画オブジェクトを更新する
                    state_machine_._QuestCharaModelLoder.SetNadeTarget(state_machine_.m_cos_data_.costumeId);
                    // body_animator_ is taken from the partner model that was just loaded.
                    state_machine_.body_animator_ = state_machine_._QuestCharaModelLoder.GetAnimator(state_machine_.m_cos_data_.costumeId);

                    GameSystem.instance.cri_manager.PlayBGM(bgm_sheet, bgm_que);

                    // setAP and setEX are called with the current values themselves, which
                    // refreshes the AP and EX displays without changing them.
                    if (GameSystem.instance.user_parameter_ != null)
                    {
                      // ユーザーパラメータ情報
                      state_machine_.user_param_ = GameSystem.instance.user_parameter_;
                      // アクションポイント情報更新
                      GameSystem.instance.user_parameter_.setAP(GameSystem.instance.user_parameter_.current_ap, GameSystem.instance.user_parameter_.max_ap);
                      // エナジーポイント情報更新
                      GameSystem.instance.user_parameter_.setEX(GameSystem.instance.user_parameter_.current_ex, GameSystem.instance.user_parameter_.max_ex);
                      // レベル表示
                      state_machine_._UserInfo.InitializeLevel(state_machine_.user_param_.user_data_.userLevel);
                    }

                    // When chance.play is 0, the normal stage from break_data_.stageId is used,
                    // the chance timer is stopped and hidden, and the chance effects are released.
                    // Otherwise the chance stage is used, and the timer is shown, set to
                    // chance.time and started, with the chance effects played.
                    if (state_machine_._QuestSaveDataObject.break_data_.chance.play == 0)
                    {
                      state_machine_.SettingMasterData(state_machine_._QuestSaveDataObject.break_data_.stageId);

                      if (state_machine_._QuestSaveDataObject.break_data_.turn != 0)
                      {
                        // The saved turn is passed, or 0 in the else branch, against turnCnt,
                        // which is read only after SettingMasterData has run.
                        state_machine_._QuestInfo.InitializeTurnProgress(state_machine_._QuestSaveDataObject.break_data_.turn, state_machine_.m_set_data_.turnCnt);
                      }
                      else {
                        state_machine_._QuestInfo.InitializeTurnProgress(0, state_machine_.m_set_data_.turnCnt);
                      }

                      state_machine_._QuestNadeEffect.ReleaseChanceZoneEffect();

                      QuestChanceZoneTimer cz_nt = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                      // The timer is stopped before its object is deactivated.
                      cz_nt.ChanceZoneTimerStop();

                      state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(false);
                    }
                    else
                    {
                      state_machine_.SettingMasterData(state_machine_._QuestSaveDataObject.break_data_.chance.stageId);

                      if (state_machine_._QuestSaveDataObject.break_data_.turn != 0)
                      {
                        state_machine_._QuestInfo.InitializeTurnProgress(state_machine_._QuestSaveDataObject.break_data_.turn, state_machine_.m_set_data_.turnCnt);
                      }
                      else {
                        state_machine_._QuestInfo.InitializeTurnProgress(0, state_machine_.m_set_data_.turnCnt);
                      }

                      // The timer object is activated before the component is fetched, set and
                      // started.
                      state_machine_._ChanceZoneEventComponent._NextTimer.SetActive(true);
                      QuestChanceZoneTimer cz_nt = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                      cz_nt.ChanceZoneTimerSetting(state_machine_._QuestSaveDataObject.break_data_.chance.time);
                      cz_nt.ChanceZoneTimerStart();

                      state_machine_._QuestNadeEffect.ChanceZoneEffectInitialize();
                      state_machine_._QuestNadeEffect.PlayChanceEffect();
                    }

                    Debug.Log("ユーザーデータ初期化完了");

                    // 表示
                    state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(true);

                    // Hides the indicator that was shown before loading began.
                    GameSystem.instance.loading_indicator.SetActive(false);

                    // クエスト状態初期化
                    state_machine_.SetState<QuestStateAPILoad>();
                  });                 
                }));
              });
            });
          });
        });

        // This runs as soon as the chain has started, before any of its callbacks have finished.
        base.OnEnter();
      }

      IEnumerator Waiter(System.Action end_ev)
      {
        // The delay between the adventure file load and the fade.
        yield return new WaitForSeconds(1.0f);
        end_ev();
      }
    }

    #region レイドボス
    public partial class QuestStateRaidBoss : StateBase<QuestState>
    {
      /// <summary>
      /// Stays false until EncountProdEndEvent runs. HomeButtonEvent and NormalBattleButtonEvent do
      /// nothing while it is false.
      /// </summary>
      bool is_compleate = false;
      DeckSelectButtonCtrl dsbc;
      int deck_select_number = 0;
      static System.Action bdp;
      static System.Action bdq;

      public QuestStateRaidBoss()
      {
      }

      /// <summary>
      /// Resets the completion flag on every entry, then swaps the quest BGM for the adv06 cue of
      /// battle_before, which the initialization state loaded.
      /// </summary>
      public override void OnEnter()
      {
        Debug.Log("<color=blue> -- QuestStateRaidBoss -- </color>");

        is_compleate = false;

        //キャラの描画を変える
        AdvPlay();

        // クエストBGM停止
        GameSystem.instance.cri_manager.StopBGM(-1);
        GameSystem.instance.cri_manager.StopBGM(-1);
        // quest_bgm01 is unloaded by name, whatever sheet the initialization state loaded.
        GameSystem.instance.cri_manager.UnloadACB("quest_bgm01");
        GameSystem.instance.cri_manager.PlayBGM("battle_before", "adv06");

        MainProcConnection();

        base.OnEnter();
      }

      public override void OnExit()
      {
        base.OnExit();
      }

      /// <summary>
      /// Two paths run at once. The fade-out callback loads the enemy models, while LoadWait's
      /// callback fades back in, sets up the BP display and buttons, and plays the encounter
      /// production. The production's end callback then calls EncountProdEndEvent, either directly
      /// or after the relief popup.
      /// </summary>
      void MainProcConnection()
      {
        // UIを消す
        if (state_machine_._RaidBossComponent.raid_info.gameObject.activeSelf)
        {
          // hideUI deactivates the object only in its callback, after the hide has finished.
          state_machine_._RaidBossComponent.raid_info.GetComponent<Common.MenuUIBase>().hideUI(() =>
          {
            state_machine_._RaidBossComponent.raid_info.gameObject.SetActive(false);
          });
        }

        // enemy_data is read once and captured by the callbacks below.
        var enemy_data = state_machine_.random_event_data_.battle.enemy;

        GameSystem.instance.fade_controller.FadeOut(() =>
        {
          // The quest info is hidden only in the challenge and ex-boss states.
          if (state_machine_.IsStateChallenge() || state_machine_.IsStateExBoss())
            state_machine_._QuestInfo.GetComponent<Common.MenuUIBase>().hideUI(null);

          // Pivots and camera are reset before new enemy models are placed.
          state_machine_._QuestCharaModelLoder.ResetOtherPivotPosition();
          state_machine_._QuestCharaModelLoder.ResetChameraPosition();

          // ユーザーキャラを表示不可にする
          state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(false);

          // ボスキャラを表示する
          if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 == -1)
          {
            // One enemy (costumeId2 is -1) goes to OtherCenter. Two enemies go to OtherRight for
            // costumeId1 and OtherLeft for costumeId2. When costumeId1 is -1, no enemy model is
            // loaded.
            MasterCharacterCostumeData m_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId1];
            var w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId1];
            // The weapon is loaded before the body, and SetParts runs inside the body's callback
            // so it gets the loaded weapon from GetWeaponData.
            state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
            {
              state_machine_._QuestCharaModelLoder.LoadCharaModel(m_data, QuestCharaModelLoder.PivotType.OtherCenter, () =>
              {
                state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_data.costumeId, QuestCharaModelLoder.PivotType.OtherCenter, true);
                state_machine_.ForceUserCharaAnimation(m_data.costumeId, "battle_idle", 0.1f, null);
                state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_data.characterId);
              });
            });
          }
          else if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 != -1)
          {
            // Two-enemy case: the first enemy and its weapon go on the right.
            MasterCharacterCostumeData m_1_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId1];
            MasterCharacterWeaponsData w_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId1];
            state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_data, () =>
            {
              //右側
              state_machine_._QuestCharaModelLoder.LoadCharaModel(m_1_data, QuestCharaModelLoder.PivotType.OtherRight, () =>
              {
                state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_1_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_1_data.costumeId, QuestCharaModelLoder.PivotType.OtherRight, true);
                state_machine_.ForceUserCharaAnimation(m_1_data.costumeId, "battle_idle", 0.1f, null);

                MasterCharacterCostumeData m_2_data = GameSystem.instance.master_data_service.masterCharacterCostumes[enemy_data.costumeId2];
                MasterCharacterWeaponsData w_2_data = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy_data.weaponId2];
                // GetWeaponData takes no id, so the second weapon is loaded only after the first
                // body's SetParts has run.
                state_machine_._QuestCharaModelLoder.LoadCharaWeaponModel(w_2_data, () =>
                {
                  //左側
                  state_machine_._QuestCharaModelLoder.LoadCharaModel(m_2_data, QuestCharaModelLoder.PivotType.OtherLeft, () =>
                  {

                    state_machine_._QuestCharaModelLoder.GetOtherCharaController(m_2_data.costumeId).SetParts(state_machine_._QuestCharaModelLoder.GetWeaponData());
                    state_machine_._QuestCharaModelLoder.EnableOtherCharaModel(m_2_data.costumeId, QuestCharaModelLoder.PivotType.OtherLeft, true);
                    state_machine_.ForceUserCharaAnimation(m_2_data.costumeId, "battle_idle", 0.1f, null);
                    // With two enemies the camera is set from both character ids; with one, from a
                    // single id.
                    state_machine_._QuestCharaModelLoder.SettingCameraPosition(m_1_data.characterId, m_2_data.characterId);
                  });
                });
              });
            });
          }
        });

        state_machine_.StartCoroutine(LoadWait(() =>
        {
          GameSystem.instance.fade_controller.FadeIn();

          // The deck selection starts again from index 0 on every encounter.
          deck_select_number = 0;

          // In this state the AP panel gives way to the BP panel, and setBP refreshes it with the
          // current values.
          state_machine_._RaidBossComponent.ap_info_obj.gameObject.SetActive(false);
          state_machine_._RaidBossComponent.bp_info_obj.gameObject.SetActive(true);

          GameSystem.instance.user_parameter_.setBP(GameSystem.instance.user_parameter_.current_bp, GameSystem.instance.user_parameter_.max_bp);

          SettingButton();
          SettingTeamInfo();

          // The default is raid. Challenge is checked first, so it wins over ex boss.
          QuestEncountProd.EncountType enc_type = QuestEncountProd.EncountType.raid;
          if (state_machine_.IsStateChallenge())
          {
            enc_type = QuestEncountProd.EncountType.challenge;
          }
          else if (state_machine_.IsStateExBoss())
          {
            enc_type = QuestEncountProd.EncountType.exboss;
          }

          //エンカウント演出(ホームへ戻るボタンを押した後は演出を見せない)
          if(state_machine_.random_event_data_.eventId == 17 || state_machine_.random_event_data_.eventId == 25)
          {
            // For events 17 and 25 reached straight from the Battle scene, the home button is
            // disabled before the production. EncountProdEndEvent enables it again once the
            // popup's OK is pressed.
            if (GameSystem.instance.scene_manager.previous == SceneName.Battle)
            {
              state_machine_.HomeButtonEnable(false);

            }
          }

          state_machine_._EncountProd.gameObject.SetActive(true);

		// The first callback fills the boss info and logo. The second, the end callback, decides
		// whether the relief popup comes before EncountProdEndEvent.
		state_machine_._EncountProd.Show(enc_type, () =>
		{
			state_machine_._BattleInfo.gameObject.SetActive(true);

			// Every state other than challenge, ex boss included, uses the RaidBoss info type.
			QuestBattleInfo.BossType b_type = state_machine_.IsStateChallenge() ? QuestBattleInfo.BossType.Challenge : QuestBattleInfo.BossType.RaidBoss;

			if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 == -1)
			{
				// BossTypeSetting takes one weapon id or two, matching the number of enemies
				// loaded.
				state_machine_._BattleInfo.BossTypeSetting(enemy_data.weaponId1);
				state_machine_._BattleInfo.BossInfoSetting(b_type, enemy_data, state_machine_.random_event_data_.raid);
			}
			else if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 != -1)
			{
				state_machine_._BattleInfo.BossTypeSetting(enemy_data.weaponId1, enemy_data.weaponId2);
				state_machine_._BattleInfo.BossInfoSetting(b_type, enemy_data, state_machine_.random_event_data_.raid);
			}

              if (state_machine_.IsStateChallenge())
              {
                // Only challenge and ex boss show a logo; a plain raid shows none.
                state_machine_._RaidBossComponent.battle_logo.Show(QuestBattleLogo.BattleType.challenge);
              }
              else if (state_machine_.IsStateExBoss())
              {
                state_machine_._RaidBossComponent.battle_logo.Show(QuestBattleLogo.BattleType.exboss);
              }
            }, 
            ()=> {
              if (state_machine_.random_event_data_.eventId == 17 || state_machine_.random_event_data_.eventId == 25) //撤退戦ときの初回演出
              {
                if (GameSystem.instance.scene_manager.previous == SceneName.Battle)
                {
                  state_machine_.HomeButtonEnable(false);
                  string text = string.Format("救援要請を送りました。");
                  List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btns = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                  btns.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
                  {
                    EncountProdEndEvent();
                  }));
                  GameSystem.instance.common_popup_window.Open(text, btns);
                  // Returning here leaves EncountProdEndEvent to the popup's OK, so it is not also
                  // called directly below.
                  return;
                }
              }

              //それ以外の演出
              EncountProdEndEvent(); //演出を終わらせるメソッド
            });
        }));
      }

      /// <summary>
      /// Enables the home button and marks the production finished. For event 23 it also opens the
      /// re-challenge popup with its three button handlers and the boss info in ReChallenge mode.
      /// </summary>
      void EncountProdEndEvent() //演出を終わらせるメソッド
      {
        //エンカウント演出終了。
        state_machine_.HomeButtonEnable(true);
        is_compleate = true;

        if (state_machine_.random_event_data_.eventId == 23)
        {
          // 再挑戦ポップアップ
          QuestChallengePopup cpp = state_machine_._RaidBossComponent.challenge_popup;
          // The popup is shown first; its buttons and info are filled in afterwards.
          cpp.Show();

          // ボタン登録
          cpp.SetButtonEvent(NotChallengeButtonEvent, ChallengeButtonEvent, LegalButtonEvent);

          // 表示
          var enemy_data = state_machine_.random_event_data_.battle.enemy;

          // Same split between one and two enemies as in the battle info during the production.
          QuestBattleInfo cpp_bi = cpp.battle_info;
          if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 == -1)
          {
            cpp_bi.BossTypeSetting(enemy_data.weaponId1);
            cpp_bi.BossInfoSetting(QuestBattleInfo.BossType.ReChallenge, enemy_data, state_machine_.random_event_data_.raid);
          }
          else if (enemy_data.costumeId1 != -1 && enemy_data.costumeId2 != -1)
          {
            cpp_bi.BossTypeSetting(enemy_data.weaponId1, enemy_data.weaponId2);
            cpp_bi.BossInfoSetting(QuestBattleInfo.BossType.ReChallenge, enemy_data, state_machine_.random_event_data_.raid);
          }
        }
      }

      /// <summary>
      /// Removes all buttons before leaving for HomeMenu.
      /// </summary>
      void HomeButtonEvent()
      {
        //まだ演出が終わっていなかったら処理を終わる
        if (!is_compleate) return;

        state_machine_.PlayCommonSE("select");

        RemoveAllButton();

        //ホーム画面に戻る処理。
        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
      }

      /// <summary>
      /// The same guard as HomeButtonEvent; the buttons are removed before BattleButton is called
      /// with 0.
      /// </summary>
      void NormalBattleButtonEvent()
      {
        //まだ演出が終わっていなかったら処理を終わる
        if (!is_compleate) return;

        RemoveAllButton();

        state_machine_.PlayCommonSE("select");

        //currentの時
        BattleButton(0);
      }


    #endregion
    }
  }
}
