/*
 * Runs the partner detail screen as a sub state machine of PartnerDetail, built from the nested
 * state classes below. Initialize copies the parent's enabled characters into _characterData and
 * always starts at CharaDetailADVCheckState. That state picks a route: during the tutorial it
 * restarts BGM, dresses a fixed character and opens the present menu; a character with newFlag set
 * has the flag cleared on the server and then plays its join adventure scene; any other goes
 * through init, model load and display. The display state polls the arrow control to cycle through
 * _characterData by CharaNo, swapping the model and profile text. The nested states share the
 * outer fields through state_machine_, and buttons stay disabled while a load or transition is
 * running.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Linq;
using Adventure;

namespace CharaDetail
{
    public class CharaDetailState : SubStateMachineBase<CharaDetailState, PartnerDetail>
    {
        #region SerializeField class
        /// <summary>
        /// The three bottom buttons are wired in CharaDetailInitState to the Present, PowerUp and
        /// CostumeChange sub states, and are switched on and off together with the back button by
        /// ButtonColliderEnable.
        /// </summary>
        [SerializeField]
        private UIButton _Butotn_A;
        [SerializeField]
        private UIButton _Butotn_B;
        [SerializeField]
        private UIButton _Butotn_C;
        /// <summary>
        /// Needs a child named "Label" holding a UILabel for the profile text, and a MenuUIBase
        /// component for showUI and hideUI.
        /// </summary>
        [SerializeField]
        private GameObject _InfoWindow;
        [SerializeField]
        private GameObject _ButtonList;
        [SerializeField]
        private GameObject _BackButton;
        [SerializeField]
        private GameObject _LoadingObj;
        /// <summary>
        /// The display state reads DataCount as a signed page step and uses ArrowEnable to block
        /// taps while a model is loading.
        /// </summary>
        [SerializeField]
        private ArrowCtrl _Arrow;
        #endregion SerializeField class

        #region member class
        /// <summary>
        /// Entered first from Initialize, and again from the display state when the arrows land on
        /// a character whose newFlag is 1.
        /// </summary>
        public class CharaDetailADVCheckState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            public override void OnEnter()
			{
                Debug.Log("CharaDetailADVCheckState OnEnter");
                
                // チュートリアル時（プレイヤー名登録後）
                if ( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) {
                    // プレイヤー名登録でBGM停止しているので、開始
                    GameSystem.instance.cri_manager.LoadACB("main_bgm");
                    GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);

                    // クローディア着替え
                    state_machine_.main_state_machine_._CharaDetailModel.Initialize
                        ("claudia", "claudia_seifuku_00", "claudia_00", 
                        delegate
                        {
                            // プレゼントメニューの表示
                            state_machine_.main_state_machine_.TapControll(false);
                            // Runs only after the costume model finishes loading, because it is
                            // inside the Initialize callback; the present sub state gets the
                            // parent before Show, and Hide then hides this sub state.
                            state_machine_.main_state_machine_.SubMainStateData.GetObjectState<Present.PresentState>().SetMainStateMachine(state_machine_.main_state_machine_);
                            state_machine_.main_state_machine_.SubMainStateData.GetObjectState<Present.PresentState>().Show();
                            state_machine_.Hide();
                        });
                } else {
                    // Searches the parent's full character list, not the filtered one; the current
                    // id must be present there, or indexing t[0] throws.
                    var t = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray();

                    // With newFlag 0 the normal path starts BGM and goes to init; otherwise the
                    // flag is first cleared through the server, which leads on to the adventure
                    // scene, so no BGM is started here.
                    if (t[0].newFlag == 0) {
                        GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
                        state_machine_.SetState<CharaDetailInitState>();
                    } else {
                        state_machine_.SetState<CharaDetailOffNewFlagState>();
                    }
                }
                base.OnEnter();
			}

            public override void OnUpdate()
            {
                base.OnUpdate();
            }

			public override void OnExit()
			{
                Debug.Log("CharaDetailADVCheckState OnExit");
				base.OnExit();
			}
        }

        /// <summary>
        /// Leaves this scene for the Adventure scene, passing the character id as the scene
        /// parameter.
        /// </summary>
        public class CharaDetailADVPlayState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            public override void OnEnter()
            {
                // 女神初期化のコール
                AdventureData adv_data = new AdventureData();
				// Tells the adventure scene to come back to PartnerDetail when the script ends.
				adv_data.next_scene_name = SceneName.PartnerDetail;

                var char_id = state_machine_.main_state_machine_.GetCharacterId();
                MasterCharacterData master = GameSystem.instance.master_data_service.masterCharacters[char_id];

                // The script name comes from the character's alphabetName, so an alphabetName of
                // "claudia" gives "detail_event_newjoin_claudia".
                adv_data.script_name = "detail_event_newjoin_" + master.alphabetName;
				// Stored in the static AdventureSystem.adventure_data before NextScene, so it is
				// in place when the adventure scene starts.
				AdventureSystem.adventure_data = adv_data;

                GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, char_id);
                
                Debug.Log("CharaDetailADVPlayState OnEnter");
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                base.OnUpdate();
            }

			public override void OnExit()
			{
                Debug.Log("CharaDetailADVPlayState OnExit");
				base.OnExit();
			}
        }

        /// <summary>
        /// The steady state while the user browses; the arrows are enabled on entry and each frame
        /// checks for a page step.
        /// </summary>
        public class CharaDetailDispState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            public override void OnEnter()
			{
                // ローディング終了しているので、フレームを表示
                state_machine_._Arrow.ArrowEnable(true);

                base.OnEnter();
			}

            public override void OnUpdate()
            {
                // 矢印がタップされたので、モデルを入れ替える
                if ( state_machine_.main_state_machine_._CharaDetailModel.GetLoadFlag() == false &&
                    state_machine_._Arrow.DataCount != 0)
                {
                    state_machine_._Arrow.ArrowEnable(false);
                    state_machine_.main_state_machine_._CharaDetailModel.SetLoadFlag(true);
                    // Wraps the index once at each end: with 3 entries, CharaNo 0 plus DataCount
                    // -1 gives -1 and becomes 2, and CharaNo 2 plus 1 gives 3 and becomes 0; a
                    // step of +2 from 2 gives 4 and also becomes 0.
                    state_machine_.CharaNo += state_machine_._Arrow.DataCount;
                    if (state_machine_.CharaNo < 0)
                    {
                        state_machine_.CharaNo = state_machine_._characterData.Count - 1;
                    }
                    else if (state_machine_.CharaNo >= state_machine_._characterData.Count)
                    {
                        state_machine_.CharaNo = 0;
                    }

                    // The id is stored on the parent before the newFlag check, so ADVCheck,
                    // OffNewFlag and ADVPlay all act on the newly chosen character.
                    var id = state_machine_._characterData[state_machine_.CharaNo].characterId;  state_machine_.main_state_machine_.SetCharacterId(id);
                    // This route ends in the adventure scene or the home menu, so the arrows and
                    // load flag are not restored here.
                    if ( state_machine_._characterData[state_machine_.CharaNo].newFlag == 1 ) {
                        // 新着フラグが立っている場合、そのまま状態を変えて処理
                        state_machine_.SetState<CharaDetailADVCheckState>();
                        return;
                    }

                    // マスタデータ参照用の変数
                    MasterCharacters char_master = GameSystem.instance.master_data_service.masterCharacters;
                    MasterCharacterCostumes cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes;

                    var name = char_master[id].characterProfile;        // プロフィールテキスト取得

                    // Buttons stay disabled during the swap and are re-enabled in the ChengeModel
                    // callback along with the arrows and load flag.
                    state_machine_.ButtonColliderEnable(false);

                    // フレームが有効な時だけ動作
                    if (state_machine_.main_state_machine_._CharaDetailModel.CharaCtr != null)
                    {
                        var body = cos_master[state_machine_._characterData[state_machine_.CharaNo].costumeId].modelBody;   // モデル（胴体）取得
                        var head = cos_master[state_machine_._characterData[state_machine_.CharaNo].costumeId].modelHead;   // モデル（頭）取得

                        state_machine_.main_state_machine_._CharaDetailModel.ChengeModel
                            (
                                char_master[id].alphabetName,
                                body,
                                head,
                                delegate
                                {
                                    state_machine_._Arrow.ArrowEnable(true);
                                    state_machine_.main_state_machine_.RightStandingCharacter();
                                    state_machine_.main_state_machine_._CharaDetailModel.SetLoadFlag(false);
                                    state_machine_.ButtonColliderEnable(true);
                                }
                            );
                        // DataCount is cleared right after the swap starts so the same tap is not
                        // applied again; the profile text changes at once rather than after the
                        // load.
                        state_machine_._Arrow.DataCount = 0;
                        state_machine_._InfoWindow.transform.FindChild("Label").GetComponent<UILabel>().text = name;
                    }
                }
            }

			public override void OnExit()
			{
                Debug.Log("CharaDetailDispState OnExit");
				base.OnExit();
			}
        }

        /// <summary>
        /// Wires the buttons, shows the back button, sets the profile text, finds the current page
        /// in the filtered list and then moves straight on to CharaDetailLoadModelState.
        /// </summary>
        public class CharaDetailInitState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            public override void OnEnter()
            {
                Debug.Log("CharaDetailInitState OnEnter");
                // ボタンイベント登録
                EventDelegate.Set(state_machine_._Butotn_A.onClick, ButtonACallback);
                EventDelegate.Set(state_machine_._Butotn_B.onClick, ButtonBCallback);
                EventDelegate.Set(state_machine_._Butotn_C.onClick, ButtonCCallback);

                // 矢印設定
                state_machine_._Arrow.SetParam();

                // バックボタン
                state_machine_._BackButton.SetActive(true);

                state_machine_.ButtonColliderEnable(true);
                EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, OnBack);

                // 初期状態
                var id = state_machine_.main_state_machine_.GetCharacterId();
                MasterCharacters char_master = GameSystem.instance.master_data_service.masterCharacters;    // マスタデータ
                state_machine_._InfoWindow.transform.FindChild("Label").GetComponent<UILabel>().text = char_master[id].characterProfile;

                // Counts entries until the id matches: with filtered ids [3, 5, 8] and current id
                // 5, CharaNo stops at 1. It indexes the filtered list, so it lines up with the
                // arrow cycling.
                state_machine_.CharaNo = 0;                     // ページ番号初期化
                foreach (var data in state_machine_._characterData)
                {
                    if (data.characterId == id) break;      // 対象女神のページ番号探索
                    state_machine_.CharaNo++;
                }

                // Buttons are disabled again before the model load; the load state turns them back
                // on once the model is ready.
                state_machine_.ButtonColliderEnable(false);
                state_machine_.SetState<CharaDetailLoadModelState>();
                
                base.OnEnter();
			}

            public override void OnUpdate()
            {
                base.OnUpdate();
            }

			public override void OnExit()
			{
				Debug.Log("CharaDetailStateInitialize OnExit");
				base.OnExit();
			}

            #region Button callback
            

            /// <summary>
            /// Each button callback disables input first so a second tap cannot fire during the
            /// change, plays the select sound, gives the target sub state the parent machine before
            /// Show, and then hides this UI.
            /// </summary>
            private void ButtonACallback()
            {
                state_machine_.ButtonColliderEnable(false);
                state_machine_.main_state_machine_.SelectSE();

                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<Present.PresentState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<Present.PresentState>().Show();
                state_machine_.hideUI();
            }

            private void ButtonBCallback()
            {
                state_machine_.ButtonColliderEnable(false);
                state_machine_.main_state_machine_.SelectSE();

                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUp.PowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUp.PowerUpState>().Show();
                state_machine_.hideUI();
            }

            private void ButtonCCallback()
            {
                state_machine_.ButtonColliderEnable(false);
                state_machine_.main_state_machine_.SelectSE();

                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeChange.CostumeChangeState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeChange.CostumeChangeState>().Show();
                state_machine_.hideUI();
            }

            /// <summary>
            /// Returns to the partner list scene with the back sound, keeping input disabled while
            /// the scene changes.
            /// </summary>
            private void OnBack()
            {
                state_machine_.ButtonColliderEnable(false);
                state_machine_.main_state_machine_.BackSE();
                GameSystem.instance.scene_manager.NextScene(SceneName.PartnerList,null);
                state_machine_.hideUI();
            }
            #endregion Button callback
        }

        /// <summary>
        /// Fetches the character list from the server, stores it statically on PartnerDetail and
        /// chooses which character to open.
        /// </summary>
        public class CharaDetailListConnectState : SubStateBase<CharaDetailState, PartnerDetail>
		{
            #region member method
            private WebClient.API.characterListAPI _API;

            public override void OnEnter()
			{
                _API = new WebClient.API.characterListAPI();
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request();
                
                state_machine_._LoadingObj.SetActive(true);
				base.OnEnter();
			}

            private void Success(WebClient.API.characterListRespons responce)
            {
                // サーバから完了通知が来たら、時間から状態を算出して状態を切り替える
                PartnerDetail.CharacterData = responce.response;

                // 仲間一覧から開いた場合（ボタンマネージャかtransitionから）、引数が必要なものか判定し、値を渡す
                PartnerDetail.CharaId = 1;
                if ( GameSystem.instance.scene_manager.GetParameter<object>() != null &&
                    GameSystem.instance.scene_manager.GetParameter<int>() != 0 ) {
                    PartnerDetail.CharaId = GameSystem.instance.scene_manager.GetParameter<int>();
                }

                if (state_machine_._LoadingObj != null)
                {
                    state_machine_._LoadingObj.SetActive(false);
                }
                state_machine_.SetState<CharaDetailInitState>();
            }

            /// <summary>
            /// Clears the global loading indicator, enables input and opens the error window, whose
            /// bool result is handled by ErrorState.
            /// </summary>
            private void Error(WebClient.API.ErrorClass responce)
            {
                // ローディング廃止
                GameSystem.instance.loading_indicator.SetActive(false);
                // 入力可能にする
                GameSystem.instance.input_service.isInputEnable = true;
                // エラー処理
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }

            private void ErrorState(bool result)
            {
                // true re-enters this same state, which sends a fresh request; false gives up and
                // goes to the home menu.
                if (result)
                {
                    // リトライ、通信状態に遷移する
                    state_machine_.SetState<CharaDetailListConnectState>();
                }
                else
                {
                    // 中断、メニュー画面に戻る
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
            #endregion member method
        }

        /// <summary>
        /// Both branches end in CharaDetailDispState, the first through the model load callback and
        /// the second directly.
        /// </summary>
        public class CharaDetailLoadModelState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            #region member method
            public override void OnEnter()
			{
                #region モデルロード
                // With no model controller yet, the model is built from the character's
                // alphabetName and the costume of the current filtered entry; the callback starts
                // the idle animation, places the character and enables buttons before display
                // begins.
                if (state_machine_.main_state_machine_._CharaDetailModel.CharaCtr == null)
                {
                    //////////////////////////////////////////////////
                    // 初期表示
                    //////////////////////////////////////////////////
                    // マスタデータ参照用の変数
                    MasterCharacters char_master = GameSystem.instance.master_data_service.masterCharacters;
                    MasterCharacterCostumes cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes;

                    var name = char_master[state_machine_.main_state_machine_.GetCharacterId()].alphabetName;  // マスタデータから名称取得
                    var body = cos_master[state_machine_._characterData[state_machine_.CharaNo].costumeId].modelBody;   // モデル（胴体）取得
                    var head = cos_master[state_machine_._characterData[state_machine_.CharaNo].costumeId].modelHead;   // モデル（頭）取得

                    // 矢印を表示しない
                    state_machine_._Arrow.ArrowEnable(false);

                    // キャラ表示関連初期化
                    state_machine_.main_state_machine_._CharaDetailModel.Initialize
                        (
                            name, 
                            body,
                            head,
                            delegate
                            {
                                state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle", null);
                                state_machine_.main_state_machine_.TapControll(false);
                                state_machine_.main_state_machine_.RightStandingCharacter();
                                state_machine_.ButtonColliderEnable(true);

                                state_machine_.SetState<CharaDetailDispState>();
                            }
                        );
                }
                else
                {
                    // A model already exists here, so any arrow step left over is dropped so that
                    // display does not swap on its first frame.
                    state_machine_._Arrow.DataCount = 0;

                    state_machine_.main_state_machine_.RightStandingCharacter();
                    state_machine_.ButtonColliderEnable(true);
                    state_machine_.SetState<CharaDetailDispState>();
                }
                #endregion モデルロード

                base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("CharaDetailLoadModelState OnExit");

                // OnExit starts the scene and shows the UI, so both happen only once the model is
                // ready.
                GameSystem.instance.scene_manager.StartScene(null);
                state_machine_.showUI();
                base.OnExit();
			}
            #endregion member method
        }

        /// <summary>
        /// Asks the server to clear the current character's new flag, then moves on to the
        /// adventure scene.
        /// </summary>
        public class CharaDetailOffNewFlagState : SubStateBase<CharaDetailState, PartnerDetail>
        {
            #region member method
            private WebClient.API.characterOffNewFlagAPI _API;

            public override void OnEnter()
            {
                _API = new WebClient.API.characterOffNewFlagAPI();
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request(state_machine_.main_state_machine_.GetCharacterId());
                
                state_machine_._LoadingObj.SetActive(true);
                base.OnEnter();
            }

            private void Success(WebClient.API.characterOffNewFlagRespons responce)
            {
                state_machine_._LoadingObj.SetActive(false);

                var t = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray();
                // Zeroes newFlag on the entry found in the parent's data, so a later ADVCheck for
                // this id takes the normal path.
                t[0].newFlag = 0;

                state_machine_.SetState<CharaDetailADVPlayState>();
            }

            private void Error(WebClient.API.ErrorClass responce)
            {
                // ローディング廃止
                GameSystem.instance.loading_indicator.SetActive(false);
                // 入力可能にする
                GameSystem.instance.input_service.isInputEnable = true;
                // エラー処理
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }

            /// <summary>
            /// true retries the flag request by re-entering this state; false goes back to the home
            /// menu.
            /// </summary>
            private void ErrorState(bool result)
            {
                if (result)
                {
                    // リトライ、通信状態に遷移する
                    state_machine_.SetState<CharaDetailOffNewFlagState>();
                }
                else
                {
                    // 中断、メニュー画面に戻る
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
            #endregion member method
        }
        #endregion member class

        #region member
        /// <summary>
        /// Holds only entries with enabled == 1 and is rebuilt on every Initialize; CharaNo indexes
        /// into it, not into the parent's full list.
        /// </summary>
        private List<WebClient.Struct.Character> _characterData;
        private int CharaNo;
        #endregion member

        #region member method
        /// <summary>
        /// 表示
        /// </summary>
        public override void Show()
		{
			Debug.Log( "CharaDetailState Show()" );
			// Each Show rebuilds the filtered list and restarts the flow at
			// CharaDetailADVCheckState.
			Initialize();
		}

        public void SetMainState(PartnerDetail detail)
        {
            // 親ステートから、自分自身の親情報が必要
            SetMainStateMachine(detail);
        }

		protected override void Initialize()
		{
            Debug.Log("DState Start");
            this._characterData = new List<WebClient.Struct.Character>();

            foreach (var data in main_state_machine_.GetCharacterData()) {
                // Only an enabled value of exactly 1 is kept; any other value leaves the character
                // out of arrow browsing.
                if (data.enabled == 1)
                {
                    this._characterData.Add(data);
                }
            }
            
            SetState<CharaDetailADVCheckState>();

            base.Initialize();
		}

		protected override void Start()
		{
            base.Start();
		}

		protected override void Update()
		{
            base.Update();
		}

		protected override void OnDestroy()
		{
            base.OnDestroy();
		}

        /// <summary>
        /// Uses the MenuUIBase on each of the three panels; callers must not run it before those
        /// components exist.
        /// </summary>
        private void showUI()
        {
            _InfoWindow.GetComponent<MenuUIBase>().showUI(null);
            _ButtonList.GetComponent<MenuUIBase>().showUI(null);
            _BackButton.GetComponent<MenuUIBase>().showUI(null);
        }

        private void hideUI()
        {
            _InfoWindow.GetComponent<MenuUIBase>().hideUI(null);
            _ButtonList.GetComponent<MenuUIBase>().hideUI(null);
            _BackButton.GetComponent<MenuUIBase>().hideUI(null);
            // hideUI also hides this sub state machine, so button callbacks do not call Hide
            // themselves.
            this.Hide();
        }

        /// <summary>
        /// 下部メニューボタンの有効無効を切り替える
        /// </summary>
        /// <param name="flag">有効無効フラグ</param>
        private void ButtonColliderEnable(bool flag)
        {
            // All four controls are switched together; the back button is held as a GameObject, so
            // its UIButton is looked up here.
            _Butotn_A.GetComponent<UIButton>().isEnabled = flag;
            _Butotn_B.GetComponent<UIButton>().isEnabled = flag;
            _Butotn_C.GetComponent<UIButton>().isEnabled = flag;
            _BackButton.GetComponent<UIButton>().isEnabled = flag;
        }
        #endregion member method
    }
}
