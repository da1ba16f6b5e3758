/*
 * Drives the training select menu as a sub-state machine of TrainingSelect. Initialize picks one
 * of three paths: a tutorial path, a direct jump to the look-up screen, or a connect state that
 * fetches the character list. After the fetch, a scene parameter can send control straight to the
 * member list or character detail screen; otherwise the init state instantiates the loadable UI
 * prefabs into _ObjList, registers their MenuUIBase parts in _MoveList, wires the buttons and
 * loads the background. Once the background loads, the display state is entered, and leaving the
 * init state starts music, fades in and shows the moving UI. Each list button runs
 * onButtonSetting, then hands control to a sibling state held by the parent (Edit goes to the team
 * edit scene instead), and Hide destroys the instances an init state made so the next entry can
 * create them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Common;

using TrainingSelect_Common;
using TrainingSelect_CharaDetail;
using TrainingSelect_CostumeList;
using TrainingSelect_ItemList;
using TrainingSelect_LookUp;
using TrainingSelect_MemberList;
using TrainingSelect_Present;
using TrainingSelect_WeaponList;
using TrainingSelect_PowerUp;
using PowerUp;

namespace TrainingSelect_TrainingSelect
{
    /// <summary>
    /// Nested states reach this machine's private fields through state_machine_, and they reach the
    /// parent TrainingSelect through state_machine_.main_state_machine_.
    /// </summary>
    public class TrainingSelectState : Common.SubStateMachineBase<TrainingSelectState,TrainingSelect>
    {
        /// <summary>
        /// 本State格納用親
        /// </summary>
        [SerializeField]
        private Transform _TrainingSelectRoot = null;

        /// <summary>
        /// 新規取得のバッジ
        /// </summary>
        [SerializeField]
        private TrainingSelectBadge _newBadge = null;

        /// <summary>
        /// 上部ボタンのリスト
        /// </summary>
        [SerializeField]
        private TrainingSelect_Common.ButtonListCtrl _UpperButtonList = null;

        /// <summary>
        /// 下部ボタンのリスト
        /// </summary>
        [SerializeField]
        private TrainingSelect_Common.ButtonListCtrl _BottomButtonList = null;

        /// <summary>
        /// 前後に移動するUI
        /// </summary>
        [SerializeField]
        private List<MenuUIBase> _MoveList = null;

        /// <summary>
        /// 動的ロードオブジェクト
        /// </summary>
        [SerializeField]
        private List<GameObject> _LoadObjList = null;
        /// <summary>
        /// Holds the instances made from _LoadObjList, keyed by the prefab's name rather than the
        /// instance name, because Unity adds "(Clone)" to instance names. The keys "TitleBase" and
        /// "Home" are looked up directly, so those prefabs must be in the list. The field is null
        /// until an init state runs, and Hide empties it again.
        /// </summary>
        private Dictionary<string, GameObject> _ObjList = null;

        /// <summary>
        /// Set only after the connect state has acted on a MoveParamData redirect, so that later
        /// entries into the connect state do not redirect a second time. Initialize also checks
        /// this flag before taking the look-up path.
        /// </summary>
        private bool is_recive = false; // 遷移情報受け取り済みフラグ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TrainingSelectState()
        {
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void Hide()
        {
            // A null or empty _ObjList means no init state has run since the last cleanup, for
            // example after a redirect skipped the init state, so there is nothing to destroy.
            if (_ObjList != null && _ObjList.Count > 0)
            {
                // The loop walks _LoadObjList rather than _ObjList because entries are removed
                // from the dictionary inside the loop, and removing from a dictionary while
                // enumerating it throws.
                foreach (GameObject obj in _LoadObjList)
                {
                    // The instance's MenuUIBase is taken out of _MoveList first. Otherwise showUI
                    // and hideUI would call destroyed objects, and the list would keep growing
                    // each time an init state adds the new instances.
                    if (_ObjList[obj.name].GetComponent<MenuUIBase>())
                    {
                        _MoveList.Remove(_ObjList[obj.name].GetComponent<MenuUIBase>());
                    }

                    // The instance is read out before its key is removed so it can still be
                    // destroyed afterwards. Unity carries out the destruction at the end of the
                    // frame, not at once.
                    GameObject cacheObj = null;
                    _ObjList.TryGetValue(obj.name, out cacheObj);

                    _ObjList.Remove(obj.name);
                    GameObject.Destroy(cacheObj);
                }
            }

            base.Hide();
        }

        /// <summary>
        /// 親ステートのセット(初期代入用)
        /// </summary>
        public void SetMainState(TrainingSelect detail)
        {
            // This must run before Initialize, because Initialize and every nested state
            // dereference main_state_machine_.
            base.SetMainStateMachine(detail);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize()
        {
            // Any character model left over from another screen is removed before a path is
            // chosen, because the look-up path builds a new model.
            main_state_machine_._CharaDetailModel.DeleteModel();

            // チュートリアル
            if (main_state_machine_.isTutorial())
            {
                // Tutorial mode takes precedence, so scene parameters are ignored entirely while
                // it is active.
                SetState<TrainingSelectTutorialInitState>();
                base.Initialize();
                return;
            }

			// 他ステートからの遷移情報を拾う
			if (GameSystem.instance.scene_manager.GetParameter<System.Object>() != null && !is_recive)
			{
				// Only a MoveParamData whose isLookUp is true is handled here. Any other parameter
				// falls through to the connect state, which reads it again after the fetch.
				System.Object param = GameSystem.instance.scene_manager.GetParameter<System.Object>();
				if (param is MoveParamData)
				{
					MoveParamData moveData = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
					if (moveData.isLookUp)//ルックアップ用遷移
					{
						// The look-up path shows the loading object, stores the character id, and
						// resolves the master character and costume by the passed ids. It builds
						// the model from the character's alphabet name and the costume's body and
						// head, and shows LookUpState only once the model's callback runs.
						main_state_machine_.LoadingObjEnable(true);
						main_state_machine_.SetCharacterId(moveData.characterId);
						MasterCharacterData character = GameSystem.instance.master_data_service.masterCharacters[moveData.characterId];
						MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[moveData.costumeId];
						string alpha = character.alphabetName;
						string body = costume.modelBody;
						string face = costume.modelHead;
						main_state_machine_._CharaDetailModel.Initialize(alpha,body,face,new Action(()=>
							{
								main_state_machine_.SubMainStateData.GetObjectState<LookUpState>().SetMainStateMachine(main_state_machine_);
								main_state_machine_.SubMainStateData.GetObjectState<LookUpState>().Show();
							}));
						
						// This return skips SetState and base.Initialize, so this path makes no
						// character list request and instantiates no UI.
						return;
					}
				}
            }

            // This is the normal path: it fetches the character list before any UI exists.
            SetState<TrainingSelectConnectState>();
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

        private void showUI()
        {
            // Passes null to each MenuUIBase. The entries are the serialized ones plus any that an
            // init state added from instantiated prefabs.
            foreach (MenuUIBase ui in _MoveList)
            {
                ui.showUI(null);
            }
        }

        private void hideUI()
        {
            // This is the counterpart of showUI, and it is run by onButtonSetting before every
            // navigation.
            foreach (MenuUIBase ui in _MoveList)
            {
                ui.hideUI(null);
            }
        }

        private void onButtonSetting()
        {
            // This is the shared prelude for each navigation. It clears the back-key handler and
            // disables both button lists and the Home button so a second tap cannot start another
            // transition, then plays the select sound and hides the moving UI. It needs the "Home"
            // entry in _ObjList.
            GameSystem.instance.android_backkey.Reset();
            _UpperButtonList.SetButtonEnable(false);
            _BottomButtonList.SetButtonEnable(false);
            _ObjList["Home"].GetComponent<HomeButtonCtrl>().GetButtonCtrl.isEnabled = false;
            main_state_machine_.SelectSE ();
            hideUI();
        }

        // キャラパワー
        private void onCharaPowButton()
        {
            onButtonSetting();

            // In the tutorial this branch runs only when tutorial data exists and the step is
            // MemberList_1. It hides the tutorial overlay before leaving.
            if (main_state_machine_.GetTutorialData() != null && main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_1)
            {
                main_state_machine_.GetTutorialData().SetActive(false);
                main_state_machine_.SetTutorialNo(TrainingSelect.TutorialStep.MemberList_1);
            }

            // Hide runs before the member list is shown, so this screen's instances are destroyed
            // first. NextState Present and BackState TrainingSelect tell the parent where the
            // member list leads and where it returns to.
            Hide();
            main_state_machine_.NextState = SubStateData.TrnType.Present;
            main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
            main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().SetMainStateMachine(main_state_machine_);
            main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().Show();
        }

        // 装備
        private void onEquipButton()
        {
            onButtonSetting();

            // At tutorial step TrainingSelect_2, the step advances to MemberList_3 and the overlay
            // is hidden.
            if (main_state_machine_.GetTutorialData() != null && main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.TrainingSelect_2)
            {
                main_state_machine_.GetTutorialData().SetActive(false);
                main_state_machine_.SetTutorialNo(TrainingSelect.TutorialStep.MemberList_3);
            }

            Hide();
            // Same route as onCharaPowButton, except that the member list leads on to
            // CostumeChange.
            main_state_machine_.NextState = SubStateData.TrnType.CostumeChange;
            main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
            main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().SetMainStateMachine(main_state_machine_);
            main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().Show();
        }

        #region DestTrainingSelect

        /// <summary>
        ///   接続ステート
        /// </summary>
        public class TrainingSelectConnectState : SubStateBase<TrainingSelectState,TrainingSelect>
        {
            /// <summary>
            /// Each connect state object keeps one request object, and OnEnter reassigns its
            /// handlers before every request.
            /// </summary>
            WebClient.API.characterListAPI _API = new WebClient.API.characterListAPI();
            // アバター一覧
            public override void OnEnter()
            {
                Debug.Log("TrainingSelectConnectState Enter.");
                // The handlers are set before Request so that whichever way the response comes
                // back, it reaches Success or Error. The loading object stays visible until one of
                // them runs.
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request();
                state_machine_.main_state_machine_.LoadingObjEnable (true);
                base.OnEnter();
            }

            private void Success(WebClient.API.characterListRespons respons)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                state_machine_.main_state_machine_.LoadingObjEnable (false);
                // Removes the entry whose characterId is 25 before anything is stored, so neither
                // the full list nor the enabled list contains it.
                respons.response = respons.response.Where(p => p.characterId != 25).ToList();
                // The data is set to null before the new list is set, for both the full list and
                // the enabled list.
                state_machine_.main_state_machine_.SetCharacterData(null);
                state_machine_.main_state_machine_.SetCharacterData(respons.response);
                // The enabled list keeps the order of the response and includes only entries with
                // enabled == 1. For example, ids 1, 2, 3 with enabled 1, 0, 1 give an enabled list
                // of ids 1 and 3.
                List<WebClient.Struct.Character> new_list = new List<WebClient.Struct.Character>();
                foreach (WebClient.Struct.Character charaData in respons.response)
                {
                    if (charaData.enabled == 1)
                    {
                        new_list.Add(charaData);
                    }
                }
                state_machine_.main_state_machine_.SetEnableCharacterData(null);
                state_machine_.main_state_machine_.SetEnableCharacterData(new_list);
				// 他ステートからの遷移情報を拾う
				if (GameSystem.instance.scene_manager.GetParameter<System.Object>() != null && !state_machine_.is_recive)
				{
					// This check runs after the character data is stored, so the screen it
					// redirects to can already read that data.
					System.Object param = GameSystem.instance.scene_manager.GetParameter<System.Object>();
					if (param is MoveParamData)
					{
						MoveParamData moveData = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
						// Clearing isLookUp means a later Initialize that sees the same parameter
						// will not take the look-up path again.
						moveData.isLookUp = false;
						// NextState 10 opens the member list, which leads on to CostumeChange for
						// the given character. NextState 0 opens character detail, with both
						// NextState and BackState set to CharaDetail. Any other value falls
						// through to the normal init state.
						if(moveData.NextState == 10)
						{
							int i = moveData.characterId;
							state_machine_.main_state_machine_.NextState = SubStateData.TrnType.CostumeChange;
							state_machine_.main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
							state_machine_.main_state_machine_.SetCharacterId(i);
							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().SetMainStateMachine(state_machine_.main_state_machine_);
							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().Show();
							// Setting is_recive stops the redirect from repeating. Because the
							// init state is skipped, _ObjList stays null, and the guard in Hide
							// then skips cleanup.
							state_machine_.is_recive = true;
							return;
						}
						else if(moveData.NextState == 0)
						{
							int i = moveData.characterId;
							state_machine_.main_state_machine_.NextState = SubStateData.TrnType.CharaDetail;
							state_machine_.main_state_machine_.BackState = SubStateData.TrnType.CharaDetail;
							state_machine_.main_state_machine_.SetCharacterId(i);
							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetailState>().Show();
							state_machine_.is_recive = true;
							return;
						}
					}
				}

                // With no redirect, the init state builds and wires the menu.
                state_machine_.SetState<TrainingSelectInitState>();
            }

            private void Error(WebClient.API.ErrorClass responce)
            {
                // Input is re-enabled so that the error window can be used.
                GameSystem.instance.loading_indicator.SetActive (false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            
            private void ErrorState(bool result)
            {
                GameSystem.instance.loading_indicator.SetActive (false);
                // A true result hides the loading object and sets the connect state again, which
                // is the retry path. A false result leaves for the home menu scene.
                if (result)
                {
                    state_machine_.main_state_machine_.LoadingObjEnable (false);
                    state_machine_.SetState<TrainingSelectConnectState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
        }
        
        /// <summary>
        ///  表示ステート
        /// </summary>
        public class TrainingSelectDispState : SubStateBase<TrainingSelectState,TrainingSelect>
        {
            public override void OnEnter()
            {
                // This state only logs. Entering it is what triggers the init state's OnExit,
                // where the menu actually becomes visible.
                Debug.Log("TrainingSelectDispState Enter.");
                base.OnEnter();
            }
            
            public override void OnExit()
            {
                Debug.Log("TrainingSelectDispState Exit.");
                base.OnExit();
            }
        }
        
        /// <summary>
        ///  初期化ステート
        /// </summary>
        public class TrainingSelectInitState : SubStateBase<TrainingSelectState,TrainingSelect>
        {
            public override void OnEnter()
            {
                // Order matters here: the buttons are created first, then the prefabs are
                // instantiated, then the handlers are wired. The background is loaded last, and
                // its callback moves to the display state.
                GameSystem.instance.loading_indicator.SetActive (false);
                Debug.Log("TrainingSelectInitState Enter.");
                
                // ボタン生成
                state_machine_._UpperButtonList.Initialize();
                state_machine_._BottomButtonList.Initialize();

                // UI生成
                state_machine_._ObjList = new Dictionary<string, GameObject>();
                foreach(GameObject obj in state_machine_._LoadObjList)
                {
                    GameObject listObj = null;
                    listObj = UnityEngine.Object.Instantiate(obj) as GameObject;
                    // SetParent with one argument keeps world transforms, so the scale is reset to
                    // one afterwards. The instances start inactive.
                    listObj.transform.SetParent(state_machine_._TrainingSelectRoot);
                    listObj.transform.localScale = Vector3.one;
                    listObj.SetActive(false);
                    state_machine_._ObjList[obj.name] = listObj;
                    // Only instances that carry a MenuUIBase take part in showUI and hideUI.
                    if(state_machine_._ObjList[obj.name].GetComponent<MenuUIBase>())
                    {
                        state_machine_._MoveList.Add(state_machine_._ObjList[obj.name].GetComponent<MenuUIBase>());
                    }
                }

                // UIセットアップ
                state_machine_._ObjList["TitleBase"].GetComponent<TrainingSelect_ItemList.TitleCtrl>().SetParam("項目選択");
                // The title text is set on the "TitleBase" instance, and the new-item badge is
                // given the full character list, not just the enabled one.
                state_machine_._newBadge.SetParam(state_machine_.main_state_machine_.GetCharacterData());

                // ボタン制御
                state_machine_._UpperButtonList.onPush("Edit", onEditButton);
                state_machine_._UpperButtonList.onPush("MemberList", onMemberButton);
                state_machine_._UpperButtonList.onPush("Equip", state_machine_.onEquipButton);
                state_machine_._BottomButtonList.onPush("CharaPow", state_machine_.onCharaPowButton);
                state_machine_._BottomButtonList.onPush("Costume", onCostumeButton);
                state_machine_._BottomButtonList.onPush("Weapon", onWeaponButton);
				state_machine_._BottomButtonList.onPush("SchoolBadge", onSchoolBadge);

                // The back-key handler is reset before a new one is set, so only onBackKey
                // responds while the menu is shown.
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(onBackKey);
                state_machine_._ObjList["Home"].GetComponent<HomeButtonCtrl>().onPush(onHome);

                // アセットバンドル
                state_machine_.main_state_machine_.BGLoad("bg_classroom", ()=>{
                        // The display state is entered only after the background finishes loading,
                        // so music, fade-in and UI all wait for it.
                        state_machine_.SetState<TrainingSelectDispState>();
                });
                base.OnEnter();
            }
            
            public override void OnExit()
            {
                Debug.Log("TrainingSelectInitState Exit.");

                // Leaving the init state starts the home BGM, fades the screen in and shows every
                // MenuUIBase in _MoveList.
                GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
                GameSystem.instance.fade_controller.FadeIn();
                state_machine_.showUI();
                base.OnExit();
            }

            private void onHome()
            {
                // onHome only cleans up: it clears the back key, deletes the model and hides this
                // state, which destroys the instances. It does not change scene itself.
                GameSystem.instance.android_backkey.Reset();
                state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                state_machine_.Hide();
            }

            private void onBackKey()
            {
				// The back key runs the same cleanup as Home, then plays the select sound and
				// loads the home menu scene.
				onHome();
				GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
				GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }

            private void onEditButton()
            {
                // This button leaves for the team edit scene without calling Hide. The setting
                // records TrainingSelect as the scene to return to and uses the DEFAULT edit type.
                state_machine_.onButtonSetting();
                var setting = new TeamEditSetting();
                setting.scene_name_ = SceneName.TrainingSelect;
                setting.edit_type_ = TeamEdit.TeamEditType.DEFAULT;
                GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, setting);
            }

            // 武器強化画面
            private void onWeaponButton()
            {
                // Hide and the weapon list wait until the fade-out finishes, so the screen is
                // covered while the instances are destroyed. NextState is set to TrainingSelect,
                // and BackState keeps whatever value it already had.
                state_machine_.onButtonSetting();
                GameSystem.instance.fade_controller.FadeOut( ()=>{
                        state_machine_.Hide();
                        state_machine_.main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
                        state_machine_.main_state_machine_.SubMainStateData.GetObjectState<WeaponListState>().SetMainStateMachine(state_machine_.main_state_machine_);
                        state_machine_.main_state_machine_.SubMainStateData.GetObjectState<WeaponListState>().Show();
                    });
            }

            // 衣装強化画面
            private void onCostumeButton()
            {
                // This follows the same fade-then-hide pattern as onWeaponButton, but hands
                // control to CostumeListState.
                state_machine_.onButtonSetting();
                GameSystem.instance.fade_controller.FadeOut( ()=>{
                        state_machine_.Hide();
                        state_machine_.main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
                        state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeListState>().SetMainStateMachine(state_machine_.main_state_machine_);
                        state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeListState>().Show();
                    });
            }

			// エンブレム強化画面
			private void onSchoolBadge()
			{
				// This follows the same fade-then-hide pattern, but hands control to
				// SchoolBadgePowerUpState.
				state_machine_.onButtonSetting();
				GameSystem.instance.fade_controller.FadeOut( ()=>{
					state_machine_.Hide();
					state_machine_.main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().Show();
				});
			}

            // メンバーリスト
            private void onMemberButton()
            {
                // Unlike the fade handlers, this hides at once and opens the member list, which
                // leads on to CharaDetail and returns to TrainingSelect.
                state_machine_.onButtonSetting();
                state_machine_.Hide();
                state_machine_.main_state_machine_.NextState = SubStateData.TrnType.CharaDetail;
                state_machine_.main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<MemberListState>().Show();
            }

        }

        /// <summary>
        ///  初期化ステート
        /// </summary>
        public class TrainingSelectTutorialInitState : SubStateBase<TrainingSelectState,TrainingSelect>
        {
            public override void OnEnter()
            {
                // The tutorial builds a character list locally from master data instead of
                // requesting it, and replaces the static TrainingSelect.CharacterData with that
                // list.
                state_machine_.main_state_machine_.LoadingObjEnable(true);
                Debug.Log("TrainingSelectTutorialInitState Enter.");
                TrainingSelect.CharacterData = new List<WebClient.Struct.Character>();

                TrainingSelect.TutorialStep step = state_machine_.main_state_machine_.GetTutorialNo();
                GameObject tutorialObj = state_machine_.main_state_machine_.GetTutorialData();
                
                // UI生成
                state_machine_._ObjList = new Dictionary<string, GameObject>();
                var present_tutorialctrl = tutorialObj.GetComponent<Present_TutorialCtrl>();
                // Master ids run from 1 to length minus one, and the loop stops at the first null
                // entry. For example, a length of 6 checks ids 1 through 5.
                var int_limit = GameSystem.instance.master_data_service.masterCharacters.length;
                for ( var i = 1; i < int_limit; ++i )
                {
                    var data = GameSystem.instance.master_data_service.masterCharacters[i];
                    if (data == null ){
                        break;
                    }
                    // Only characters whose characterJoin is 1 are added. The one at index 3 is
                    // the only entry set to enabled with its initial weapon and costume, at level
                    // 2 in step TrainingSelect_2 and level 1 otherwise. The others carry only
                    // their id.
                    if (data.characterJoin == 1)
                    {
                        var character_data = new WebClient.Struct.Character ();
                        character_data.characterId = data.characterId;

                        if(i==3)
                        {
                            character_data.enabled = 1;
                            if(step == TrainingSelect.TutorialStep.TrainingSelect_2)
                            {
                                character_data.level = 2;
                            }
                            else
                            {
                                character_data.level = 1;
                            }

                            character_data.newFlag = 0;

                            character_data.weaponId = data.initWeaponId;
                            character_data.costumeId = data.initCostumeId;
                            character_data.equipCostumeId = data.initCostumeId;
                            character_data.weaponList = new WebClient.Struct.WeaponInfo[1];
                            character_data.weaponList [0] = new WebClient.Struct.WeaponInfo ();
                            character_data.weaponList [0].id = data.initWeaponId;
                            character_data.costumeList = new WebClient.Struct.CostumeInfo[1];
                            character_data.costumeList [0] = new WebClient.Struct.CostumeInfo ();
                            character_data.costumeList [0].id = data.initCostumeId;
                        }

                        TrainingSelect.CharacterData.Add(character_data);
                    }
                }

                // ボタン生成
                state_machine_._UpperButtonList.Initialize();
                state_machine_._BottomButtonList.Initialize();

                // UI生成
                foreach(GameObject obj in state_machine_._LoadObjList)
                {
                    GameObject listObj = null;
                    listObj = UnityEngine.Object.Instantiate(obj) as GameObject;
                    listObj.transform.SetParent(state_machine_._TrainingSelectRoot);
                    listObj.transform.localScale = Vector3.one;
                    listObj.SetActive(false);
                    state_machine_._ObjList[obj.name] = listObj;
                    if(state_machine_._ObjList[obj.name].GetComponent<MenuUIBase>())
                    {
                        state_machine_._MoveList.Add(state_machine_._ObjList[obj.name].GetComponent<MenuUIBase>());
                    }
                }

                // Every button is disabled first. Then only the button for the current step is
                // enabled, and the badge is hidden while the tutorial overlay is shown.
                state_machine_._UpperButtonList.SetButtonEnable(false);
                state_machine_._BottomButtonList.SetButtonEnable(false);
                state_machine_._newBadge.gameObject.SetActive(false);
                tutorialObj.SetActive(true);
                present_tutorialctrl.SetEnable(true);

                // Step MemberList_1 points the cursor and arrow at CharaPow, and step
                // TrainingSelect_2 points them at Equip. Any other step leaves every button
                // disabled.
                if (step == TrainingSelect.TutorialStep.MemberList_1)
                {
                    state_machine_._BottomButtonList.GetButtonCtrl("CharaPow").isEnabled = true;
                    state_machine_._BottomButtonList.onPush("CharaPow", state_machine_.onCharaPowButton);
                    present_tutorialctrl.SetCursorParam(new Vector3(-463, -153), 310, 204);
                    present_tutorialctrl.SetArrowParam(new Vector3(-410, -162));
                    present_tutorialctrl.play(new Vector3(114,-112), new Vector3(22,5),UITweener.Style.Loop);

                }
                else if (step == TrainingSelect.TutorialStep.TrainingSelect_2)
                {
                    state_machine_._UpperButtonList.GetButtonCtrl("Equip").isEnabled = true;
                    state_machine_._UpperButtonList.onPush("Equip", state_machine_.onEquipButton);
                    present_tutorialctrl.SetCursorParam(new Vector3(388, 81), 380, 156);
                    present_tutorialctrl.SetArrowParam(new Vector3(117,99));
                    present_tutorialctrl.play(new Vector3(140,90), new Vector3(80,165),UITweener.Style.Loop);
                }

                GameSystem.instance.android_backkey.Reset();
                // The Home button gets no handler during the tutorial, and the back key is left
                // cleared.
                state_machine_._ObjList["Home"].GetComponent<HomeButtonCtrl>().onPush(null);
                // アセットバンドル
                state_machine_.main_state_machine_.BGLoad("bg_classroom", ()=>{
                        // The loading object shown at the start of OnEnter is hidden only once the
                        // background has loaded.
                        state_machine_.main_state_machine_.LoadingObjEnable (false);
                        state_machine_.SetState<TrainingSelectDispState>();
                    });
                base.OnEnter();
            }
            
            public override void OnExit()
            {
                Debug.Log("TrainingSelectTutorialInitState Exit.");

                // This exit matches the normal init state: it starts the BGM, fades in and shows
                // the moving UI.
                GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
                GameSystem.instance.fade_controller.FadeIn();
                state_machine_.showUI();
                base.OnExit();
            }
        }

        #endregion DestTrainingSelect
    }
}
