/*
 * Belongs to the quest state machine and declares the serializable groups of scene references each
 * quest event screen uses, plus static quest-tutorial progress. It also holds asset-bundle loading
 * coroutines, a once-a-second raid countdown, event-id tests, and helpers that stop quest audio
 * and switch to the adventure scene. QuestStateAPILoad drives each quest step: it takes a
 * questNextRespons handed in as a scene parameter or requests one. It then copies the response
 * into the state machine, updates AP, EXP, BP and the chance-zone timer, and opens either the
 * treasure-chest scene or the state chosen by event id. QuestStateBasic then waits for a tap on
 * the character, or goes on at once when is_skip_ is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Quest
{
    public partial class QuestState : StateMachineBase<QuestState>
    {
        /// <summary>
        /// Pairs the break-quest entry and the current-type entry taken from a quest list response.
        /// </summary>
        public class QuestSelectData
        {
            public WebClient.API.questListRespons.breakQuestData break_data_;
            public WebClient.API.questListRespons.CurrentTypeData current_data_;
        }

        //------------------------------------------------------------------
        [System.Serializable]
        public class BaseEventComponent
        {
            // タップヴィンドー
            public GameObject _TapWindow;

            // 次へすすむのサーチ画像
            public GameObject _NextSerch;

            // APウィンドウ位置
            public Transform _APWindowRoot;

            // XPウィンドウ位置
            public Transform _XpWindowRoot;
        }

        /// <summary>
        /// Scene references for talk events. event_counter_ is excluded from serialization, so it
        /// is runtime state and is never read from the inspector.
        /// </summary>
        [System.Serializable]
        public class TalkEventComponent
        {
            // メッセージウィンドウ
            public GameObject _MessageWindow;

            // イベント数表示
            public int _EventStep;

            //吹き出し用のイメージ
            public UIAtlas _UIAtlas;

            //メッセージリスト
            public List<string> _TextMessageList = new List<string>();

            //メッセージカウンター
            [System.NonSerialized]
            public int event_counter_;
        }

        /// <summary>
        /// Scene references for choice events; _ChoiceBeginTimer is 3 unless the inspector sets
        /// another value.
        /// </summary>
        [System.Serializable]
        public class ChoiceEventComponent
        {
            //選        択肢親
            public GameObject _ChoiceObj;
            //選        択肢
            public QuestChoiceWindow _ChoiceWindow;
            //メッセージウィンドウ
            public GameObject _MessageWindow;
            //Homeボタン
            public GameObject _HomeButton;
            //選択肢
            public List<UILabel> _ChoiceWindowLabelList = new List<UILabel>();
            //選択肢のメッセージ(= 受け取ったメッセージ )
            public List<string> _ChoiceMessageList = new List<string>();
            //選択肢時間
            public float _ChoiceBeginTimer = 3f;
        }

        [System.Serializable]
        public class StrokeEventComponent
        {
            // なでなでコリーダー
            public GameObject _DragStroke;
            // タップウィンドウ
            public GameObject _TapWindow;
            // メッセージウィンドウ
            public GameObject _MessageWindow;
            // Homeボタン
            public GameObject _HomeButton;
            // 指リアクションの見せる時間
            public float _EffectShowTime;
            // Camera位置
            public Transform _CameraRoot;
        }

        /// <summary>
        /// Scene references for chance-zone screens. _NextTimer carries the QuestChanceZoneTimer
        /// that QuestStateAPILoad sets and starts.
        /// </summary>
        [System.Serializable]
        public class ChanceZoneEventComponent
        {
            // ハイチャンスゾーン用のメッセージ
            public GameObject _ChanceZoneMessage;
            // Mapに戻るボタン
            public GameObject _HomeButton;
            // おまけチャンスゾーンボタン
            public GameObject _NextTimer;
            // プランボタン
            public GameObject _PlungButton;
            // サーチ帰るボタン
            public GameObject _SerchBackButton;
            public bool is_hi_chance_;
        }

        [System.Serializable]
        public class FriendRequestEventComponent
        {
            // 詳細へボタン
            public GameObject _FriendDetailButton;
            // フレンドリクエストボタン
            public GameObject _FriendRequestButton;
            // サーチ帰るボタン
            public GameObject _SerchBackButton;
            // Homeボタン
            public GameObject _HomeButton;
        }

        /// <summary>
        /// Private, unlike the talk, choice and stroke groups, so only QuestState and its nested
        /// states can use the type.
        /// </summary>
        [System.Serializable]
        private class BossEventComponent
        {
            // ボスメッセージ
            public GameObject _BossMessage;
            // ボスバトル開始ボタン
            public GameObject _BossBattleButton;
            // Homeボタン
            public GameObject _HomeButton;
            // プレイヤーチーム編成情報
            public GameObject _PlayerTeamInfo;
            // ボス出現演出起動スクリプト
            public Common.MenuUIBase _BossEncount;
            // 次の敵表示まで
            public GameObject _BossEncountAfter;
            // ボスの画像名
            public UILabel _BossName;
            // バトルに使うデータリスト保持
            public List<Battle.ServerDummy.BattleData> _BattleDataList = new List<Battle.ServerDummy.BattleData>();
            // ボスを残り表示時間
            public float _HideTime;
            // ボスの摩りガラスを切り替え
            public UISprite _BossEncountFade;
            // ボスエンカウント後使うスプライトリスト
            public List<UISprite> _BossEncountSpriteList = new List<UISprite>();
            //デッキ選択ボタン
            public GameObject _DeckSelectButton;
        }

        [System.Serializable]
        private class StageClearEventComponent
        {
            // ステージクリアーメッセージ
            public GameObject _ClearMessage;
            // 撃破残りビットマップ
            public GameObject _BossRem;
            // ステージクリア次へ進むボタン
            public GameObject _NextStageButton;
            // ステージクリア次へ進むボタン
            public GameObject _StageClearAfter;
            // ボスを残り表示時間
            public float _HideTime;
            //クエストクリア時に使うオブジェクト管理用
            public GameObject _StageClearObj;
            // 全撃破に対する必要撃破数を管理する
            public RemBossCount _RemBossCount;
        }

        [System.Serializable]
        private class ButtonConponent
        {
            // 右ボタンコリダー
            public GameObject _Right;
            // センターボタンコリダー
            public GameObject _Center;
            // 左ボタンコリダー
            public GameObject _Left;
        }

        /// <summary>
        /// References shared by raid, challenge and EX boss screens. QuestStateBasic also shows
        /// raid_info when the quest break type is 4.
        /// </summary>
        [System.Serializable]
        private class RaidBossComponent
        {
            // AP情報UI
            public GameObject ap_info_obj;
            // BP情報UI
            public GameObject bp_info_obj;
            // ホームボタン
            public GameObject home_button;
            // 救助ボタン
            public UIButton relief_button;
            // レイド残り時間UI
            public GameObject raid_time_obj;
            // レイド残り時間ラベル
            public UILabel raid_time_label;
            // レイド攻撃回数UI
            public GameObject raid_attack_num_obj;
            // レイド攻撃回数ラベル
            public UILabel raid_attack_num_label;
            // バトルの有利不利表示
            public QuestBattleLogo battle_logo;
            // 報酬ボタン
            public UIButton reward_button;
            // クエスト乱入ピックアップガシャボタン
            public UIButton center_gasha_button;
            // クエスト乱入ピックアップガシャボタン(下)
            public UIButton under_gasha_button;
            // NORMAL攻撃ボタン
            public UIButton normal_attack_button;
            // FULL攻撃ボタン
            public UIButton full_attack_button;
            // SUPER攻撃ボタン
            public UIButton super_attack_button;
            //受付ボタン
            public UIButton challenge_button;
            //受付できないボタン
            public UIButton not_challenge_button;
            //デッキ選択ボタン
            public DeckSelectButtonCtrl deck_select_button;
            //デッキ選択ボタン
            public UIButton deck_button;
            //レイド
            public QuestChallengePopup challenge_popup;
            public QuestRaidInfo raid_info;
            //救助
            public GameObject raid_content;
            //対戦相手選択ポップアップ
            public QuestReliefWindow relief_window;
            //法律関係文章ポップアップ
            public GameObject legal_popup_prefab;
        }

        // クエストチュートリアルの進行データ
        public static class CurrentQuestTutorialData
        {
            public const int model_id_ = 3;
            /// <summary>
            /// Static fields belong to no QuestState instance, so the tutorial position outlives
            /// scene changes for the running app.
            /// </summary>
            public static int current_step_;
            public static int current_index_;
            public static bool is_once_strok_;
        }
        //------------------------------------------------------------------

        //-------------------------------------------------------------------------

        // バトルキャラアイコン画像のアトラスをロードする
        private IEnumerator LoadBattleCharaIconCoroutine(System.Action end_ev)
        {
            // Set by the loader callback whether or not a bundle arrived, so the coroutine resumes
            // either way; with no bundle the atlas field is left unchanged.
            bool is_finish = false;

            GameSystem.instance.assetbundle_loader.LoadAssetBundle(
                "battle_character_icon",
                (AssetBundle ab) =>
                {
                    if(ab != null)
                    {
                        // The first asset name in the bundle is taken as the prefab that carries
                        // the UIAtlas.
                        string[] load_assets = ab.GetAllAssetNames();
                        var prefab = ab.LoadAsset<GameObject>( load_assets[0] );
                        battle_chara_icon_atlas = prefab.GetComponent<UIAtlas>();
                    }
                    is_finish = true;
                }
            );

            // WaitWhile checks every frame until the loader callback has run.
            yield return new WaitWhile(() => is_finish == false);
            Debug.Log("バトルキャラアイコンのロードが完了");
            // end_ev is invoked without a null check, unlike the clear-atlas loader, so callers
            // must pass a callback.
            end_ev();
        }

        private IEnumerator LoadCestClearAtlasCoroutine(System.Action end_ev)
        {
            bool is_finish = false;

            // The callback only marks completion; this method does not read the loaded bundle.
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(
                "quest_clear",
                (AssetBundle ab) =>
                {
                    is_finish = true;
                }
            );

            yield return new WaitWhile(() => is_finish == false);
            Debug.Log("クエストクリアAtlasのロードが完了");
            if(end_ev != null)
            {
                end_ev();
            }
        }

        private void LoadBackgroundTexture(System.Action end_ev)
        {

        }

        private IEnumerator LoadBackgroundTex(System.Action end_ev)
        {
            bool is_finish = false;

            GameSystem.instance.assetbundle_loader.LoadAssetBundle(
    "quest_clear_bg",
    (AssetBundle ab) =>
    {

    });

            yield return new WaitWhile(() => is_finish == false);

        }

        // レイドのタイマーを開始
        public void SetRaidTimer(int second)
        {
            // Started by name, which lets RaidTimerStart stop itself by the same name.
            RaidTimer = second;

            StartCoroutine("RaidTimerStart");
        }

        public void ShowRaidTimer(System.Action callback)
        {
            // The callback runs after each one-second tick of the countdown.
            raid_time_show = callback;
        }

        private IEnumerator RaidTimerStart()
        {
            if(this == null)
            {
                StopCoroutine("RaidTimerStart");
                yield return null;
            }

            // Waits a second, decrements, then calls raid_time_show, while RaidTimer is at least
            // 0. Starting from 3, callbacks see 2, 1, 0 and -1, and the loop ends at -1.
            while(RaidTimer >= 0)
            {
                yield return new WaitForSeconds(1.0f);
                RaidTimer = RaidTimer - 1;

                if(raid_time_show != null)
                {
                    raid_time_show();
                }
            }
        }

        //レイド系のイベントかどうか
        public bool IsStateRaid()
        {
            // Event ids 8 and 17 count as raid, as do the EX boss and challenge ids tested below;
            // all are raw numbers compared against random_event_data_.eventId.
            return random_event_data_.eventId == 8 || 
                   random_event_data_.eventId == 17 ||
                   IsStateExBoss() ||
                   IsStateChallenge();
        }

        //EXボスかどうか
        public bool IsStateExBoss()
        {
            // Event ids 24 and 25 count as EX boss, and ids 22 and 23 count as challenge in
            // IsStateChallenge.
            return random_event_data_.eventId == 24 ||
                random_event_data_.eventId == 25;
        }

        public bool IsStateChallenge()
        {
            return random_event_data_.eventId == 22 || 
                   random_event_data_.eventId == 23;
        }


        //MainADVを再生する
        public bool PlayMainAdv(int episode_id)
        {
            // IDが0ならADVがないから空を返す
            if(episode_id <= 0)
            {
                // Returns false before stopping any audio or changing scene, so nothing happens
                // when there is no episode.
                return false;
            }

            // Mapイベントデータを貰う
            MasterEpisodeMainData data = GameSystem.instance.master_data_service.masterEpisodeMains[ episode_id ];
            UnloadBGM();

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            // This overload always returns to QuestSelect after the adventure. The overload below
            // takes the return scene as an argument and otherwise runs the same steps.
            adventure_data.next_scene_name = SceneName.QuestSelect;
            //再生するScriptFile名代入
            adventure_data.script_name =  data.script;
            //読み込み内容を記入
            Adventure.AdventureSystem.adventure_data = adventure_data;
            //ADV再生するScene
            GameSystem.instance.scene_manager.NextScene( SceneName.Adventure, null);
            return true;
        }

        //MainADVを再生する
        public bool PlayMainAdv(int episode_id, SceneName scene_name)
        {
            // IDが0ならADVがないから空を返す
            if (episode_id <= 0)
            {
                return false;
            }

            // Mapイベントデータを貰う
            MasterEpisodeMainData data = GameSystem.instance.master_data_service.masterEpisodeMains[episode_id];
            UnloadBGM();

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            adventure_data.next_scene_name = scene_name;
            //再生するScriptFile名代入
            adventure_data.script_name = data.script;
            //読み込み内容を記入
            Adventure.AdventureSystem.adventure_data = adventure_data;
            //ADV再生するScene
            GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
            return true;
        }

        //EventADVを再生する
        public bool PlayEventAdv(int episode_id)
        {
            // IDが0ならADVがないから空を返す
            if(episode_id <= 0)
            {
                return false;
            }

            // EventADVを再生する

            // Eventイベントデータを貰う
            MasterEpisodeEventData data = GameSystem.instance.master_data_service.masterEpisodeEvent[ episode_id ];
            UnloadBGM();

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            // The event-episode overloads mirror the main ones but read the script from the event
            // episode table instead.
            adventure_data.next_scene_name = SceneName.QuestSelect;
            adventure_data.script_name = data.script;

            Adventure.AdventureSystem.adventure_data = adventure_data;
            GameSystem.instance.scene_manager.NextScene( SceneName.Adventure, null);
            return true;
        }

        public bool PlayEventAdv(int episode_id, SceneName scene_name)
        {
            // IDが0ならADVがないから空を返す
            if (episode_id <= 0)
            {
                return false;
            }

            // EventADVを再生する

            // Eventイベントデータを貰う
            MasterEpisodeEventData data = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];
            UnloadBGM();

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            adventure_data.next_scene_name = scene_name;
            adventure_data.script_name = data.script;

            Adventure.AdventureSystem.adventure_data = adventure_data;
            GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
            return true;
        }

        /// <summary>
        /// Same as the two-argument form, except param is forwarded through NextScene to the
        /// Adventure scene.
        /// </summary>
        public bool PlayEventAdv(int episode_id, SceneName scene_name , object param)
        {
            // IDが0ならADVがないから空を返す
            if (episode_id <= 0)
            {
                return false;
            }

            // EventADVを再生する

            // Eventイベントデータを貰う
            MasterEpisodeEventData data = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];
            UnloadBGM();

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            adventure_data.next_scene_name = scene_name;
            adventure_data.script_name = data.script;

            Adventure.AdventureSystem.adventure_data = adventure_data;
            GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null , param);
            return true;
        }

        public void UnloadBGM()
        {
            // Stops BGM with 500 passed to StopBGM, then unloads the quest BGM and battle SE
            // banks. Every adventure and home transition in this file calls it before changing
            // scene.
            GameSystem.instance.cri_manager.StopBGM(500);
            GameSystem.instance.cri_manager.UnloadACB("quest_bgm01");
            GameSystem.instance.cri_manager.UnloadACB("battle_se");
        }

        // 現在のステート名でアニメーションを再生する
        private void StartStateAnimation()
        {
            string state_name = name;
            // The animation gets an empty completion callback, so nothing here waits for it to
            // finish.
            StartCoroutine(CroutineAnim(state_name, () => { }));
            prev_state_name_ = name;
        }

        // ADVを再生する
        public class QuestStateADV : StateBase<QuestState>
        {
            /// <summary>
            /// Switches to the Adventure scene with Quest as the return scene; event_param is only
            /// written to the log.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateADV -- </color>");
                GameSystem.instance.cri_manager.UnloadACB("quest_bgm01");
                Debug.Log( "再生するADVは " + state_machine_.current_quest_data_.event_param + " です。");
                {
                    Adventure.AdventureData ad_data = new Adventure.AdventureData();
                    ad_data.next_scene_name = SceneName.Quest;
                    Adventure.AdventureSystem.adventure_data = ad_data;
                    GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
                }
                base.OnEnter();
            }
        }

        public class QuestStateAPILoad : StateBase<QuestState>
        {
            /// <summary>
            /// Fades in and shows the player and quest info, then gets a step response from one of
            /// three sources. A questNextRespons given as the scene parameter is used directly;
            /// otherwise the next-step request is sent, or the friend-decline request when
            /// is_friend_through_ is set.
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuestStateAPILoad --</color>");

                //フェードイン
                GameSystem.instance.fade_controller.FadeIn(() => { });

                // クエストのHP表示など表示
                state_machine_._QuestPlayerInfo.GetComponent<Common.MenuUIBase>().showUI(null);
                state_machine_._QuestInfo.GetComponent<Common.MenuUIBase>().showUI(null);

                // 起動パラメーターに受取ったレスポンスがあるか
                if(GameSystem.instance.scene_manager.GetParameter<object>() != null
                    && GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(WebClient.API.questNextRespons))
                {
                    // The parameter response is handled at once and no request is sent; Respons
                    // later uses the same test so this path never opens the treasure-chest scene.
                    Respons(GameSystem.instance.scene_manager.GetParameter<WebClient.API.questNextRespons>());
                }
                else
                {
                    // is_friend_through_ picks the friend-decline request below instead; that
                    // branch clears the flag, so a decline is sent for one entry only.
                    if(state_machine_.is_friend_through_ == false)
                    {
                        // ローディング表示
                        GameSystem.instance.loading_indicator.SetActive(true);

                        // Break types 13 and 15 use the treasure API variants, which also send the
                        // map and area ids.
                        if(state_machine_._QuestSaveDataObject.break_data_.type == 13 ||
                            state_machine_._QuestSaveDataObject.break_data_.type == 15)
                        {
                            // With is_debug_api_ set, the stored JSON string is parsed into a
                            // response instead of calling the server.
                            if(state_machine_.is_debug_api_)
                            {
                                Respons(JsonMapper.ToObject<WebClient.API.questNextRespons>(state_machine_.quest_next_debug_json_));
                            }
                            else
                            {
                                WebClient.API.treasureQuestNextAPI api = new WebClient.API.treasureQuestNextAPI();
                                // Respons and Failure both hide the loading indicator shown above.
                                api.success_handler = Respons;
                                api.failure_handler = Failure;
                                api.Request(
                                    state_machine_._QuestSaveDataObject.break_data_.type,
                                    state_machine_._QuestSaveDataObject.break_data_.stageId,
                                    state_machine_._QuestSaveDataObject.map_id_,
                                    state_machine_._QuestSaveDataObject.area_id_
                                );
                            }
                        }
                        else
                        {
                            if(state_machine_.is_debug_api_)
                            {
                                Respons(JsonMapper.ToObject<WebClient.API.questNextRespons>(state_machine_.quest_next_debug_json_));
                            }
                            else
                            {
                                WebClient.API.questNextAPI api = new WebClient.API.questNextAPI();
                                api.success_handler = Respons;
                                api.failure_handler = Failure;
                                api.Request(
                                    state_machine_._QuestSaveDataObject.break_data_.type,
                                    state_machine_._QuestSaveDataObject.break_data_.stageId
                                );
                            }
                        }
                    }
                    else
                    {
                        // フレンド辞退API送信
                        // ストローク解放後のみ使える
                        state_machine_.is_friend_through_ = false;
                        // ローディング表示
                        GameSystem.instance.loading_indicator.SetActive(true);

                        // Same type split as the normal request; the decline variants have no
                        // debug-JSON path.
                        if(state_machine_._QuestSaveDataObject.break_data_.type == 13 ||
                        state_machine_._QuestSaveDataObject.break_data_.type == 15)
                        {
                            WebClient.API.treasureCancelFriendNextAPI api = new WebClient.API.treasureCancelFriendNextAPI();
                            api.success_handler = Respons;
                            api.failure_handler = Failure;
                            api.Request(
                                state_machine_._QuestSaveDataObject.break_data_.type,
                                state_machine_._QuestSaveDataObject.break_data_.stageId,
                                state_machine_._QuestSaveDataObject.map_id_,
                                state_machine_._QuestSaveDataObject.area_id_
                            );
                        }
                        else
                        {
                            WebClient.API.cancelFriendNextAPI api = new WebClient.API.cancelFriendNextAPI();
                            api.success_handler = Respons;
                            api.failure_handler = Failure;
                            api.Request(
                                state_machine_._QuestSaveDataObject.break_data_.type,
                                state_machine_._QuestSaveDataObject.break_data_.stageId
                            );
                        }
                    }
                }
                base.OnEnter();
            }

            public override void OnExit()
            {
                base.OnExit();
            }

            // APIの正常時に通るメソッド
            private void Respons(WebClient.API.questNextRespons res)
            {
                // The response fields are copied first, because the event-id tests and the switch
                // below read them from the state machine.
                GameSystem.instance.loading_indicator.SetActive(false);

                // API内容を代入
                state_machine_.random_event_data_ = res.randomEvent;
                state_machine_.statuses_data_ = res.questStatuses;
                state_machine_.reward_data_ = res.reward;
                state_machine_.episode_list_ = res.episode;
                state_machine_.treasure_box_ = res.treasureBox;

                // True only when the response came from a request, not from the scene parameter,
                // and it holds a treasure box. So a response passed in as the parameter never
                // reopens the box scene.
                bool is_treasre_box_open = 
                     (GameSystem.instance.scene_manager.GetParameter<object>() == null
                      || GameSystem.instance.scene_manager.GetParameter<object>().GetType() != typeof(WebClient.API.questNextRespons))
                     && state_machine_.treasure_box_ != null;

                // 宝箱演出に入らない場合のみ
                // APIのエピソードリストをMAPの次データにする
                if(is_treasre_box_open == false)
                {
                    // The episode list becomes the map's next data only when no box scene follows.
                    state_machine_._QuestSaveDataObject.epi_list_ = state_machine_.episode_list_;
                }

                // チャンスゾーンの時間切れ
                QuestChanceZoneTimer chance_zone_time;
                // Event id 13 sets the chance-zone timer to 0 and opens a popup whose OK returns
                // home; the rest of this method still runs.
                if(res.randomEvent.eventId == 13) 
                {
                    chance_zone_time = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();
                    chance_zone_time.ChanceZoneTimerSetting(0);
                    ChanceZoneTimeOut();
                }
                
                //チャンスゾーン中ならタイマーを開始する処理
                if ( res.questStatuses.afterStatus.czPlay > 0 )
                {
                    // A positive czPlay means a chance zone is running. The timer restarts from
                    // the pre-step remaining time, the effect plays, and master data and turn
                    // progress use the chance-zone stage and czTurn. Otherwise they use the normal
                    // stage and turn.
                    state_machine_._ChanceZoneEventComponent._NextTimer.SetActive( true );
                    chance_zone_time = state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>();

                    chance_zone_time.ChanceZoneTimerSetting( res.questStatuses.beforeStatus.time );
                    chance_zone_time.ChanceZoneTimerStart();

                    state_machine_._QuestNadeEffect.ChanceZoneEffectInitialize();
                    state_machine_._QuestNadeEffect.PlayChanceEffect();

                    //チャンスゾーン用のOBJに合わせてデータベース切り替え
                    state_machine_.SettingMasterData( res.questStatuses.afterStatus.czStage );
                    state_machine_._QuestInfo.InitializeTurnProgress( state_machine_.statuses_data_.beforeStatus.czTurn, state_machine_.m_set_data_.turnCnt );
                }
                else
                {
                    state_machine_.SettingMasterData( res.questStatuses.afterStatus.stageId );
                    state_machine_._QuestInfo.InitializeTurnProgress( state_machine_.statuses_data_.beforeStatus.turn, state_machine_.m_set_data_.turnCnt );
                }

                // APの初期化
                GameSystem.instance.user_parameter_.setAP(state_machine_.statuses_data_.beforeStatus.ap, GameSystem.instance.user_parameter_.max_ap);

                // Converts the seconds only for the log line; the value below is computed
                // separately.
                var time = new System.TimeSpan(0, 0, 0, state_machine_.statuses_data_.afterStatus.repairTime);
                Debug.Log("<color=red> AP回復時間 : " + time.ToString() + "</color>");
                // The recovery time is reduced by the AP spent this step. With before AP 30, after
                // AP 25, an interval of 300 and repairTime 2000, used is 5, 5×300 is 1500 and
                // recover_time is 500.
                int used_ap = state_machine_.statuses_data_.beforeStatus.ap - state_machine_.statuses_data_.afterStatus.ap;
                int used_ap_time = state_machine_._UserInfo.RECOVERY_INTERVAL_AP_ * used_ap;
                int recover_time = state_machine_.statuses_data_.afterStatus.repairTime - used_ap_time;
                GameSystem.instance.user_parameter_.setApRecoverTime(recover_time);

                // EXP初期化
                GameSystem.instance.user_parameter_.setEX(state_machine_.statuses_data_.beforeStatus.exe, state_machine_.statuses_data_.beforeStatus.needExp);

                // BP is copied into the user data and the BP display only for raid-type events
                // that carry raid data.
                if(state_machine_.IsStateRaid() && res.randomEvent.raid != null)
                {
                    GameSystem.instance.user_parameter_.user_data_.bp = res.randomEvent.raid.bp;
                    GameSystem.instance.user_parameter_.user_data_.bpRecoverTime = res.randomEvent.raid.repairBpTime;
                    GameSystem.instance.user_parameter_.setBP(res.randomEvent.raid.bp, GameSystem.instance.user_parameter_.max_bp);

                    GameSystem.instance.user_parameter_.setBpRecoverTime(res.randomEvent.raid.repairBpTime);

                    // An escape time of 0 or more starts the raid countdown; a negative value
                    // leaves it unstarted.
                    if(res.randomEvent.battle.enemy.raidEscapeTime >= 0)
                    {
                        state_machine_.SetRaidTimer(res.randomEvent.battle.enemy.raidEscapeTime);
                    }
                }

                // プレイヤーのレベルを初期化
                state_machine_._UserInfo.InitializeLevel( state_machine_.statuses_data_.beforeStatus.lv );

                //タイムゾーンの残り時間を表示
                state_machine_._ChanceZoneEventComponent._NextTimer.GetComponent<QuestChanceZoneTimer>().ChanceZoneTimerSetting( res.questStatuses.beforeStatus.time );

                //宝箱ならば
                if (is_treasre_box_open)
                {
                    // 宝箱演出データ作成
                    TreasureChestOpen.SceneParameter scene_parameter = new TreasureChestOpen.SceneParameter();
                    // The box scene receives the event id, the box and the whole response, and the
                    // quest audio is released before the switch.
                    scene_parameter.event_id_ = state_machine_._QuestSaveDataObject.event_id_;
                    scene_parameter.treasure_box_ = state_machine_.treasure_box_;
                    scene_parameter.questNextRespons_ = res;

                    state_machine_.UnloadBGM();
                    //宝箱演出起動
                    GameSystem.instance.scene_manager.NextScene(SceneName.TreasureChestOpen, null, scene_parameter);
                }
                else
                {
                    // The event id picks the next state; any id not listed falls to
                    // QuestStateBasic.
                    switch((Definitions.QuestEventID) state_machine_.random_event_data_.eventId)
                    {
                        //クリア演出
                        case Definitions.QuestEventID.CLEAR_SET:
                        case Definitions.QuestEventID.CLEAR_STAGE:
                        case Definitions.QuestEventID.CLEAR_SECTION:
                        case Definitions.QuestEventID.CLEAR_CHANCE:
                        case Definitions.QuestEventID.CLEAR_TYPE_QUEST:
                            {
                                // Before the clear state, the user level moves to the post-step
                                // level, and AP is shown as the pre-step AP against that level's
                                // maximum. EXP is shown with the post-step values.
                                state_machine_._QuestFade.FadeIn(0f, null);

                                // The AP maximum comes from the level-up table at the post-step
                                // level, not the current one.
                                int maxAP = GameSystem.instance.master_data_service.masterUserLevelUps[res.questStatuses.afterStatus.lv].userActionPointMax;

                                //クリア演出に入る前にユーザーレベルを次の状態にしておく
                                GameSystem.instance.user_parameter_.user_data_.userLevel = res.questStatuses.afterStatus.lv;
                                // プレイヤーのレベルを初期化
                                state_machine_._UserInfo.InitializeLevel(GameSystem.instance.user_parameter_.user_data_.userLevel);

                                GameSystem.instance.user_parameter_.setAP(res.questStatuses.beforeStatus.ap, maxAP);
                                GameSystem.instance.user_parameter_.setEX(res.questStatuses.afterStatus.exe, res.questStatuses.afterStatus.needExp);

                                state_machine_.SetState<QuestStateStageClear>();
                            }
                            break;
                        
                        //ボスエンカウント演出
                        case Definitions.QuestEventID.S_BOSS:
                        // QuestStateBoss is entered only if preEventId is unchanged and the turn
                        // counter did not move: czTurn during a chance zone, turn otherwise. Any
                        // change goes to QuestStateBasic. For example, turn 4 before and 4 after
                        // with the same preEventId enters QuestStateBoss, while 4 then 5 enters
                        // QuestStateBasic.
                        case Definitions.QuestEventID.BOSS:
                            {
                                //ボス状態と通常状態を切り分けている
                                //チャンスゾーン中かどうか
                                if ( state_machine_.statuses_data_.beforeStatus.preEventId == state_machine_.statuses_data_.afterStatus.preEventId)
                                {
                                    if ( res.questStatuses.afterStatus.czPlay <= 0 )
                                    {
                                        //ターンが同じかどうか
                                        if( state_machine_.statuses_data_.beforeStatus.turn == state_machine_.statuses_data_.afterStatus.turn )
                                        {
                                            state_machine_.SetState<QuestStateBoss>();
                                        }
                                        else
                                        {
                                            state_machine_.SetState<QuestStateBasic>();
                                        }
                                    }
                                    else
                                    {
                                        if( state_machine_.statuses_data_.beforeStatus.czTurn == state_machine_.statuses_data_.afterStatus.czTurn )
                                        {
                                            state_machine_.SetState<QuestStateBoss>();
                                        }
                                        else
                                        {
                                            state_machine_.SetState<QuestStateBasic>();
                                        }
                                    }
                                }
                                else
                                {
                                    state_machine_.SetState<QuestStateBasic>();
                                }
                            }
                            break;

                        //ボスレイド演出
                        case Definitions.QuestEventID.RAID:
                        // Same checks as the boss case, with QuestStateRaidBoss as the target.
                        case Definitions.QuestEventID.RAID_LOSE:
                            {
                                //ボス状態と通常状態を切り分けている
                                //チャンスゾーン中かどうか
                                if ( state_machine_.statuses_data_.beforeStatus.preEventId == state_machine_.statuses_data_.afterStatus.preEventId)
                                {
                                    if ( res.questStatuses.afterStatus.czPlay <= 0  )
                                    {
                                        if( state_machine_.statuses_data_.beforeStatus.turn == state_machine_.statuses_data_.afterStatus.turn )
                                        {
                                            state_machine_.SetState<QuestStateRaidBoss>();
                                        }
                                        else
                                        {
                                            state_machine_.SetState<QuestStateBasic>();
                                        }    
                                    }
                                    else
                                    {
                                        if( state_machine_.statuses_data_.beforeStatus.czTurn == state_machine_.statuses_data_.afterStatus.czTurn )
                                        {
                                            state_machine_.SetState<QuestStateRaidBoss>();
                                        }
                                        else
                                        {
                                            state_machine_.SetState<QuestStateBasic>();
                                        }
                                    }
                                }
                                else
                                {
                                    state_machine_.SetState<QuestStateBasic>();
                                }
                            }
                            break;

                        // チャレンジ戦なのでそのままバトルへGO
                        case Definitions.QuestEventID.CHALLENGE:
                        // Challenge and EX boss ids, including their lose ids, go straight to
                        // QuestStateRaidBoss with no turn check.
                        case Definitions.QuestEventID.CHALLENGE_LOSE:
                        // EXボス戦なのでそのままバトルへGO
                        case Definitions.QuestEventID.EX_BOSS:
                        case Definitions.QuestEventID.EX_BOSS_LOSE:
                            {
                                state_machine_.SetState<QuestStateRaidBoss>();
                            }
                            break;

                        //フレンド演出
                        case Definitions.QuestEventID.FRIEND:
                            {
                                //次のターンが読まれているかどうか
                                if ( state_machine_.statuses_data_.beforeStatus.preEventId == state_machine_.statuses_data_.afterStatus.preEventId )
                                {
                                    // With an unchanged preEventId, is_friend_encount_skip_ is set
                                    // before entering the friend request state.
                                    state_machine_.is_friend_encount_skip_ = true;
                                    state_machine_.SetState<QuestStateFriendRequest>();
                                }
                                else
                                {
                                    state_machine_.SetState<QuestStateBasic>();
                                }
                            }
                            break;

                        //それ以外のケースの場合はBasicを開く
                        default:
                            {
                                state_machine_.SetState<QuestStateBasic>();
                            }
                            break;
                    }
                }
            }

            //チャンスゾーンの時間切れ処理
            private void ChanceZoneTimeOut()
            {
                // A single OK button that stops quest audio and returns to the home menu.
                var button = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                button.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK , () =>
                {
                    state_machine_.UnloadBGM();
                    GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
                }));
                GameSystem.instance.common_popup_window.Open( "このクエストは、現在プレイできません。" , button );
            }

            // APIの失敗時に通るメソッド
            private void Failure(WebClient.API.ErrorClass error)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                // Only when the error window reports true does this stop the audio and return
                // home; false leaves the state as it is.
                state_machine_.ApiErrorWindow(
                    error,
                    ( is_cone ) => {
                        if(is_cone)
                        {
                            state_machine_.UnloadBGM();
                            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                        }
                    }
                );
            }
        }

        // キャラが画面にタッチすることを求めるState
        public partial class QuestStateBasic : StateBase<QuestState>
        {
            private GameObject tap_window_;
            private UIButton tap_collider_;

            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- QuesetStateBasic -- </color>");

                state_machine_.CharaFaceAnimation( FaceAnim.Normal , MouthAnim.NormalClose);

                // Break type 4 also shows the raid info panel and fills it from the current random
                // event.
                if (state_machine_._QuestSaveDataObject.break_data_.type == 4)
                {
                    QuestRaidInfo qri = state_machine_._RaidBossComponent.raid_info;
                    qri.gameObject.SetActive(true);

                    WebClient.API.questNextRespons.randomEventData data = state_machine_.random_event_data_;

                    qri.Setting(data);
                    qri.GetComponent<Common.MenuUIBase>().showUI(null);
                }

                // Unless skipping, this shows the prompt, enables the character collider and
                // proceeds to OnNextEvent on a tap; with is_skip_ set it calls OnNextEvent at
                // once.
                if(state_machine_.is_skip_ == false)
                {
                    // タップポップアップを表示
                    tap_window_ = state_machine_._BaseEventComponent._TapWindow;
                    tap_window_.GetComponent<UILabel>().text = "女の子にタッチ！";
                    tap_window_.SetActive(true);

                    // キャラのコリダーを開く
                    state_machine_._TapCollider.SetActive(true);
                    tap_collider_ = state_machine_._TapCollider.GetComponent<UIButton>();

                    // キャラが押された時のイベントを登録
                    EventDelegate.Set(tap_collider_.onClick, OnNextEvent);
                }
                else
                {
                    OnNextEvent();
                }
                base.OnEnter();
            }

            public override void OnExit()
            {
                // is_skip_ covers a single entry, so leaving the state resets it.
                state_machine_.is_skip_ = false;
                base.OnExit();
            }
        }
    }
}
