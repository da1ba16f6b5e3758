/*
 * Runs the team edit screen as a chain of nested states on one StateMachineBase, where each state
 * moves on by calling SetState from its own callbacks. Start enters the init state, which reads
 * the scene parameter into move_param_data_. Costume, character and party data are then requested
 * in turn, and a background load leads to the main state, where the push methods act. The
 * equipment menu and the save flow run as their own state chains and either return to the main
 * state or reload the data. Flags on the outer class, such as is_restoration_, is_team_save_ and
 * the two back flags, decide branches in later states.
 */
namespace TeamEdit {
    using EquipMenu;
    using WebClient.Struct;

using System.Collections.Generic;
using UnityEngine;

        /**
	 * @brief		TeamEdit管理.
	 * @date		2017/06/14(水) 11:33:57
	 */
    public class TeamEditStateControl : StateMachineBase<TeamEditStateControl> {
        //!< チームリスト管理
        [SerializeField]
        private TeamListManager team_list_manager_; public TeamListManager team_list_manager { get { return team_list_manager_; } }
        //!< 3Dモデル管理
        [SerializeField]
        private ModelManager model_manager_; public ModelManager model_manager { get { return model_manager_; } }
        //!< BG管理
        [SerializeField]
        private BgLoader bg_loader_;
        //!< チュートリアルデータ
        [SerializeField]
        private TutorialData tutorial_data_;
        //!< チュートリアル画像システム
        [SerializeField]
        private TeamEditTutorialImageSystem tutorial_image_system_;
        //!< チュートリアル画像アンカー
        [SerializeField]
        private Transform tutorial_image_system_anchor_;
        //!< MenuUIデータリスト
        [SerializeField]
        private List<Common.MenuUIBase> menu_list_
            = new List<Common.MenuUIBase>();
        //!< その一つ前の画面に戻る
        private bool back_before_scene_;
        //!< ホーム画面に戻る
        private bool back_home_scene_;
        //!< ムーブパラメータ
        private MoveParamData move_param_data_ = new MoveParamData();
        //!< チーム編成
        private bool is_team_save_;
        //!< 復帰
        private bool is_restoration_;
        //!< 特殊効果
        private List<SpecialEffect> special_effect_ = new List<SpecialEffect>();
        /// <summary>
        /// Holds the effects from the special effects list request and from the party list
        /// response. addSpecialEffect only appends, so each request and each reload after a save
        /// adds to the same list.
        /// </summary>
        public List<SpecialEffect> special_effect {
            get {
                return special_effect_;
            }
        }
        /// <summary>
        /// True when the scene was entered with a MoveParamData parameter.
        /// TeamEditEquipMenuLoadState.OnExit sets it back to false.
        /// </summary>
        public bool is_restoration {
            get {
                return is_restoration_;
            }
        }
        /**
        * @brief      戻りボタンを押したときの処理
        */
        public void pushBack() {
            // Edit type 99 skips both the cancel sound and the unsaved-changes check and leaves
            // the scene at once. A null setting is handled like any other type.
            if (move_param_data_.team_edit_setting_ == null || move_param_data_.team_edit_setting_.edit_type_ != 99) {
                GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
                // With unsaved changes, the popup is told to return to the previous scene on OK,
                // and the scene is not left yet.
                if (team_list_manager_.check_changed_team_data == true) {
                    back_before_scene_ = true; back_home_scene_ = false; _openCheckMenu(); return;
                }
            }
            _backScene();
        }
        /**
        * @brief      ホームボタンを押したときの処理
        */
        public void pushHome() {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            // Same check as pushBack, but for every edit type. The flags send the popup's OK
            // button to _backHome.
            if (team_list_manager_.check_changed_team_data == true) {
                back_before_scene_ = false;
                back_home_scene_ = true;
                _openCheckMenu(); return;
            }
            _backHome();
        }
        /**
        * @brief      保存ボタンを押したときの処理
        */
        public void pushSave() {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            // The save state converts the current team and sends it. Its success or failure
            // decides which state follows.
            SetState<TeamEditSaveConnectionState>();
        }
        /**
        * @brief      訓練ボタンを押したときの処理
        */
        public void pushLookUp() {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            move_param_data_.isLookUp = true;
            // Outside edit type 99, the edited team is packed into party_data_.
            // TeamEditTeamDataConnectionState later needs this value, together with
            // is_restoration_, to choose TeamEditRestorationState.
            if (move_param_data_.team_edit_setting_ == null || move_param_data_.team_edit_setting_.edit_type_ != 99) {
                team_list_manager_.updateMeteoArtsFlg();
                move_param_data_.party_data_ = TeamEditUtility.convertParty(team_list_manager_.current_team_data, team_list_manager_.select_team_id, team_list_manager_.edit_team_type);
            }
            // The equipped character, weapon and costume are copied here. On restoration, the
            // character list state reads target_character_.weapon_id_ and costume_id_ to apply
            // that equipment again.
            move_param_data_.characterId = team_list_manager_.equip_item_menu_manager.getEquipCharaId;
            move_param_data_.costumeId = team_list_manager_.equip_item_menu_manager.getEquipCostumeId;
            move_param_data_.target_character_ = new PartyData.MainTeam();
            move_param_data_.target_character_.character_id_ = team_list_manager_.equip_item_menu_manager.getEquipCharaId;
            move_param_data_.target_character_.weapon_id_ = team_list_manager_.equip_item_menu_manager.getEquipWeaponId;
            move_param_data_.target_character_.costume_id_ = team_list_manager_.equip_item_menu_manager.getEquipCostumeId;
            move_param_data_.isEquipChange = team_list_manager_.equip_item_menu_manager.isChangeEquip();
            // move_param_data_ itself is passed on as the scene parameter. If a MoveParamData
            // comes back as the parameter, TeamEditInitState treats the visit as a restoration.
            GameSystem.instance.scene_manager.NextScene(SceneName.TrainingSelect, null, move_param_data_);
        }
        /**
         * @brief		装備画面を閉じたときの処理.
         * @date		2017/08/29(火) 12:40:40
         */
        public void closeEquipMenu() {
            // Leaving TeamEditEquipMenuMainState runs its OnExit, which closes the 3D model and
            // shows the team edit menu UI again.
            SetState<TeamEditMainState>();
        }
        /**
         * @brief		特殊効果リストの追加.
         * @param[in]	(List<SpecialEffect>) 追加したいリスト
         * @date		2017/09/06(水) 13:04:00
         */
        public void addSpecialEffect(List<SpecialEffect> in_add_list) {
            special_effect_.AddRange(in_add_list);
        }

        #region MonoBehaviour内の予約関数
        protected override void Start() {
            // Every visit to the screen starts from the init state, which then starts the data
            // requests.
            SetState<TeamEditInitState>();
        }
        protected override void OnDestroy() {
            // Resets two settings that the states can leave behind: input that is disabled between
            // states, and the 60 fps rate set by TeamEditLoadState.
            GameSystem.instance.input_service.isInputEnable = true;
            Application.targetFrameRate = 30;
        }
        #endregion
        /// <summary>
        /// TeamEditInitState registers this with the team list manager, so the manager can open the
        /// equipment menu itself.
        /// </summary>
        private void _openEquipMenu() {
            SetState<TeamEditEquipMenuInitState>();
        }
        /// <summary>
        /// Also registered with the team list manager. When the manager opens the popup, both back
        /// flags are false, so OK runs forcedUpdateTeam instead of leaving the scene.
        /// </summary>
        private void _openCheckMenu() {
            SetState<TeamEditCheckReverceState>();
        }
        private void _backScene() {
            // HomeMenu is used when no TeamEditSetting came in. Otherwise the setting's scene name
            // is used, and its parameter is passed on when it is not null.
            SceneName nextScene = SceneName.HomeMenu;
            if (move_param_data_.team_edit_setting_ != null)
                nextScene = move_param_data_.team_edit_setting_.scene_name_;
            System.Object nextParam = null;
            if (move_param_data_.team_edit_setting_ != null && move_param_data_.team_edit_setting_.parameter_ != null)
                nextParam = move_param_data_.team_edit_setting_.parameter_;
            GameSystem.instance.scene_manager.NextScene(nextScene, null, nextParam);
        }
        private void _backHome() {
            // The BGM is stopped before moving to the home menu. The back-to-previous path does
            // not stop it.
            GameSystem.instance.cri_manager.StopBGM(500);
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
        private void _setNextTutorial() {
            team_list_manager_.setTutorialEndAction(_tutorialEnd);
        }
        /**
         * @brief		全てのメニューUIを表示する.
         * @date		2017/07/24(月) 13:02:54
         */
        private void _enableTeamEditMenuUI() {
            // Each menu is shown with a null completion callback, so callers do not wait for the
            // show to finish.
            foreach(Common.MenuUIBase menu in menu_list_) {
                menu.showUI(null);
            }
        }
        /**
         * @brief		全てのメニューUIを非表示にする.
         * @param[in]	(System.Action) 終了時アクション
         * @date		2017/07/24(月) 13:04:07
         */
        private void _disableTeamEditMenuUI(System.Action in_callback) {
            // Hiding finishes asynchronously, so a coroutine waits for it. in_callback runs only
            // after every menu has reported that it is hidden.
            StartCoroutine(_disableTeamEditUICoroutine(in_callback));
        }
        /**
         * @brief		TeamEditメニューUIを非表示にする(Coroutine).
         * @param[in]	(System.Action) 終了時アクション
         * @return		(IEnumerator) Coroutine
         * @date		2017/07/25(火) 12:28:39
         */
        private System.Collections.IEnumerator _disableTeamEditUICoroutine(System.Action in_callback) {
            // Each completion lambda captures counter_, and the loop below checks it once per
            // frame. With three menus, the callback runs on the first frame after all three hideUI
            // callbacks have fired. With an empty list, it runs straight away.
            int counter_ = 0;
            foreach(Common.MenuUIBase tmp in menu_list_) {
                System.Action action = () => {
                    counter_++;
                };
                tmp.hideUI(action);
            }
            while(menu_list_.Count > counter_) {
                yield return null;
            }
            in_callback();
        }
        /**
         * @brief		チュートリアルを終わる.
         * @date		2017/07/24(月) 13:20:27
         */
        private void _tutorialEnd() {
            // Passes 1 as the parameter of the tutorial battle scene.
            GameSystem.instance.scene_manager.NextScene(SceneName.TutorialBattle, null, 1);
        }
        /**
         * @brief		TeamEdit EquipMenu 初期化
         * @date		2017/06/14(水) 12:40:04
         */
        public class TeamEditEquipMenuInitState : StateBase<TeamEditStateControl> {
            /// <summary>
            /// Hides all menu UI first. The next state is chosen only after every menu reports that
            /// it is hidden.
            /// </summary>
            public override void OnEnter() {
                Debug.Log("TeamEdit EquipMenu Init");
                state_machine_._disableTeamEditMenuUI(_nextState);
            }
            private void _nextState() {
                // Outside the tutorial, edit type 99 fetches the special effects list before the
                // load state. Every other case, the tutorial included, goes straight to the load
                // state.
                if (!GameSystem.instance.user_parameter_.user_data_.isTutorial() && state_machine_.move_param_data_.team_edit_setting_ != null && state_machine_.move_param_data_.team_edit_setting_.edit_type_ == 99) {
                    state_machine_.SetState<TeamEditSpecialEffectsListConnectionState>();
                } else {
                    state_machine_.SetState<TeamEditEquipMenuLoadState>();
                }
            }
        }
        /**
         * @brief		TeamEdit EquipMenu ロード
         * @date		2017/06/14(水) 12:41:50
         */
        public class TeamEditEquipMenuLoadState : StateBase<TeamEditStateControl> {
            /// <summary>
            /// Holds what _startScene runs once the scene has started. The tutorial path replaces
            /// it partway through, so the first _startScene leads to the tutorial and the second to
            /// the main equipment state.
            /// </summary>
            private System.Action next_action_;
            public override void OnEnter() {
                Debug.Log("TeamEdit EquipMenu Load");
                GameSystem.instance.loading_indicator.SetActive(true);
                // The model manager is initialized before any path that may create a character
                // model.
                state_machine_.model_manager_.initialize();
                // The tutorial and edit type 99 load the classroom background first. Other cases
                // set up the equipment menu at once.
                if (GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                    next_action_ = _tutorial;
                    _loadBG();
                } else if (state_machine_.move_param_data_.team_edit_setting_ != null) {
                    if (state_machine_.move_param_data_.team_edit_setting_.edit_type_ == 99) {
                        next_action_ = _nextState;
                        _loadBG();
                    } else {
                        next_action_ = _nextState;
                        _initEquipMenu();
                    }
                } else {
                    next_action_ = _nextState;
                    _initEquipMenu();
                }
            }
            /// <summary>
            /// Restoration happens only once, so the flag is cleared here. The equipment item menu
            /// opens as this state ends.
            /// </summary>
            public override void OnExit() {
                state_machine_.is_restoration_ = false;
                state_machine_.team_list_manager_.equip_item_menu_manager.open();
            }
            private void _loadBG() {
                // After the background loads, the tutorial sets up the tutorial equipment items.
                // Otherwise the normal equipment setup runs.
                state_machine_.bg_loader_.loadBg("bg_classroom", () => {
                    if (GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                        _tutorialCreateModel();
                    } else {
                        _initEquipMenu();
                    }
                });
            }
            private void _initEquipMenu() {
                state_machine_.team_list_manager_.initCharacterEquipData();
                state_machine_.team_list_manager_.equip_item_menu_manager.changeEquipWeaponMode();
                // setUpEquipItem calls _startScene when it finishes, and _startScene then runs
                // next_action_.
                state_machine_.team_list_manager_.equip_item_menu_manager.setUpEquipItem(_startScene);
            }
            private void _startScene() {
                // Resets the frame rate and hides the loading indicator before the scene-start
                // transition. next_action_ runs when that transition completes.
                Application.targetFrameRate = 30;
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.scene_manager.StartScene(() => {
                    next_action_();
                });
            }
            private void _nextState() {
                state_machine_.SetState<TeamEditEquipMenuMainState>();
            }
            /// <summary>
            /// Turns input back on for the tutorial adventure, played with the loaded character
            /// controller. It ends by calling _tutorialFadeIn.
            /// </summary>
            private void _tutorial() {
                GameSystem.instance.input_service.isInputEnable = true;
                state_machine_.team_list_manager_.PlayAdv(0, "tutorial_event_claudia", string.Empty, state_machine_.model_manager_.chara_controller, _tutorialFadeIn);
            }
            private void _tutorialFadeIn() {
                GameSystem.instance.fade_controller.FadeIn(0.2f, 1.0f, _tutorialDeleteModel);
            }
            private void _tutorialCreateModel() {
                state_machine_.team_list_manager_.initCharacterEquipData();
                state_machine_.team_list_manager_.equip_item_menu_manager.changeEquipWeaponMode();
                state_machine_.team_list_manager_.equip_item_menu_manager.setUpTutorialEquipItem(_startScene);
            }
            /// <summary>
            /// Tutorial trace: _loadBG, then _tutorialCreateModel, then _startScene runs _tutorial,
            /// the adventure, the fade-in and finally this method. Here the model is closed,
            /// next_action_ becomes _nextState and _initEquipMenu runs, so the second _startScene
            /// enters TeamEditEquipMenuMainState.
            /// </summary>
            private void _tutorialDeleteModel() {
                state_machine_.model_manager_.close();
                next_action_ = _nextState;
                _initEquipMenu();
            }
        }
        /**
         * @brief		TeamEdit EquipMenu メイン
         * @date		2017/06/14(水) 12:42:27
         */
        public class TeamEditEquipMenuMainState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                Debug.Log("TeamEdit EquipMenu Main");
                // In the tutorial, only the tutorial settings are applied and the Android back key
                // is not bound. Otherwise the back key calls the equipment menu's back.
                GameSystem.instance.input_service.isInputEnable = true;
                if (GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                    state_machine_.team_list_manager_.equip_item_menu_manager.setTutorialSetting();
                } else {
                    GameSystem.instance.android_backkey.SetEvent(state_machine_.team_list_manager_.equip_item_menu_manager.back);
                }
            }
            public override void OnUpdate() {
            }
            /// <summary>
            /// Undoes what OnEnter set up and closes the model before the team edit menu UI is
            /// shown again.
            /// </summary>
            public override void OnExit() {
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.model_manager_.close();
                state_machine_._enableTeamEditMenuUI();
            }
        }
        /**
         * @brief		TeamEdit 特殊効果リスト情報取得 通信
         * @date		2017/08/28(月) 11:42:32
         */
        public class TeamEditSpecialEffectsListConnectionState : StateBase<TeamEditStateControl> {
            /// <summary>
            /// The same request object is reused on each retry, and the handlers are set again
            /// before every Request.
            /// </summary>
            private WebClient.API.specialEffectsListAPI special_effect_list_ = new WebClient.API.specialEffectsListAPI();
            public override void OnEnter() {
                _connection();
            }
            private void _connection() {
                special_effect_list_.success_handler = _requestSuccess;
                special_effect_list_.failure_handler = _requestFailure;
                special_effect_list_.Request();
            }
            private void _requestSuccess(WebClient.API.specialEffectsListResponse in_response) {
                // The effects are added to the shared list before the equipment menu load starts.
                state_machine_.addSpecialEffect(in_response.responce.specialEffects);
                state_machine_.SetState<TeamEditEquipMenuLoadState>();
            }
            private void _requestFailure(WebClient.API.ErrorClass in_error) {
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.loading_indicator.SetActive(false);
                // On failure, input is turned on and the indicator hidden so the error window can
                // be used. Its callback retries the same request whatever in_result it gets.
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }
            private void _errorCallback(bool in_result) {
                GameSystem.instance.input_service.isInputEnable = false;
                // The indicator is shown again here because _connection in this state does not
                // show it.
                GameSystem.instance.loading_indicator.SetActive(true);
                _connection();
            }
        }
        /**
         * @brief		TeamEdit キャラクターリスト情報取得 通信
         * @date		2017/06/14(水) 12:405:53
         */
        public class TeamEditCharacterListConnectionState : StateBase<TeamEditStateControl> {
            private WebClient.API.characterListAPI character_list_ = new WebClient.API.characterListAPI();
            public override void OnEnter() {
                Debug.Log("TeamEdit CharaList Connection");
                // The tutorial builds its data from the local tutorial data and sends no request.
                if (GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                    _createTutorialData();
                } else {
                    _connection();
                }
            }
            private void _connection() {
                GameSystem.instance.loading_indicator.SetActive(true);
                character_list_.success_handler = _requestSuccess;
                character_list_.failure_handler = _requestFailure;
                character_list_.Request();
            }
            private void _requestSuccess(WebClient.API.characterListRespons in_response) {
                List<WebClient.Struct.Character> character_list = new List<WebClient.Struct.Character>();
                character_list = in_response.response;
                // Edit type 99 edits one character's equipment only. It picks that character,
                // opens the equipment menu and returns before the team list is set or party data
                // is requested.
                if (state_machine_.move_param_data_.team_edit_setting_ != null && state_machine_.move_param_data_.team_edit_setting_.edit_type_ == 99) {
                    state_machine_.team_list_manager_.edit_team_type = 99;
                    int tmp_char_id = 1;
                    // If equipment_character_id_ is 0 or less, the id stays 1. If it is 5, the id
                    // becomes 5. The loop keeps the last entry that matches.
                    if (state_machine_.move_param_data_.team_edit_setting_.equipment_character_id_ > 0) { tmp_char_id = state_machine_.move_param_data_.team_edit_setting_.equipment_character_id_; }
                    Character character = null;
                    foreach (WebClient.Struct.Character tmp_character in character_list) {
                        if (tmp_character.characterId == tmp_char_id) { character = tmp_character; }
                    }
                    state_machine_.team_list_manager_.equip_item_menu_manager.setEquipmentCustomizeMode();
                    state_machine_.team_list_manager_.equip_item_menu_manager.initEquipMenuSetting(tmp_char_id, character.equipWeaponId, character.equipCostumeId, character);
                    // On restoration, the weapon and costume saved in target_character_ are
                    // applied again, and the equipment window opens only after that completes.
                    if (state_machine_.is_restoration_) {
                        int tmp_equip_weapon_id = state_machine_.move_param_data_.target_character_.weapon_id_;
                        int tmp_equip_costume_id = state_machine_.move_param_data_.target_character_.costume_id_;
                        state_machine_.team_list_manager_.equip_item_menu_manager.restorationEquip(tmp_equip_weapon_id, tmp_equip_costume_id, () => {
                            _openEquipWindow();
                        });
                    } else {
                        _openEquipWindow();
                    }
                    return;
                }
                // On a restoration outside edit type 99, the menu is set up for the saved
                // characterId (1 when it is 0 or less), with updateCharacterEquipData passed in.
                // The saved equipment is restored, and the normal team data flow continues.
                if (state_machine_.is_restoration_) {
                    int tmp_char_id = 1;
                    if (state_machine_.move_param_data_.characterId > 0) { tmp_char_id = state_machine_.move_param_data_.characterId; }
                    Character character = null;
                    foreach (WebClient.Struct.Character tmp_character in character_list) {
                        if (tmp_character.characterId == tmp_char_id) { character = tmp_character; }
                    }
                    state_machine_.team_list_manager_.equip_item_menu_manager.initEquipMenuSetting(tmp_char_id, character.equipWeaponId, character.equipCostumeId, character, state_machine_.team_list_manager_.updateCharacterEquipData);
                    if (state_machine_.is_restoration_) {
                        int tmp_equip_weapon_id = state_machine_.move_param_data_.target_character_.weapon_id_;
                        int tmp_equip_costume_id = state_machine_.move_param_data_.target_character_.costume_id_;
                        state_machine_.team_list_manager_.equip_item_menu_manager.restorationEquip(tmp_equip_weapon_id, tmp_equip_costume_id, null);
                    }
                }
                // The character list is stored before the party list request, which follows.
                state_machine_.team_list_manager_.setCharacterList(character_list);
                state_machine_.SetState<TeamEditTeamDataConnectionState>();
            }
            private void _requestFailure(WebClient.API.ErrorClass in_error) {
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }
            /// <summary>
            /// No extra indicator call is needed here, because _connection shows the loading
            /// indicator itself.
            /// </summary>
            private void _errorCallback(bool in_result) {
                GameSystem.instance.input_service.isInputEnable = false;
                _connection();
            }
            private void _createTutorialData() {
                // The tutorial uses edit team type 99 and a fixed character id of 3, taken from
                // the serialized tutorial data. The message data load is given _openEquipWindow as
                // its callback.
                state_machine_.team_list_manager_.edit_team_type = 99;
                state_machine_.team_list_manager_.loadMessageData(_openEquipWindow);
                Character character = null;
                int tmp_char_id = 3;
                foreach (Character tmp_chara in state_machine_.tutorial_data_.character_list_) {
                    if (tmp_chara.characterId == tmp_char_id) { character = tmp_chara; }
                }
                // Registers _tutorialEnd, so finishing the tutorial leads to the tutorial battle
                // scene.
                state_machine_.team_list_manager_.setTutorialEndAction(state_machine_._tutorialEnd);
                state_machine_.team_list_manager_.equip_item_menu_manager.setEquipmentCustomizeMode();
                state_machine_.team_list_manager_.equip_item_menu_manager.initEquipMenuSetting(tmp_char_id, character.weaponId, character.costumeId, character);
            }
            private void _openEquipWindow() {
                state_machine_._openEquipMenu();
            }
        }
        /**
         * @brief		TeamEdit その一つ前の画面に戻る時
         * @date		2017/07/13(木) 13:01:21
         */
        public class TeamEditCheckReverceState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                // Input is turned on so the popup buttons can be pressed.
                GameSystem.instance.input_service.isInputEnable = true;
                _open();
            }
            /// <summary>
            /// Both back flags are cleared whenever this state is left. A later popup opened by the
            /// team list manager therefore starts with both flags false.
            /// </summary>
            public override void OnExit() {
                state_machine_.back_home_scene_ = false;
                state_machine_.back_before_scene_ = false;
            }
            private void _open() {
                List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btn_data = new List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                btn_data.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => {
                    // The back key binding is removed and input turned off before any scene change
                    // or state change.
                    GameSystem.instance.android_backkey.Reset();
                    GameSystem.instance.input_service.isInputEnable = false;
                    // The flags set by pushBack or pushHome decide where OK goes. With neither
                    // set, forcedUpdateTeam runs and editing continues in the main state.
                    if (state_machine_.back_before_scene_ == true) {
                        state_machine_._backScene();
                    } else if (state_machine_.back_home_scene_ == true) {
                        state_machine_._backHome();
                    } else {
                        state_machine_.team_list_manager_.forcedUpdateTeam();
                        state_machine_.SetState<TeamEditMainState>();
                    }
                }));
                // Cancel returns to the main state and changes nothing.
                btn_data.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () => {
                    state_machine_.SetState<TeamEditMainState>();
                }));
                // The message warns that the team changes will be discarded. The last argument is
                // true here, while the save-complete popup calls Open without it.
                GameSystem.instance.common_popup_window.Open("チーム情報に変更があります。\n破棄されますがよろしいですか？", btn_data, true);
            }
        }
        /**
         * @brief		TeamEdit コスチューム情報リスト取得 通信
         * @date		2017/06/14(水) 12:400:35
         */
        public class TeamEditCostumeListConnectionState : StateBase<TeamEditStateControl> {
            private WebClient.API.costumeAllListAPI costume_all_list_ = new WebClient.API.costumeAllListAPI();
            public override void OnEnter() {
                Debug.Log("TeamEdit CostumeList Connection");
                _connection();
            }
            private void _connection() {
                GameSystem.instance.loading_indicator.SetActive(true);
                costume_all_list_.success_handler = _requestSuccess;
                costume_all_list_.failure_handler = _requestFailure;
                costume_all_list_.Request();
            }
            private void _requestSuccess(WebClient.API.costumeAllListRespons in_response) {
                // Costumes are stored before the character list request, which comes next.
                state_machine_.team_list_manager_.costume_all_list = in_response.costumeList;
                state_machine_.SetState<TeamEditCharacterListConnectionState>();
            }
            private void _requestFailure(WebClient.API.ErrorClass in_error) {
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }
            private void _errorCallback(bool in_result) {
                GameSystem.instance.input_service.isInputEnable = false;
                _connection();
            }
        }
        /**
         * @brief		TeamEdit 初期化
         * @date		2017/06/14(水) 12:41:01
         */
        public class TeamEditInitState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                Debug.Log("TeamEdit Init");
                // Input stays off until a later state turns it back on, for example the main state
                // or a popup.
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.team_list_manager_.setOpenCheckReverseAction(state_machine_._openCheckMenu);
                state_machine_.team_list_manager_.setOpenEquipMenuAction(state_machine_._openEquipMenu);
                // A TeamEditSetting parameter is stored inside the existing move_param_data_. A
                // MoveParamData parameter replaces the whole object and marks the visit as a
                // restoration. Types are compared exactly, so parameters of any other type are
                // ignored.
                if (GameSystem.instance.scene_manager.GetParameter<System.Object>() != null) {
                    if (GameSystem.instance.scene_manager.GetParameter<System.Object>().GetType() == typeof(TeamEditSetting)) {
                        state_machine_.move_param_data_.team_edit_setting_ = GameSystem.instance.scene_manager.GetParameter<TeamEditSetting>();
                    }
                    if (GameSystem.instance.scene_manager.GetParameter<System.Object>().GetType() == typeof(MoveParamData)) {
                        state_machine_.move_param_data_ = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
                        state_machine_.is_restoration_ = true;
                    }
                }
                // The data requests always start with the costume list.
                state_machine_.SetState<TeamEditCostumeListConnectionState>();
            }
        }
        /**
         * @brief		TeamEdit ロード
         * @date		2017/06/14(水) 12:41:10
         */
        public class TeamEditLoadState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                Debug.Log("TeamEdit Load");
                // Runs at 60 fps while the background loads. OnExit sets 30 again.
                Application.targetFrameRate = 60;
                state_machine_.bg_loader_.loadBg("bg_sedokan_campus_courtyard_gate", _complete);
            }
            public override void OnExit() {
                state_machine_._enableTeamEditMenuUI();
                Application.targetFrameRate = 30;
            }
            private void _complete() {
                // Turns the team list back on, including after the tutorial state had turned it
                // off.
                state_machine_.team_list_manager_.setEnable(true);
                // After a save, a zero-length fade-out leads to the main state. On restoration,
                // the equipment menu opens again. Otherwise the scene-start transition runs first.
                if (state_machine_.is_team_save_) {
                    GameSystem.instance.fade_controller.FadeOut(0f, 0f, _nextState);
                } else if (state_machine_.is_restoration_) {
                    state_machine_.SetState<TeamEditEquipMenuInitState>();
                } else {
                    GameSystem.instance.scene_manager.StartScene(_nextState);
                }
            }
            private void _nextState() {
                GameSystem.instance.loading_indicator.SetActive(false);
                // The fade colour is reset to transparent white once the screen is ready.
                GameSystem.instance.fade_controller.SetColor(new Color(1, 1, 1, 0));
                state_machine_.SetState<TeamEditMainState>();
            }
        }
        /**
         * @brief		TeamEdit メイン
         * @date		2017/06/15(木) 18:22:10
         */
        public class TeamEditMainState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                // The Android back key uses the same path as the back button.
                GameSystem.instance.android_backkey.SetEvent(state_machine_.pushBack);
                GameSystem.instance.input_service.isInputEnable = true;
            }
            public override void OnExit() {
                // Turning input off while no state is active keeps taps from reaching the screen
                // during transitions.
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.input_service.isInputEnable = false;
            }
        }
        /**
         * @brief		TeamEdit 復帰状態
         * @date		2017/08/07(月) 12:56:06
         */
        public class TeamEditRestorationState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                // Rebuilds the team from party_data_ and target_character_, which were stored
                // before the scene was left, then continues with the normal load.
                state_machine_.team_list_manager_.restorationTeamData(state_machine_.move_param_data_.party_data_, state_machine_.move_param_data_.target_character_);
                _next();
            }
            private void _next() {
                state_machine_.SetState<TeamEditLoadState>();
            }
        }
        /**
         * @brief		TeamEdit 保存終了状態
         * @date		2017/07/13(木) 12:38:20
         */
        public class TeamEditSaveConnectionCompleteState : StateBase<TeamEditStateControl> {
            public override void OnEnter() {
                // The loading indicator is hidden and input turned on so the completion popup can
                // be answered.
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                _showWindow();
            }
            private void _showWindow() {
                string window_message = "チーム編成完了しました！";
                List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btn_data = new List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                btn_data.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, _pushOk));
                GameSystem.instance.common_popup_window.Open(window_message, btn_data);
            }
            /// <summary>
            /// OK deletes the team data held by the team list manager and reloads everything from
            /// the character list request. is_team_save_ tells TeamEditLoadState how to finish.
            /// </summary>
            private void _pushOk() {
                GameSystem.instance.input_service.isInputEnable = false;
                GameSystem.instance.loading_indicator.SetActive(true);
                state_machine_.team_list_manager_.deleteTeamData();
                _nextState();
            }
            private void _nextState() {
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.is_team_save_ = true;
                // The fade is set to black before the reload, so the rebuild happens behind it.
                GameSystem.instance.fade_controller.SetColor(Color.black);
                GameSystem.instance.fade_controller.FadeIn(0f, 0.5f, null);
                state_machine_.SetState<TeamEditCharacterListConnectionState>();
            }
        }
        /**
         * @brief		TeamEdit 保存通信
         * @date		2017/07/13(木) 10:39:54
         */
        public class TeamEditSaveConnectionState : StateBase<TeamEditStateControl> {
            private WebClient.Struct.Party party_ = null;
            private WebClient.API.partyCreateAPI party_create_ = new WebClient.API.partyCreateAPI();
            public override void OnEnter() {
                Debug.Log("TeamEdit Save Connection");
                state_machine_.team_list_manager_.updateMeteoArtsFlg();
                // The party is built once on entry. Its edit type comes from the setting, or 0
                // when there is none, whereas pushLookUp uses team_list_manager_.edit_team_type.
                party_ = TeamEditUtility.convertParty(state_machine_.team_list_manager_.current_team_data, state_machine_.team_list_manager_.select_team_id, state_machine_.move_param_data_.team_edit_setting_ != null ? state_machine_.move_param_data_.team_edit_setting_.edit_type_ : 0);
                _connection();
            }
            private void _connection() {
                GameSystem.instance.loading_indicator.SetActive(false);
                party_create_.success_handler = _requestSuccess;
                party_create_.failure_handler = _requestFailure;
                party_create_.Request(party_);
            }
            /// <summary>
            /// The partner is updated before the completion popup opens.
            /// </summary>
            private void _requestSuccess(WebClient.API.partyCreateRespons in_response) {
                _savePartnerData();
                state_machine_.SetState<TeamEditSaveConnectionCompleteState>();
            }
            private void _requestFailure(WebClient.API.ErrorClass in_error) {
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }
            /// <summary>
            /// Nothing is retried here. Closing the error window returns to the main state, where
            /// save can be pressed again.
            /// </summary>
            private void _errorCallback(bool in_result) {
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.SetState<TeamEditMainState>();
            }
            private void _savePartnerData() {
                // Only team id 0 updates the stored partner, and only under edit type 0 or with no
                // setting. The partner is the member at main_team_ index 1: if that member has
                // character 12 and costume 4, the partner gets characterId 12 and costumeId 4.
                if((state_machine_.move_param_data_.team_edit_setting_ == null || state_machine_.move_param_data_.team_edit_setting_.edit_type_ == 0) && state_machine_.team_list_manager_.select_team_id == 0) {
                    PartyData party_data = state_machine_.team_list_manager_.current_team_data;
                    var partner = new UserParameter.UserPartner();
                    partner.characterId = party_data.main_team_[1].character_id_;
                    partner.costumeId = party_data.main_team_[1].costume_id_;
                    GameSystem.instance.user_parameter_.partner_ = partner;
                }
            }
        }
        /**
         * @brief		TeamEdit チームデータ情報取得 通信
         * @date		2017/06/15(水) 13:06:04
         */
        public class TeamEditTeamDataConnectionState : StateBase<TeamEditStateControl> {
            /// <summary>
            /// is_tutorial_ holds the tutorialFlg from the party list response. Any non-zero value
            /// sends this state to the tutorial.
            /// </summary>
            private int is_tutorial_ = 0;
            private int team_type_ = 0;
            private WebClient.API.partyListAPI party_list_ = new WebClient.API.partyListAPI();
            public override void OnEnter() {
                Debug.Log("TeamEdit Connection");
                // The edit type is 0 without a setting. It is given to the team list manager as
                // well as to the request, so both use the same type.
                team_type_ = 0;
                if (state_machine_.move_param_data_.team_edit_setting_ != null) {
                    team_type_ = state_machine_.move_param_data_.team_edit_setting_.edit_type_;
                }
                state_machine_.team_list_manager_.edit_team_type = team_type_;
                _connection();
            }
            private void _connection() {
                GameSystem.instance.loading_indicator.SetActive(true);
                party_list_.success_handler = _requestSuccess;
                party_list_.failure_handler = _requestFailure;
                party_list_.Request(team_type_);
            }
            private void _requestSuccess(WebClient.API.partyListRespons in_response) {
                // Effects from the party list are added to any effects fetched earlier.
                state_machine_.addSpecialEffect(in_response.responce.specialEffects);
                is_tutorial_ = in_response.responce.tutorialFlg;
                _createTeamData(in_response.responce.parties);
            }
            private void _requestFailure(WebClient.API.ErrorClass in_error) {
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }
            private void _errorCallback(bool in_result) {
                GameSystem.instance.input_service.isInputEnable = false;
                GameSystem.instance.loading_indicator.SetActive(true);
                _connection();
            }
            private void _createTeamData(List<WebClient.Struct.Party> in_party) {
                state_machine_.team_list_manager_.createTeamList(in_party);
                // After the list is built, the first team (index 0) is always selected.
                state_machine_.team_list_manager_.selectTeam(0);
                GameSystem.instance.loading_indicator.SetActive(false);
                // The tutorial flag is checked before restoration. Restoration also needs
                // party_data_, which only pushLookUp sets, and only outside edit type 99.
                if(is_tutorial_ != 0) {
                    // The team list is turned off for the tutorial, and TeamEditLoadState turns it
                    // on again.
                    state_machine_.team_list_manager_.setEnable(false);
                    state_machine_.SetState<TeamEditTutorialState>();
                } else if(state_machine_.move_param_data_.party_data_ != null && state_machine_.is_restoration_) {
                    state_machine_.SetState<TeamEditRestorationState>();
                } else {
                    state_machine_.SetState<TeamEditLoadState>();
                }
            }
        }
        /**
         * @brief		TeamEdit チュートリアル
         * @date		2017/07/25(火) 12:30:03
         */
        public class TeamEditTutorialState : StateBase<TeamEditStateControl> {
            /// <summary>
            /// The tutorial images are shown in this order.
            /// </summary>
            string[] tutorial_image_name_list_ = new string[] {
                "tutorial_partner",
                "tutorial_cheer"
            };
            public override void OnEnter() {
                Debug.Log("TeamEdit Tutorial");
                // A new copy of the serialized image system is created on each entry. SetParent
                // keeps the world transform by default, so the local scale is set back to one.
                TeamEditTutorialImageSystem image_system = Instantiate(state_machine_.tutorial_image_system_) as TeamEditTutorialImageSystem;
                image_system.transform.SetParent(state_machine_.tutorial_image_system_anchor_);
                image_system.transform.localScale = Vector3.one;
                // After the images, input is turned off and the screen fades in. When the fade
                // ends, the normal load state runs.
                image_system.startTutorial(tutorial_image_name_list_, _fadein);
            }
            private void _fadein() {
                GameSystem.instance.input_service.isInputEnable = false;
                GameSystem.instance.fade_controller.FadeIn(0.5f, 1.0f, _finish);
            }
            private void _finish() {
                state_machine_.SetState<TeamEditLoadState>();
            }
        }
    }
}
