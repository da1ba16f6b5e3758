/*
 * Runs a multi-phase badge skill-creation screen as a sub-state machine inside TrainingSelect. It
 * fetches the character's badge list and lets the player drop a base badge. The player then picks
 * one parameter type allowed by that badge's master data and spends weapons and costumes from the
 * present lists as points, up to the badge's pointLimit. Finally it posts the chosen items and
 * shows the returned skill. Initialize instantiates two prefab sets into dictionaries keyed by
 * prefab name, which the nested states look up by names such as "Home", "Back", "PresentGetWindow"
 * and "SortWindow_Single". The nested states share the outer fields directly: _StepState tells
 * SkillCreateCheckStepState which phase to route to, _usePoint and _selectParamType hold the
 * allocation, and _weaponListData/_costumeListData collect the chosen items that the confirmation
 * and request states read back.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using TrainingSelect_CharaDetail;
using TrainingSelect_Common;
using TrainingSelect_ItemList;
using TrainingSelect_Present;
using PowerUp;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    using PresentItem = TrainingSelect_Present.PresentItem;
    #region 校章生成ステート
    /// <summary>
    /// Outer state machine whose private fields and helper methods are used directly by every
    /// nested state class through state_machine_, so renaming or retyping a field here affects the
    /// states below as well.
    /// </summary>
    public class SkillCreateState : SubStateMachineBase<SkillCreateState, TrainingSelect>
    {
        #region ステートのフィールド
        /// <summary>
        /// Inspector text that SkillCreateInitState copies into _AlertMessageObj when the first
        /// phase is set up.
        /// </summary>
        [SerializeField]
        private string _AlertMessage;

        [SerializeField]
        private UILabel _AlertMessageObj;

        /// <summary>
        /// The four label/description pairs below are passed unchanged to _SecondDescription by
        /// SkillCreateSecondInitState, one pair per parameter type in ForceState order.
        /// </summary>
        [SerializeField]
        private string _AttackLabel;

        [SerializeField]
        private string _AttackDescription;

        [SerializeField]
        private string _DefenceLabel;

        [SerializeField]
        private string _DefenceDescription;

        [SerializeField]
        private string _PlanaLabel;

        [SerializeField]
        private string _PlanaDescription;

        [SerializeField]
        private string _LimitedLabel;

        [SerializeField]
        private string _LimitedDescription;

        /// <summary>
        /// Second-phase alert text, handed to _SecondDescription.SetAlertLabel.
        /// </summary>
        [SerializeField]
        private string _AlertMessage2;

        /// <summary>
        /// Filled with the four label/description pairs in SkillCreateSecondInitState.
        /// </summary>
        [SerializeField]
        private SecondDescriptionCtrl _SecondDescription;

        /// <summary>
        /// Shown by SecondShowUI and hidden again by ThirdShowUI, so the description panel is
        /// visible only while the player is choosing a parameter type.
        /// </summary>
        [SerializeField]
        private MenuUIBase _SecondDescriptionMenuUIBase;

        /// <summary>
        /// Parent for every instantiated prefab, and also set as WindowRoot of the sort window in
        /// OperSortWindow.
        /// </summary>
        [SerializeField]
        private Transform _SkillCreateRoot;

        /// <summary>
        /// Holds the SchoolBadgeGridTop used in the first phase; its dropped base badge
        /// (GetDropBondsData) drives the master badge lookups in later phases.
        /// </summary>
        [SerializeField]
        private GameObject _GridList;

        /// <summary>
        /// Carries both a TitleCtrl (title text) and a MenuUIBase (show/hide).
        /// </summary>
        [SerializeField]
        private GameObject TitleBase;

        /// <summary>
        /// OK button shared by both tutorial states; each one rebinds its onClick with
        /// EventDelegate.Set, replacing the previous handler.
        /// </summary>
        [SerializeField]
        private UIButton _TutorialOK;

        /// <summary>
        /// Prefabs instantiated in Initialize; each prefab's name becomes its key in firstObjList,
        /// so names must be unique and must match the literal keys used below.
        /// </summary>
        [SerializeField]
        private List<GameObject> _FirstLoadObjList;

        /// <summary>
        /// Inspector list that Initialize extends with the instantiated MenuUIBase components and
        /// Hide trims again; FirstHideUI hides every entry.
        /// </summary>
        [SerializeField]
        private List<MenuUIBase> firstMoveList;

        [SerializeField]
        private GameObject _InfoWindow;

        /// <summary>
        /// Holds the PresentGridTop for the third phase, where weapons and costumes are dropped to
        /// add points.
        /// </summary>
        [SerializeField]
        private GameObject _SecondGridList;

        [SerializeField]
        private GameObject _OkButton;

        [SerializeField]
        private GameObject _Sort;

        [SerializeField]
        private GameObject _Filter;

        /// <summary>
        /// Indexed by ForceState values 0 to 3 and by _selectParamType, so it needs at least four
        /// entries in Strength, Endurance, Plana, Limited order.
        /// </summary>
        [SerializeField]
        private List<ForceButtonCtrl> _ForceButtonCtrl;

        [SerializeField]
        private List<GameObject> _SecondLoadObjList;

        [SerializeField]
        private List<MenuUIBase> secondMoveList;

        /// <summary>
        /// Which list the third-phase grid shows; reset to Weapon by SkillCreateThirdInitState and
        /// switched by the tab handlers.
        /// </summary>
        private TabState _TabState;
        /// <summary>
        /// Set just before entering SkillCreateCheckStepState, which reads it to pick the next
        /// phase.
        /// </summary>
        private StepState _StepState;

        /// <summary>
        /// Instantiated clones keyed by their prefab name; the instance name would carry Unity's
        /// "(Clone)" suffix, so lookups use the prefab name.
        /// </summary>
        private Dictionary<string, GameObject> firstObjList;
        private Dictionary<string, GameObject> secondObjList;

        /// <summary>
        /// Cached first-phase grid; later phases read the dropped base badge from it.
        /// </summary>
        private SchoolBadgeGridTop _GridTop;
        /// <summary>
        /// Points allocated so far in the third phase; zeroed by SkillCreateThirdInitState and
        /// clamped to the badge's pointLimit by SkillCreateThirdDispState.
        /// </summary>
        private int _usePoint;
        /// <summary>
        /// ForceState index of the chosen parameter type; indexes _ForceButtonCtrl and is sent to
        /// the server plus one.
        /// </summary>
        private int _selectParamType;
        #endregion

        #region APIのレスポンスリスト
        /// <summary>
        /// Badge list response stored by SkillCreateApiLoadState.Success and read by
        /// SkillCreateInitState to fill the first grid.
        /// </summary>
        private WebClient.API.badgeListRespons _ResponsData;
        /// <summary>
        /// Creation result stored by SkillCreateAnimationState.Success and read by
        /// SkillCreateResultState.
        /// </summary>
        private WebClient.API.badgeSuccess2Respons _SuccessResponsData;
        #endregion

        #region フィルターデータを保持する
        /// <summary>
        /// Filter choices shown in the sort window; entry 0 is the "すべて" entry with characterId -1,
        /// and each later entry names one character.
        /// </summary>
        private List<FilterData> _FilterList;

        /// <summary>
        /// Indices into _FilterList for each tab; both start at 0, the characterId -1 entry.
        /// </summary>
        private int _weaponFilterNo;
        private int _costumeFilterNo;
        #endregion

        /// <summary>
        /// Set by onSort (true) or onFilter (false) so SkillCreateThirdDispState knows whether the
        /// sort window's result is a sort index or a filter index.
        /// </summary>
        private bool isSort;
        /// <summary>
        /// Set true by the third phase's Home handler and false by onBack;
        /// SkillCreateBackAlertState's OK reads it to choose between leaving to the home menu and
        /// returning to phase two.
        /// </summary>
        private bool isHome;

        /// <summary>
        /// Order matters: the values index _ForceButtonCtrl, and the request sends value+1, so
        /// Strength goes as 1 and Limited as 4.
        /// </summary>
        private enum ForceState
        {
            Strength,
            Endurance,
            Plana,
            Limited,
        }

        private enum TabState
        {
            Weapon,
            Costume,
        }

        private enum StepState
        {
            StepOne,
            StepTwo,
            StepThree,
        }

        #region プレゼントカテゴリの情報を持つオブジェクト
        /// <summary>
        /// Present loaders; the list-load states replace them with fresh instances and poll
        /// IsResult, and the third phase reads their ResponseData lists.
        /// </summary>
        private PresentApiLoadCostume _costumeData = new PresentApiLoadCostume();
        private PresentApiLoadWeapon _weaponData = new PresentApiLoadWeapon();

        /// <summary>
        /// Items the player has chosen in the third phase; recreated empty by
        /// SkillCreateThirdInitState and read by the alert and request states.
        /// </summary>
        private List<PresentGridTop.CostumeListData> _costumeListData = new List<PresentGridTop.CostumeListData>();
        private List<PresentGridTop.WeaponListData> _weaponListData = new List<PresentGridTop.WeaponListData>();

        /// <summary>
        /// Current sort index per tab, starting at 2; used both as an index into the sort label
        /// lists and cast to the sort type enums.
        /// </summary>
        private int _weaponSortNo = 2;
        private int _costumeSortNo = 2;

        /// <summary>
        /// Provides the sort labels and the sorted, filtered lists fed to the third-phase grid.
        /// </summary>
        private SkillCreateSort _sortData = new SkillCreateSort();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SkillCreateState()
        {
            
        }
        #endregion

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Tears down what Initialize created: each instantiated clone is destroyed and its
        /// MenuUIBase is removed from the move list so the serialized lists hold no destroyed
        /// components before the next Initialize adds to them again.
        /// </summary>
        public override void Hide()
        {
            //ロードしているものを削除していく
            foreach(GameObject obj in _FirstLoadObjList)
            {
                // The prefab is checked for a MenuUIBase, but the component removed is the one on
                // the stored clone.
                if (obj.GetComponent<MenuUIBase>()) firstMoveList.Remove(firstObjList[obj.name].GetComponent<MenuUIBase>());
                GameObject deleteObj = null;
                // TryGetValue leaves deleteObj null when no clone is stored under that name, and
                // the null check below then skips Destroy.
                firstObjList.TryGetValue(obj.name, out deleteObj);
                firstObjList.Remove(obj.name);
                if (deleteObj != null) UnityEngine.Object.Destroy(deleteObj);
            }

            foreach (GameObject obj in _SecondLoadObjList)
            {
                if (obj.GetComponent<MenuUIBase>()) secondMoveList.Remove(secondObjList[obj.name].GetComponent<MenuUIBase>());
                GameObject deleteObj = null;
                secondObjList.TryGetValue(obj.name, out deleteObj);
                secondObjList.Remove(obj.name);
                if (deleteObj != null) UnityEngine.Object.Destroy(deleteObj);
            }

            // The title is not among the instantiated objects, so it is hidden separately.
            TitleBase.GetComponent<MenuUIBase>().hideUI();

            base.Hide();
        }

        /// <summary>
        /// Sets up the screen in order: cache the first grid and create its pool, instantiate both
        /// prefab sets hidden, build a first filter list, reset the back key, then enter
        /// SkillCreateApiLoadState before calling the base.
        /// </summary>
        protected override void Initialize()
        {
            Debug.Log("CostumePowerUpState Start");
            Debug.Log(this.main_state_machine_.skillTargetId);
            _GridTop = this._GridList.GetComponent<SchoolBadgeGridTop>();

            _GridTop.CreatePoolData();

            firstObjList = new Dictionary<string, GameObject>();
            secondObjList = new Dictionary<string, GameObject>();

            //ロードすると同時に非アクティブ化しておく
            foreach (GameObject obj in _FirstLoadObjList)
            {
                // Clones the prefab, parents it under the screen root and resets the scale to one
                // so the parent's scale is not applied on top of it.
                GameObject compObj = null;
                compObj = UnityEngine.Object.Instantiate(obj);
                compObj.transform.SetParent(_SkillCreateRoot);
                compObj.transform.localScale = Vector3.one;
                // A later prefab with the same name overwrites the earlier clone's entry.
                this.firstObjList[obj.name] = compObj;
                // Clones start hidden; each phase shows its own objects through the show helpers.
                this.firstObjList[obj.name].SetActive(false);
                // Only clones that carry a MenuUIBase join firstMoveList, so FirstHideUI can
                // animate them out together.
                if (compObj.GetComponent<MenuUIBase>()) this.firstMoveList.Add(firstObjList[obj.name].GetComponent<MenuUIBase>());
            }

            foreach (GameObject obj in _SecondLoadObjList)
            {
                GameObject compObj = null;
                compObj = UnityEngine.Object.Instantiate(obj);
                compObj.transform.SetParent(_SkillCreateRoot);
                compObj.transform.localScale = Vector3.one;
                // Second-phase clones are kept apart so SecondShowUI/SecondHideUI affect only
                // them.
                this.secondObjList[obj.name] = compObj;
                this.secondObjList[obj.name].SetActive(false);
                if (compObj.GetComponent<MenuUIBase>()) this.secondMoveList.Add(secondObjList[obj.name].GetComponent<MenuUIBase>());
            }

            //マスターデータを取得する
            MasterCharacters masterChara = GameSystem.instance.master_data_service.masterCharacters;


            // Entry 0 is the characterId -1 entry; one entry per enabled character follows, named
            // from master data. SkillCreateThirdInitState rebuilds this list before the third
            // phase.
            _FilterList = new List<FilterData>();
            FilterData noFilter = new FilterData();
            noFilter.characterId = -1;
            noFilter.name = "すべて";
            _FilterList.Add(noFilter);
            foreach (Character character in this.main_state_machine_.GetEnableCharacterData())
            {
                FilterData filter = new FilterData();
                filter.characterId = character.characterId;
                filter.name = masterChara[character.characterId].characterFirstName;
                _FilterList.Add(filter);
            }

            // Clears any back-key action left from the previous screen before the first sub-state
            // runs.
            GameSystem.instance.android_backkey.Reset();

            // The first phase begins with the badge list request.
            this.SetState<SkillCreateApiLoadState>();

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

        #region ポップアップ呼び出し用
        /// <summary>
        /// Opens the shared popup with an OK button and, only when _cancelAction is given, a Cancel
        /// button; SkillCreateResultState passes no cancel action and so gets a single OK button.
        /// </summary>
        private void SetCommonPopUp(
            Transform _windowTrans,
            Action _okAction,
            Action _cancelAction = null
        )
        {
            // Each action is wrapped in a lambda to fit the popup's EventDelegate.Callback type.
            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>
                windowList =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            windowList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.OK, () =>
                    {
                        _okAction();
                    }));
            if (_cancelAction != null)
            {
                windowList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.Cancel, () =>
                    {
                        _cancelAction();
                    }));

            }

            GameSystem.instance.common_popup_window.Open(_windowTrans, windowList);
        }
        #endregion

        #region UIの表示切り替え
        /// <summary>
        /// Shows the first-phase grid, its Home and Back clones and the title.
        /// </summary>
        private void FirstShowUI()
        {
            _GridList.GetComponent<MenuUIBase>().showUI();
            firstObjList["Home"].GetComponent<MenuUIBase>().showUI();
            firstObjList["Back"].GetComponent<MenuUIBase>().showUI();
            TitleBase.GetComponent<MenuUIBase>().showUI();
        }

        /// <summary>
        /// Hides the first grid and every MenuUIBase in firstMoveList, which includes the
        /// first-phase Home and Back clones.
        /// </summary>
        private void FirstHideUI()
        {
            _GridList.GetComponent<MenuUIBase>().hideUI();
            foreach (MenuUIBase ui in firstMoveList)
            {
                ui.hideUI();
            }
        }

        /// <summary>
        /// Shows the parameter description panel and every second-phase MenuUIBase.
        /// </summary>
        private void SecondShowUI()
        {
            _SecondDescriptionMenuUIBase.showUI();

            foreach (MenuUIBase ui in secondMoveList)
            {
                ui.showUI();
            }

        }

        /// <summary>
        /// Leaves _SecondDescriptionMenuUIBase visible; callers hide it separately where needed.
        /// </summary>
        private void SecondHideUI()
        {
            foreach (MenuUIBase ui in secondMoveList)
            {
                ui.hideUI();
            }
        }

        /// <summary>
        /// Switches from the description panel to the item grid with OK, Sort and Filter.
        /// </summary>
        private void ThirdShowUI()
        {
            _SecondDescriptionMenuUIBase.hideUI();
            _SecondGridList.GetComponent<MenuUIBase>().showUI();
            _OkButton.GetComponent<MenuUIBase>().showUI();
            _Sort.GetComponent<MenuUIBase>().showUI();
            _Filter.GetComponent<MenuUIBase>().showUI();
        }

        /// <summary>
        /// Hides the third-phase controls without touching the description panel or the
        /// second-phase clones.
        /// </summary>
        private void ThirdHideUI()
        {
            _SecondGridList.GetComponent<MenuUIBase>().hideUI();
            _OkButton.GetComponent<MenuUIBase>().hideUI();
            _Sort.GetComponent<MenuUIBase>().hideUI();
            _Filter.GetComponent<MenuUIBase>().hideUI();
        }
        #endregion

        /// <summary>
        /// バック選択
        /// </summary>
        private void onBack()
        {
            // Back handler for the third phase, bound to both the Back button and the Android back
            // key. It clears isHome so a confirmed cancel returns to phase two rather than going
            // home.
            this.isHome = false;
            // With points already allocated, the player must confirm discarding them; with none,
            // the pools are released and phase two starts again at once.
            if (_usePoint > 0)
            {
                this.SetState<SkillCreateBackAlertState>();
            } else
            {
                // Releases the third grid's pool and the sort window's pool before leaving, just
                // as SkillCreateBackAlertState's OK does.
                _SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();
                ThirdHideUI();
                _StepState = StepState.StepTwo;
                this.SetState<SkillCreateCheckStepState>();
            }
        }

        /// <summary>
        /// Toggles Home, Back, Sort and Filter together; the OK button is handled separately
        /// because its state depends on _usePoint.
        /// </summary>
        private void SecondButtonEnable(bool in_flag)
        {
            secondObjList["Home"].GetComponent<HomeButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
            secondObjList["Back"].GetComponent<BackButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
            _Sort.GetComponent<UIButton>().isEnabled = in_flag;
            _Filter.GetComponent<UIButton>().isEnabled = in_flag;
        }

        #region ステート定義
        #region アラート表示ステート
        /// <summary>
        /// Confirmation popup shown before the creation request; the popup's wording depends on how
        /// many items are selected and whether any has rarity 1 or more.
        /// </summary>
        public class SkillCreateAlertState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            private PresentGetWindowCtrl window;

            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateAlertState Enter.");
                // Buttons stay disabled while the popup is open; CancelAction enables them again.
                state_machine_.SecondButtonEnable(false);
                this.window =
                    state_machine_
                          .secondObjList["PresentGetWindow"]
                          .GetComponent<PresentGetWindowCtrl>();

                var costumeMaster = GameSystem.instance.master_data_service.masterCharacterCostumes;
                var weaponMaster = GameSystem.instance.master_data_service.masterCharacterWeapons;

                // messageFlag becomes true if any selected weapon or costume has master rarity of
                // at least 1; usePresentCount counts selected items across both lists.
                bool messageFlag = false;
                int usePresentCount = 0;

                int selectCostumeiId = 0;
                int selectweaponiId = 0;

                foreach (PresentGridTop.CostumeListData data in state_machine_._costumeListData)
                {
                    if (data.flag 
                        && costumeMaster[data.costumeData.costumeId].rarity >= 1)
                    {
                        messageFlag = true;
                    }

                    if( data.flag)
                    {
                        // Only the last selected costume id is kept; it matters only when exactly
                        // one item is selected overall.
                        selectCostumeiId = data.costumeData.costumeId;
                        ++usePresentCount;
                    }
                }

                foreach (PresentGridTop.WeaponListData data in state_machine_._weaponListData)
                {
                    if (data.flag 
                        && weaponMaster[data.weaponData.weaponId].rarity >= 1)
                    {
                        messageFlag = true;
                    }

                    if (data.flag)
                    {
                        selectweaponiId = data.weaponData.weaponId;
                        ++usePresentCount;
                    }
                }

                // Example: one costume and one weapon selected gives a count of 2, so the
                // multi-item alert is shown with messageFlag; a single selected costume gives a
                // count of 1 and the single-item alert for that costume.
                if(usePresentCount > 1)
                {
                    window.SetLevelUpAlertAny( messageFlag );

                    state_machine_.SetCommonPopUp(
                          window.LevelUpAlertAny.transform, 
                          OkAction,
                          CancelAction);
                } else
                {
                    // An id of 0 means nothing was picked in that list; costumes are checked
                    // before weapons.
                    if (selectCostumeiId != 0)
                    {
                        window.SetLevelUpAlertSingle(
                        ItemIcon.ItemCategory.Costume,
                        selectCostumeiId);
                    } else if( selectweaponiId != 0)
                    {
                        window.SetLevelUpAlertSingle(
                        ItemIcon.ItemCategory.Weapon, 
                        selectweaponiId);
                    }

                    GameSystem.instance.android_backkey.Reset();
                    state_machine_.SetCommonPopUp(
                          window.LevelUpAlertSingle.transform,
                          OkAction,
                          CancelAction);


                }

                base.OnEnter();
            }
            /// <summary>
            /// Confirmed: both item panels are hidden and the request state takes over.
            /// </summary>
            private void OkAction()
            {
                state_machine_.SecondHideUI();
                state_machine_.ThirdHideUI();

                this.state_machine_
                      .SetState<SkillCreateAnimationState>();
            }
            /// <summary>
            /// Cancelled: the window closes and SkillCreateThirdDispInitState rebuilds the
            /// third-phase grid.
            /// </summary>
            private void CancelAction()
            {
                this.window.gameObject.SetActive(false);
                state_machine_.SecondButtonEnable(true);
                this.state_machine_
                      .SetState<SkillCreateThirdDispInitState>();
            }
        }
        #endregion

        #region 校章生成アニメーション再生終了時ステート
        /// <summary>
        /// Sends the creation request built from the selected items, the dropped base badge, the
        /// target skill slot and the chosen parameter type, then waits for the response.
        /// </summary>
        public class SkillCreateAnimationState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            WebClient.API.badgeSuccess2API _API = new WebClient.API.badgeSuccess2API();
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateAnimationState Enter.");
                // Each selected item is sent as its own entry with a count of 1.
                SkillCreate apiData = new SkillCreate();
                apiData.costume = new List<PresentCostume>();
                apiData.weapon = new List<PresentWeapon>();

                foreach (PresentGridTop.CostumeListData costume in state_machine_._costumeListData)
                {
                    if (costume.flag)
                    {
                        PresentCostume present = new PresentCostume();
                        present.costumeId = costume.costumeData.costumeId;
                        present.cnt = 1;
                        apiData.costume.Add(present);
                    }
                }

                foreach (PresentGridTop.WeaponListData weapon in state_machine_._weaponListData)
                {
                    if (weapon.flag)
                    {
                        PresentWeapon present = new PresentWeapon();
                        present.weaponId = weapon.weaponData.weaponId;
                        present.cnt = 1;
                        apiData.weapon.Add(present);
                    }
                }

                // The base badge id comes from the master entry of the badge dropped in the first
                // phase.
                MasterBaseBadgeData masterBadge = GameSystem.instance.master_data_service.masterBaseBadges[state_machine_._GridTop.GetDropBondsData().masterBadgeId];
                apiData.characterId = this.state_machine_.main_state_machine_.GetCharacterId();
                apiData.target = this.state_machine_.main_state_machine_.skillTargetId;
                apiData.baseId = masterBadge.masterBaseBadgeId;
                // Converts the zero-based ForceState index to the value sent to the server, for
                // example Plana (2) becomes 3.
                apiData.paramType = state_machine_._selectParamType + 1;

                // A fresh request object with its handlers is built on every entry, so a retry
                // from ErrorState sends a new request.
                this._API = new WebClient.API.badgeSuccess2API();
                this._API.success_handler = new WebClient.APIRequest<badgeSuccess2Respons>.SuccessHandle(this.Success);
                this._API.failure_handler = new WebClient.APIRequest<badgeSuccess2Respons>.FailureHandle(this.Error);
                this._API.Request(apiData);
                // The loading display stays on until Success turns it off.
                state_machine_.main_state_machine_.LoadingObjEnable(true);
            }

            public override void OnExit()
            {
                Debug.Log("SkillCreateAnimationState Exit.");
                base.OnExit();
            }

            /// <summary>
            /// API通信成功時処理
            /// </summary>
            private void Success(WebClient.API.badgeSuccess2Respons response)
            {
                this.state_machine_.main_state_machine_.LoadingObjEnable(false);
                // The new instance is overwritten at once by the response.
                state_machine_._SuccessResponsData = new badgeSuccess2Respons();
                state_machine_._SuccessResponsData = response;
                this.state_machine_
                    .SetState<SkillCreateResultState>();
            }

            /// <summary>
            /// API通信失敗時処理
            /// </summary>
            private void Error(WebClient.API.ErrorClass responce)
            {
                // On failure the indicator is hidden and input re-enabled so the error window can
                // be used.
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            /// <summary>
            /// A true result re-enters this state, which rebuilds and resends the request; false
            /// leaves for the home menu.
            /// </summary>
            private void ErrorState(bool result)
            {
                if (result)
                {
                    this.state_machine_
                        .SetState<SkillCreateState.SkillCreateAnimationState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }

        }
        #endregion

        #region 校章生成選択画面初期化
        /// <summary>
        /// Requests the badge list for the current character; Success stores it and goes either to
        /// the first tutorial or to the first-phase setup.
        /// </summary>
        public class SkillCreateApiLoadState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            #region メンバ変数
            WebClient.API.badgeListAPI _API;
            #endregion

            #region ステート開始
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateApiLoadState OnEnter");



                this._API = new WebClient.API.badgeListAPI();
                this._API.success_handler = new APIRequest<badgeListRespons>.SuccessHandle(Success);
                this._API.failure_handler = new APIRequest<badgeListRespons>.FailureHandle(Error);
                // The request is keyed by the current character id.
                this._API.Request(state_machine_.main_state_machine_.GetCharacterId());



                base.OnEnter();

            }
            #endregion

            #region API通信成功時処理
            private void Success(WebClient.API.badgeListRespons respons)
            {
                this.state_machine_._ResponsData = respons;

                // A firstBadgeFlg of 1 sends the player through the two tutorial states once; the
                // flag is cleared in local user data only.
                if (GameSystem.instance.user_parameter_.user_data_.firstBadgeFlg == 1)
                {
                    GameSystem.instance.fade_controller.FadeOut();
                    GameSystem.instance.user_parameter_.user_data_.firstBadgeFlg = 0;
                    // The character model is hidden during the tutorial; SkillCreateDispState
                    // shows it again.
                    state_machine_.main_state_machine_._CharaDetailModel.CharaCtr.gameObject.SetActive(false);
                    this.state_machine_.SetState<SkillCreateTutorial1State>();
                }
                else
                {
                    this.state_machine_.SetState<SkillCreateInitState>();
                }

            }
            #endregion

            #region API通信失敗時処理
            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            /// <summary>
            /// A true result re-enters this state to request again; false returns to the home menu.
            /// </summary>
            private void ErrorState(bool result)
            {
                if (result)
                {
                    this.state_machine_
                        .SetState<SkillCreateState.SkillCreateApiLoadState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
            #endregion

        }
        #endregion

        #region バック選択時表示ステート
        /// <summary>
        /// Asks whether to discard the current point allocation; it is reached from Back or Home in
        /// the third phase while _usePoint is above zero.
        /// </summary>
        public class SkillCreateBackAlertState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            private PresentGetWindowCtrl window;

            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateBackAlertState Enter.");

                this.window =
                    state_machine_
                          .secondObjList["PresentGetWindow"]
                          .GetComponent<PresentGetWindowCtrl>();
                // Sets the text of the generic alert, which asks whether to cancel the allocation.
                this.window.SetAnyAlertParam("振り分けをキャンセルします。\nよろしいですか？");
                GameSystem.instance.android_backkey.Reset();

                state_machine_.SetCommonPopUp(
                      this.window.AnyAlert.transform,
                      OkAction,
                      CancelAction);

                base.OnEnter();
            }
            /// <summary>
            /// Confirmed: releases the third-phase pools and disables every third-phase button so
            /// nothing else can be pressed during the transition.
            /// </summary>
            void OkAction()
            {
                state_machine_._SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();
                state_machine_._OkButton.GetComponent<UIButton>().isEnabled = false;
                state_machine_._Sort.GetComponent<UIButton>().isEnabled = false;
                state_machine_._Filter.GetComponent<UIButton>().isEnabled = false;
                state_machine_.secondObjList["Back"].GetComponent<BackButtonCtrl>().GetButtonCtrl.isEnabled = false;
                state_machine_.secondObjList["Home"].GetComponent<HomeButtonCtrl>().GetButtonCtrl.isEnabled = false;
                // isHome is true only when the Home handler started this alert; it then leaves the
                // scene, and otherwise phase two restarts.
                if (state_machine_.isHome)
                {
                    state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
                else
                {
                    state_machine_.ThirdHideUI();
                    state_machine_._StepState = StepState.StepTwo;
                    GameSystem.instance.android_backkey.Reset();
                    this.state_machine_
                    .SetState<SkillCreateCheckStepState>();
                }
            }
            /// <summary>
            /// Declined: the allocation is kept and the grid is rebuilt through
            /// SkillCreateThirdDispInitState.
            /// </summary>
            void CancelAction()
            {
                this.window.gameObject.SetActive(false);
                this.state_machine_
                    .SetState<SkillCreateThirdDispInitState>();
            }
        }
        #endregion

        #region 校章生成次ステップ確認ステート
        /// <summary>
        /// Router state: StepOne fetches the badge list again, StepTwo loads the weapon and then
        /// the costume lists before the parameter choice, and StepThree starts the item allocation.
        /// Any other value changes nothing.
        /// </summary>
        public class SkillCreateCheckStepState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateInitState OnEnter");
                if (state_machine_._StepState == StepState.StepOne)
                {
                    this.state_machine_.SetState<SkillCreateApiLoadState>();
                } else if(state_machine_._StepState == StepState.StepTwo)
                {
                    this.state_machine_.SetState<SkillCreateWeaponListLoadState>();
                } else if (state_machine_._StepState == StepState.StepThree)
                {
                    this.state_machine_.SetState<SkillCreateThirdInitState>();
                }

                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateInitState OnExit");
                base.OnExit();
            }
        }
        #endregion

        #region コスチュームリスト取得ステート
        /// <summary>
        /// Loads the costume list after the weapon list; OnUpdate polls the loader each frame and,
        /// once it has a result, hides the first phase and moves on to the second.
        /// </summary>
        public class SkillCreateCostumeListLoadState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateCostumeListLoadState OnEnter");
                state_machine_._costumeData = new PresentApiLoadCostume();
                state_machine_._costumeData.Start(1);
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // Runs every frame while waiting, clearing the loading display that
                // SkillCreateWeaponListLoadState turned on.
                this.state_machine_.main_state_machine_.LoadingObjEnable(false);

                if (state_machine_._costumeData.IsResult)
                {
                    state_machine_.FirstHideUI();
                    this.state_machine_.SetState<SkillCreateModelSettingState>();
                }
                base.OnUpdate();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateCostumeListLoadState OnExit");
                base.OnExit();
            }
        }
        #endregion

        #region 校章生成初期表示終了時ステート
        /// <summary>
        /// First phase, waiting for a badge to be dropped on the grid; it polls the grid each frame
        /// and moves to phase two once a drop is reported.
        /// </summary>
        public class SkillCreateDispState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateDispState OnEnter");

                // Shows the model again, which the tutorial path had hidden.
                state_machine_.main_state_machine_._CharaDetailModel.CharaCtr.gameObject.SetActive(true);
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                
                if (state_machine_._GridTop.GetDropState())
                {
                    // The back key is reset before phase two sets up its own handlers.
                    GameSystem.instance.android_backkey.Reset();
                    state_machine_._StepState = StepState.StepTwo;
                    this.state_machine_
                        .SetState<SkillCreateCheckStepState>();
                }
                base.OnUpdate();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateDispState OnExit");
                base.OnExit();
            }
        }
        #endregion

        #region 校章生成初期化
        /// <summary>
        /// Sets up the first phase: title, badge grid from the stored response, alert text and a
        /// centred character, then hands over to SkillCreateDispState. OnExit binds the Back and
        /// Home buttons and shows the first-phase UI.
        /// </summary>
        public class SkillCreateInitState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateInitState OnEnter");
                state_machine_.TitleBase.GetComponent<TitleCtrl>().SetParam("校章生成");
                // Fills the badge grid with the baseBadgeInfo from the badge list response.
                state_machine_._GridTop.ItemDataCreate(state_machine_._ResponsData.baseBadgeInfo);
                state_machine_._AlertMessageObj.text = state_machine_._AlertMessage;

                state_machine_.main_state_machine_.CenterStandingCharacter();
                this.state_machine_
                      .SetState<SkillCreateDispState>();

                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateInitState OnExit");

                // The Back and Home handlers are bound only after the fade-in finishes, so neither
                // button works during the fade.
                GameSystem.instance.fade_controller.FadeIn(() =>
                {
                    state_machine_.firstObjList["Back"].GetComponent<BackButtonCtrl>().onPush(() =>
                    {
                        onBack();
                    }, false);

                    state_machine_.firstObjList["Home"].GetComponent<HomeButtonCtrl>().onPush(() =>
                    {
                        onHome();
                    });
                });

                state_machine_.FirstShowUI();
                base.OnExit();
            }

            /// <summary>
            /// Leaves skill creation: releases the first grid's pool, hides its UI, shows
            /// SchoolBadgePowerUpState on the same main state machine and hides this screen.
            /// </summary>
            private void onBack()
            {
                state_machine_._GridTop.DestoryPoolData();
                state_machine_.FirstHideUI();
                this.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().SetMainStateMachine(this.state_machine_.main_state_machine_);
                this.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().Show();

                this.state_machine_.Hide();
            }

            /// <summary>
            /// Deletes the character model and releases the first grid's pool.
            /// </summary>
            private void onHome()
            {
                state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                state_machine_._GridTop.DestoryPoolData();
            }

            private void CheckPoint()
            {
                state_machine_.main_state_machine_.BackSE();
                if (state_machine_._usePoint > 0)
                {
                    this.state_machine_
                        .SetState<SkillCreateAlertState>();
                } else
                {
                    this.state_machine_.ThirdHideUI();
                    state_machine_._StepState = StepState.StepTwo;
                    this.state_machine_
                    .SetState<SkillCreateCheckStepState>();
                }
            }
        }
        #endregion

        #region 限界突破時アラート表示
        /// <summary>
        /// Popup shown when a drop arrives after _usePoint has already reached the badge's
        /// pointLimit; its OK undoes that drop and returns to the allocation state.
        /// </summary>
        public class SkillCreateMaxAlertState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            private PresentGetWindowCtrl window;

            private PresentGridTop _GridTop;

            public override void OnEnter()
            {
                this.window =
                    state_machine_
                          .secondObjList["PresentGetWindow"]
                          .GetComponent<PresentGetWindowCtrl>();
                // Generic alert text reporting that the allocation point limit has been reached.
                this.window.SetAnyAlertParam("振り分けポイントの上限に達しています");

                // All third-phase buttons, OK included, stay disabled until onOKAction enables
                // them again.
                state_machine_.SecondButtonEnable(false);
                state_machine_._OkButton.GetComponent<UIButton>().isEnabled = false;

                // Built directly instead of through SetCommonPopUp because only an OK button is
                // needed.
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>
                windowList =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                windowList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                        CommonPopUpWindow.ButtonType.OK, () =>
                        {
                            onOKAction();
                        }));

                GameSystem.instance.common_popup_window.Open(this.window.AnyAlert.transform, windowList);
            }

            /// <summary>
            /// Re-enables the buttons, cancels the entry at index 0 of the current tab's grid list
            /// and rebuilds that tab from the full response list, using filter -1, before returning
            /// to SkillCreateThirdDispState.
            /// </summary>
            private void onOKAction()
            {
                state_machine_.SecondButtonEnable(true);
                state_machine_._OkButton.GetComponent<UIButton>().isEnabled = true;
                _GridTop = state_machine_._SecondGridList.GetComponent<PresentGridTop>();
                if (state_machine_._TabState == TabState.Weapon)
                {
                    _GridTop.WeaponListCancel(_GridTop.GetWeaponListData()[0].Id);
                    _GridTop.WeaponDataCreate(
                    state_machine_._sortData.GetSortData(state_machine_._weaponData.ResponseData.weaponList, (SkillCreateSort.WeaponSortType)state_machine_._weaponSortNo, -1));
                } else
                {
                    _GridTop.CostumeListCancel(_GridTop.GetCostumeListData()[0].Id);
                    _GridTop.CostumeDataCreate(
                    state_machine_._sortData.GetSortData(state_machine_._costumeData.ResponseData.costumeList, (SkillCreateSort.CostumeSortType)state_machine_._costumeSortNo, -1));
                }
                state_machine_.SetState<SkillCreateThirdDispState>();
                base.OnEnter();
            }

        }
        #endregion

        #region モデル読み込み時ステート
        /// <summary>
        /// Pass-through state that goes straight on to SkillCreateSecondInitState.
        /// </summary>
        public class SkillCreateModelSettingState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateModelSettingState OnEnter");
                this.state_machine_.SetState<SkillCreateSecondInitState>();
                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateModelSettingState OnExit");
                base.OnExit();
            }
        }
        #endregion

        #region 校章生成成功時表示ステート
        /// <summary>
        /// Shows the created skill from the success response, writes its id into the matching skill
        /// slot of the local character data, and on OK returns to SchoolBadgePowerUpState.
        /// </summary>
        public class SkillCreateResultState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            private PresentGetWindowCtrl window;

            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateResultState Enter.");
                this.window =
                    state_machine_
                          .secondObjList["PresentGetWindow"]
                          .GetComponent<PresentGetWindowCtrl>();
                // The shared window object and its SkillCreate child are both activated before the
                // popup shows them.
                this.window.gameObject.SetActive(true);
                window.SkillCreate.SetActive(true);
                this.window.SetSkillCreateParam(
                    state_machine_._SuccessResponsData.successResult,
                    state_machine_._SuccessResponsData.skillId
                    );

                WebClient.Struct.Character character = this.state_machine_.main_state_machine_.GetCharacterData(this.state_machine_.main_state_machine_.GetCharacterId());
                // skillTargetId 1 sets skillOne and 2 sets skillTwo; any other value, 3 included,
                // sets skillThree.
                if(this.state_machine_.main_state_machine_.skillTargetId == 1)
                {
                    character.skillOne = state_machine_._SuccessResponsData.skillId;
                } else if (this.state_machine_.main_state_machine_.skillTargetId == 2)
                {
                    character.skillTwo = state_machine_._SuccessResponsData.skillId;
                }
                else
                {
                    character.skillThree = state_machine_._SuccessResponsData.skillId;
                }

                state_machine_.SetCommonPopUp(
                    this.window.SkillCreate.transform,
                    OkAction);
                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateResultState Exit.");
                base.OnExit();
            }

            /// <summary>
            /// Releases the first grid, the third grid and the sort window pools before handing
            /// control back to the badge power-up screen and hiding this one.
            /// </summary>
            private void OkAction()
            {
                state_machine_._GridTop.DestoryPoolData();
                state_machine_._SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();

                this.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().SetMainStateMachine(this.state_machine_.main_state_machine_);
                this.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().Show();

                this.state_machine_.Hide();
            }
        }
        #endregion

        #region 2段目初期化終了ステート
        /// <summary>
        /// Idle state for phase two; nothing happens until a parameter button's push handler moves
        /// on to step three.
        /// </summary>
        public class SkillCreateSecondDispState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateSecondDispState Enter.");
                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateSecondDispState Exit.");
                base.OnExit();
            }
        }
        #endregion

        #region 2段目初期化とボタン処理
        /// <summary>
        /// Sets up phase two: the point-limit label and descriptions for the dropped badge, the
        /// four parameter buttons enabled by its master flags, and the second-phase Home and Back
        /// handlers.
        /// </summary>
        public class SkillCreateSecondInitState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            WebClient.API.badgeListRespons.BaseBadgeInfo _badgeData;
            TabList _tabList;
            PresentGridTop _GridTop;
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateSecondInitState OnEnter");
                // The badge dropped in phase one selects the master entry whose pointLimit and
                // flags are used here.
                _badgeData = state_machine_._GridTop.GetDropBondsData();
                MasterBaseBadgeData masterBadge = GameSystem.instance.master_data_service.masterBaseBadges[_badgeData.masterBadgeId];
                state_machine_._InfoWindow.GetComponent<DetailInfoWindow>()
                                      .ChangeTopLabel("最大振り分け値", masterBadge.pointLimit.ToString());

                //Descriptionの値を詰めていく
                state_machine_._SecondDescription.SetAttackLabel(
                    state_machine_._AttackLabel,
                    state_machine_._AttackDescription
                    );
                state_machine_._SecondDescription.SetDefenceLabel(
                    state_machine_._DefenceLabel,
                    state_machine_._DefenceDescription
                    );
                state_machine_._SecondDescription.SetPlanaLabel(
                    state_machine_._PlanaLabel,
                    state_machine_._PlanaDescription
                    );
                state_machine_._SecondDescription.SetLimitedLabel(
                    state_machine_._LimitedLabel,
                    state_machine_._LimitedDescription
                    );
                state_machine_._SecondDescription.SetAlertLabel(
                    state_machine_._AlertMessage2
                    );

                // Buttons are taken by position, which must match ForceState order.
                var StrengthButon = state_machine_._ForceButtonCtrl[0];
                var EnduranceButon = state_machine_._ForceButtonCtrl[1];
                var PlanaButon = state_machine_._ForceButtonCtrl[2];
                var LimitedButon = state_machine_._ForceButtonCtrl[3];


                // Each master flag enables its button only when it equals 1; any other value
                // leaves the button disabled.
                SetButtonSetting(StrengthButon, masterBadge.struggleFlg, ForceState.Strength);
                SetButtonSetting(EnduranceButon, masterBadge.enduranceFlg, ForceState.Endurance);
                SetButtonSetting(PlanaButon, masterBadge.planaFlg, ForceState.Plana);
                SetButtonSetting(LimitedButon, masterBadge.limitedFlg, ForceState.Limited);




                // Second-phase Home only releases the item grid's pool and deletes the model.
                state_machine_.secondObjList["Home"].GetComponent<HomeButtonCtrl>().onPush(() =>
                {
                    onHome();
                });

                state_machine_.secondObjList["Back"].GetComponent<BackButtonCtrl>().onPush(() =>
                {
                    onBack();
                }, false);

                state_machine_.SetState<SkillCreateSecondDispState>();
                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateSecondInitState OnExit");
                // Second-phase UI is shown on exit, after SetState has moved on to
                // SkillCreateSecondDispState.
                state_machine_.SecondShowUI();
                base.OnExit();
            }

            private void onHome()
            {
                state_machine_._SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
            }

            /// <summary>
            /// Returns to phase one: the pool is released and both second-phase panels are hidden,
            /// and StepOne makes the router fetch the badge list again.
            /// </summary>
            private void onBack()
            {
                state_machine_._SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                state_machine_.SecondHideUI();
                state_machine_._SecondDescriptionMenuUIBase.hideUI();
                state_machine_._StepState = StepState.StepOne;
                this.state_machine_
                    .SetState<SkillCreateState.SkillCreateCheckStepState>();
            }

            /// <summary>
            /// Resets a button to 0 points in black. With in_flag 1 it is enabled, and pushing it
            /// fixes that type as the choice, shows the current _usePoint on it, zeroes and
            /// disables the other three buttons and starts step three. Any other flag only disables
            /// it.
            /// </summary>
            private void SetButtonSetting(ForceButtonCtrl in_buttonCtrl, int in_flag,ForceState in_type)
            {
                in_buttonCtrl.SetPoint(0);
                in_buttonCtrl.SetLabelColor(ForceButtonCtrl.ColorType.Black);

                if (in_flag == 1)
                {
                    in_buttonCtrl.SetButtonEnable(true);
                    in_buttonCtrl.onPush(() =>
                        {
                            state_machine_.main_state_machine_.SelectSE();
                            in_buttonCtrl.SetPoint(state_machine_._usePoint);
                            // The chosen button's collider is turned off so a second push cannot
                            // start the third phase again.
                            in_buttonCtrl.SetButtonCollider(false);

                            state_machine_._selectParamType = (int)in_type;

                            // ForceState.Limited+1 is 4, so the loop covers all four buttons and
                            // skips the chosen one.
                            for(int i = 0; i < (int)ForceState.Limited+1; i++)
                            {
                                if (i != (int)in_type)
                                {
                                    state_machine_._ForceButtonCtrl[i].SetPoint(0);
                                    state_machine_._ForceButtonCtrl[i].SetButtonEnable(false);
                                }

                            }

                            state_machine_._StepState = StepState.StepThree;
                            this.state_machine_
                                .SetState<SkillCreateCheckStepState>();
                        });
                } else
                {
                    in_buttonCtrl.SetButtonEnable(false);
                }
            }
        }
        #endregion

        #region フィルタ用オブジェクト
        /// <summary>
        /// One filter choice: the characterId passed to GetSortData and the name shown in the sort
        /// window.
        /// </summary>
        private class FilterData
        {
            public int characterId;
            public string name;
        }
        #endregion

        #region 初期化と表示設定
        /// <summary>
        /// Rebuilds the third-phase grid for the current tab: selected items are moved to the
        /// chosen list and removed from the stock shown, and the sort and filter labels are
        /// refreshed. It then re-enables buttons and returns to SkillCreateThirdDispState.
        /// </summary>
        public class SkillCreateThirdDispInitState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            PresentGridTop _GridTop;

            public override void OnEnter()
            {
                this._GridTop = state_machine_._SecondGridList.GetComponent<PresentGridTop>();

                if (state_machine_._TabState == TabState.Weapon)
                {
                    WeaponDisp();
                }
                else if (state_machine_._TabState == TabState.Costume)
                {
                    CostumeDisp();
                }

                state_machine_.SecondButtonEnable(true);

                this.state_machine_.SetState<SkillCreateState.SkillCreateThirdDispState>();

                base.OnEnter();
            }

            private void WeaponDisp()
            {
                // The query is deferred; it runs over the grid's current weapon entries when the
                // foreach below enumerates it.
                var GetItemQuery =
                from p in _GridTop.GetWeaponListData()
                where p.flag == true
                select p;

                List<WebClient.API.presentListRespons.PresentWeaponData> weaponList = new List<presentListRespons.PresentWeaponData>();
                // weaponList refers to the loader's own response list, so the decrements and
                // removals below persist across later rebuilds.
                weaponList = state_machine_._weaponData.ResponseData.weaponList;
                foreach (var data in GetItemQuery)
                {
                    PresentGridTop.WeaponListData itemData = data;
                    if (itemData.flag)
                    {
                        // Every flagged grid entry is appended to the chosen list read by the
                        // alert and request states.
                        state_machine_._weaponListData.Add(itemData);
                        // ToList enumerates a copy, so removing from weaponList inside the lambda
                        // is allowed. Example: a weapon with cnt 2 drops to 1 and stays listed;
                        // one with cnt 1 drops to 0 and is removed.
                        weaponList.ToList().ForEach(
                          w => {
                              if (w.cnt > 0 && w.weaponId == itemData.weaponData.weaponId)
                              {
                                  w.cnt--;
                                  if (w.cnt <= 0)
                                  {
                                      weaponList.Remove(w);
                                  }
                              }
                          }
                        );
                    }

                }


                // The button labels show the current sort and filter choices for this tab.
                state_machine_._Sort.GetComponent<SortButtonCtrl>().SetParam(state_machine_._sortData.GetWeaponSortLabel[state_machine_._weaponSortNo]);
                state_machine_._Filter.GetComponent<FilterButtonCtrl>().SetParam(state_machine_._FilterList[state_machine_._weaponFilterNo].name);

                // The grid is rebuilt from the sorted list, filtered by the selected character
                // (characterId -1 for entry 0), with DropPresent as the drop callback.
                this._GridTop.WeaponDataCreate(
                    state_machine_._sortData.GetSortData(weaponList, (SkillCreateSort.WeaponSortType)state_machine_._weaponSortNo, state_machine_._FilterList[state_machine_._weaponFilterNo].characterId),
                    null, 
                    true, 
                    false,
                    null,
                    DropPresent
                    );
            }
        
            private void CostumeDisp()
            {
                var GetItemQuery =
                from p in _GridTop.GetCostumeListData()
                where p.flag == true
                select p;

                // Same scheme as WeaponDisp: costumeList refers to the costume loader's response
                // list, so its changes persist across rebuilds.
                List<WebClient.API.presentListRespons.PresentCostumeData> costumeList = new List<presentListRespons.PresentCostumeData>();
                costumeList = state_machine_._costumeData.ResponseData.costumeList;
                foreach (var data in GetItemQuery)
                {
                    PresentGridTop.CostumeListData itemData = data;
                    if (itemData.flag)
                    {
                        state_machine_._costumeListData.Add(itemData);
                        // A copy is enumerated so entries can be removed from costumeList during
                        // the loop.
                        costumeList.ToList().ForEach(
                          w => {
                              if (w.cnt > 0 && w.costumeId == itemData.costumeData.costumeId)
                              {
                                  w.cnt--;
                                  if (w.cnt <= 0)
                                  {
                                      costumeList.Remove(w);
                                  }
                              }
                          }
                        );
                    }

                }

                // The button labels show the current costume sort and filter choices.
                state_machine_._Sort.GetComponent<SortButtonCtrl>().SetParam(state_machine_._sortData.GetCostumeSortLabel[state_machine_._costumeSortNo]);
                state_machine_._Filter.GetComponent<FilterButtonCtrl>().SetParam(state_machine_._FilterList[state_machine_._costumeFilterNo].name);

                this._GridTop.CostumeDataCreate(
                    state_machine_._sortData.GetSortData(costumeList, (SkillCreateSort.CostumeSortType)state_machine_._costumeSortNo, state_machine_._FilterList[state_machine_._costumeFilterNo].characterId),
                    null,
                    true,
                    false,
                    null,
                    DropPresent
                    );

            }

            /// <summary>
            /// Drop callback for the third-phase grid: it looks up the item's addReforcePoint from
            /// the costume or weapon master and adjusts the grid's TotalPoint, which
            /// SkillCreateThirdDispState folds into _usePoint.
            /// </summary>
            private void DropPresent( PresentItem in_present_item)
            {
                int addPoint;

                if (in_present_item.ItemType == ItemIcon.ItemCategory.Costume)
                {
                    addPoint = GameSystem.instance.master_data_service.masterCharacterCostumes[in_present_item.ItemId].addReforcePoint;
                }
                else if (in_present_item.ItemType == ItemIcon.ItemCategory.Weapon)
                {
                    addPoint = GameSystem.instance.master_data_service.masterCharacterWeapons[in_present_item.ItemId].addReforcePoint;
                }
                else
                {
                    // Items of any other category carry no points, so TotalPoint is written back
                    // unchanged.
                    addPoint = 0;
                }

                int totalPoint = _GridTop.TotalPoint;

                // Only when isCheckIcon is set is the item's point value subtracted; example:
                // TotalPoint 10 with addPoint 4 becomes 6.
                if (in_present_item.isCheckIcon)
                {
                    totalPoint = totalPoint - addPoint;
                }

                _GridTop.TotalPoint = totalPoint;
            }

        }
        #endregion

        #region 限界突破まで振り分けをしていく処理
        /// <summary>
        /// Per-frame loop of the third phase. While the grid's drop state is not Max it adds the
        /// grid's pending points to _usePoint, clamps the total and rebuilds the grid. At Max it
        /// keeps the OK button in step with _usePoint and applies a finished sort or filter choice.
        /// </summary>
        public class SkillCreateThirdDispState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            PresentGridTop _GridTop;
            WebClient.API.badgeListRespons.BaseBadgeInfo _badgeData;

            /// <summary>
            /// Tracks what was last written to the OK button so isEnabled is written only when the
            /// state must change.
            /// </summary>
            private bool isOkButtonEnable;
            MasterBaseBadgeData _masterBadge;

            SortWindow_Single SortCtrl;

            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateSecondDispState Enter.");
                this._GridTop = state_machine_._SecondGridList.GetComponent<PresentGridTop>();
                _badgeData = state_machine_._GridTop.GetDropBondsData();
                _masterBadge = GameSystem.instance.master_data_service.masterBaseBadges[_badgeData.masterBadgeId];
                SortCtrl = state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>();


                GameSystem.instance.android_backkey.Reset();
                // Android back runs the same handler as the third-phase Back button, with the back
                // sound effect.
                GameSystem.instance.android_backkey.SetEvent(() =>
                {
                    state_machine_.main_state_machine_.BackSE();
                    state_machine_.onBack();
                });



                base.OnEnter();
            }

            public override void OnUpdate()
            {
                if(this._GridTop.GetDropState != PresentGridTop.PresentDrop.Max)
                {
                    // If the limit was already reached before these points are added, the drop is
                    // undone through SkillCreateMaxAlertState.
                    if(state_machine_._usePoint >= _masterBadge.pointLimit)
                    {
                        GameSystem.instance.android_backkey.Reset();
                        this.state_machine_
                            .SetState<SkillCreateMaxAlertState>();
                        return;
                    }

                    // Pending points move into _usePoint and the grid's counter is zeroed so they
                    // are not added twice.
                    state_machine_._usePoint += _GridTop.TotalPoint;
                    _GridTop.TotalPoint = 0;

                    // Example: pointLimit 10, _usePoint 6 and 7 pending gives 13, which is clamped
                    // to 10 and turns the chosen button's label red; 6 plus 3 gives 9 and stays
                    // black.
                    if (state_machine_._usePoint >= _masterBadge.pointLimit)
                    {
                        state_machine_._usePoint = _masterBadge.pointLimit;
                        state_machine_._ForceButtonCtrl[state_machine_._selectParamType].SetLabelColor(ForceButtonCtrl.ColorType.Red);
                    } else
                    {
                        state_machine_._ForceButtonCtrl[state_machine_._selectParamType].SetLabelColor(ForceButtonCtrl.ColorType.Black);
                    }

                    state_machine_._ForceButtonCtrl[state_machine_._selectParamType].SetPoint(state_machine_._usePoint);

                    // Rebuilding the grid moves the newly selected items into the chosen list.
                    this.state_machine_.SetState<SkillCreateThirdDispInitState>();
                } else
                {
                    // An else-if chain: a finished sort window is handled only on a frame when the
                    // OK button needs no change.
                    if(!isOkButtonEnable && state_machine_._usePoint > 0) {
                        state_machine_._OkButton.GetComponent<UIButton>().isEnabled = true;
                        isOkButtonEnable = true;
                    } else if(isOkButtonEnable && state_machine_._usePoint <= 0)
                    {
                        state_machine_._OkButton.GetComponent<UIButton>().isEnabled = false;
                        isOkButtonEnable = false;
                    } else if (SortCtrl.IsEnd())
                    {
                        if (state_machine_._TabState == TabState.Weapon)
                        {
                            if (state_machine_.isSort)
                            {
                                state_machine_._weaponSortNo = SortCtrl.GetLineSortID();
                            } else
                            {
                                state_machine_._weaponFilterNo = SortCtrl.GetLineSortID();
                            }
                        } else if (state_machine_._TabState == TabState.Costume)
                        {
                            if (state_machine_.isSort)
                            {
                                state_machine_._costumeSortNo = SortCtrl.GetLineSortID();
                            }
                            else
                            {
                                state_machine_._costumeFilterNo = SortCtrl.GetLineSortID();
                            }
                        }

                        // The window is closed and its end flag cleared so the same result is not
                        // applied again next frame.
                        state_machine_.secondObjList["SortWindow_Single"].SetActive(false);
                        SortCtrl.SetEnd(false);
                        GameSystem.instance.android_backkey.Reset();
                        // Buttons stay disabled until SkillCreateThirdDispInitState rebuilds the
                        // grid and enables them.
                        state_machine_.SecondButtonEnable(false);
                        this.state_machine_.SetState<SkillCreateThirdDispInitState>();
                    }
                }
                
                base.OnUpdate();
            }
        }
        #endregion

        #region 初期化とボタン処理
        /// <summary>
        /// Sets up the third phase on each entry from step three: a fresh pool on the item grid,
        /// zeroed points, the weapon tab, handlers for tabs, Home, Back, OK, Sort and Filter, empty
        /// chosen lists and a filter list that also includes the material character.
        /// </summary>
        public class SkillCreateThirdInitState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            WebClient.API.badgeListRespons.BaseBadgeInfo _badgeData;
            TabList _tabList;
            PresentGridTop _GridTop;
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateSecondInitState OnEnter");

                this._GridTop = state_machine_._SecondGridList.GetComponent<PresentGridTop>();

                // The pool is created under the "second" key; every exit path from this phase
                // calls DestoryPoolData on it.
                this._GridTop.CreatePoolData("second");
                // The grid's own back-key hook goes to the same outer onBack.
                this._GridTop.AndroidBackKey = state_machine_.onBack;


                _GridTop.TotalPoint = 0;
                _badgeData = state_machine_._GridTop.GetDropBondsData();
                MasterBaseBadgeData masterBadge = GameSystem.instance.master_data_service.masterBaseBadges[_badgeData.masterBadgeId];
                state_machine_._InfoWindow.GetComponent<DetailInfoWindow>()
                                      .ChangeTopLabel("最大振り分け値", masterBadge.pointLimit.ToString());

                // Any earlier allocation is discarded whenever this phase starts.
                state_machine_._usePoint = 0;

                state_machine_._TabState = TabState.Weapon;

                _tabList = _GridTop.GetTabList;

                // The weapon tab starts selected.
                _tabList.LeftButtonDisable();
                EventDelegate.Set(_tabList.LeftTabButton.onClick, onWeaponTab);
                EventDelegate.Set(_tabList.CenterTabButton.onClick, onCostumeTab);

                EventDelegate.Set(
                  state_machine_.secondObjList["Home"].GetComponent<HomeButtonCtrl>().GetButtonCtrl.onClick,
                  onHome
                );

                
                state_machine_.secondObjList["Back"].GetComponent<BackButtonCtrl>().onPush(() =>
                {
                    state_machine_.onBack();
                }, false);
                
                // Hands each of the four parameter buttons a null push action and shows 0 points
                // on each.
                for(int i = 0; i < (int)ForceState.Limited+1; i++)
                {
                    state_machine_._ForceButtonCtrl[i].onPush(null);
                    state_machine_._ForceButtonCtrl[i].SetPoint(0);
                }

                UIButton okButton = state_machine_._OkButton.GetComponent<UIButton>();
                // OK starts disabled; SkillCreateThirdDispState enables it once _usePoint is above
                // zero.
                okButton.isEnabled = false;
                EventDelegate.Set(okButton.onClick, onOK);

                //ソートとフィルタの設定
                state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Initialize("SkillCreate");

                state_machine_._Sort.GetComponent<SortButtonCtrl>().onPush(() =>
                  {
                      onSort();
                  }
                );

                state_machine_._Filter.GetComponent<FilterButtonCtrl>().onPush(() =>
                  {
                      onFilter();
                  }
                );

                // The chosen lists start empty on each entry to this phase.
                state_machine_._weaponListData = new List<PresentGridTop.WeaponListData>();
                state_machine_._costumeListData = new List<PresentGridTop.CostumeListData>();

                //マスターデータを取得する
                MasterCharacters masterChara = GameSystem.instance.master_data_service.masterCharacters;

                // Rebuilt with the characterId -1 entry first, then the enabled characters, then
                // the material character.
                state_machine_._FilterList = new List<FilterData>();

                FilterData noFilter = new FilterData();
                noFilter.characterId = -1;
                noFilter.name = "すべて";
                state_machine_._FilterList.Add(noFilter);
                foreach(Character character in state_machine_.main_state_machine_.GetEnableCharacterData())
                {
                    FilterData filter = new FilterData();
                    filter.characterId = character.characterId;
                    filter.name = masterChara[character.characterId].characterFirstName;
                    state_machine_._FilterList.Add(filter);
                }

                // The material character is added only if the character master returns an entry
                // for its id.
                if (masterChara[TrainingSelect.MaterialCharaId] != null)
                {
                    FilterData filter = new FilterData();
                    filter.characterId = TrainingSelect.MaterialCharaId;
                    filter.name = masterChara[TrainingSelect.MaterialCharaId].characterFirstName;
                    state_machine_._FilterList.Add(filter);
                }

                state_machine_.SetState<SkillCreateThirdDispInitState>();

                base.OnEnter();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateSecondInitState OnExit");
                // The third-phase UI and its Home and Back buttons appear on exit, once SetState
                // has moved on to the display states.
                state_machine_.ThirdShowUI();
                state_machine_.secondObjList["Home"].GetComponent<MenuUIBase>().showUI();
                state_machine_.secondObjList["Back"].GetComponent<MenuUIBase>().showUI();

                base.OnExit();
            }

            /// <summary>
            /// With points allocated, isHome makes SkillCreateBackAlertState's OK go home after
            /// confirmation; with none, the pools and model are released and the home scene loads
            /// at once.
            /// </summary>
            private void onHome()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_.isHome = true;
                if (state_machine_._usePoint > 0)
                {
                    this.state_machine_
                        .SetState<SkillCreateBackAlertState>();
                }
                else
                {
                    state_machine_._SecondGridList.GetComponent<PresentGridTop>().DestoryPoolData();
                    state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();
                    state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }

            /// <summary>
            /// Switching tabs sets the tab state, marks that tab's button and rebuilds the grid for
            /// it.
            /// </summary>
            private void onWeaponTab()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._TabState = TabState.Weapon;
                _tabList.LeftButtonDisable();
                state_machine_.SetState<SkillCreateThirdDispInitState>();
            }

            private void onCostumeTab()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._TabState = TabState.Costume;
                _tabList.CenterButtonDisable();
                state_machine_.SetState<SkillCreateThirdDispInitState>();
            }

            /// <summary>
            /// OK leads to the confirmation popup; it is enabled only while _usePoint is above
            /// zero.
            /// </summary>
            private void onOK()
            {
                state_machine_.main_state_machine_.SelectSE();
                this.state_machine_
                    .SetState<SkillCreateAlertState>();
            }

            /// <summary>
            /// Opens the sort window with the current tab's sort labels, with the stored sort index
            /// preselected.
            /// </summary>
            private void onSort()
            {
                state_machine_.isSort = true;
                OperSortWindow();
                List<string> SortString = new List<string>();
                if (state_machine_._TabState == TabState.Weapon)
                {
                    foreach(string label in state_machine_._sortData.GetWeaponSortLabel)
                    {
                        SortString.Add(label);
                    }
                    state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(SortString, state_machine_._weaponSortNo);
                }
                else
                {
                    foreach (string label in state_machine_._sortData.GetCostumeSortLabel)
                    {
                        SortString.Add(label);
                    }
                    state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(SortString, state_machine_._costumeSortNo);
                }
            }

            /// <summary>
            /// Opens the same window with the filter names, with the current tab's filter index
            /// preselected.
            /// </summary>
            private void onFilter()
            {
                state_machine_.isSort = false;
                OperSortWindow();
                state_machine_.secondObjList["SortWindow_Single"].SetActive(true);
                List<string> SortString = new List<string>();
                foreach (FilterData data in state_machine_._FilterList)
                {
                    SortString.Add(data.name);
                }
                if (state_machine_._TabState == TabState.Weapon)
                {
                    state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(SortString, state_machine_._weaponFilterNo);
                } else if (state_machine_._TabState == TabState.Costume)
                {
                    state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(SortString, state_machine_._costumeFilterNo);
                }
            }

            /// <summary>
            /// Activates the shared sort window and sets its root to the screen root.
            /// </summary>
            private void OperSortWindow()
            {
                state_machine_.secondObjList["SortWindow_Single"].SetActive(true);
                state_machine_.secondObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().WindowRoot = state_machine_._SkillCreateRoot.gameObject;
            }
        }
        #endregion

        #region チュートリアル1枚目ステート
        /// <summary>
        /// First tutorial page: loads its background, then fades in and shows the OK button; OK
        /// fades out and moves to the second page.
        /// </summary>
        public class SkillCreateTutorial1State : SubStateBase<SkillCreateState, TrainingSelect>
        {
            public override void OnEnter()
            {
                // The OK button is shown and bound only after the background has loaded.
                this.state_machine_.main_state_machine_.BGLoad("tutorial_emblem01", () => 
                {
                    GameSystem.instance.fade_controller.FadeIn();
                    state_machine_._TutorialOK.gameObject.SetActive(true);
                    GameSystem.instance.android_backkey.Reset();
                    EventDelegate.Set(state_machine_._TutorialOK.onClick, onOK);
                });

                base.OnEnter();
            }

            private void onOK()
            {
                state_machine_.main_state_machine_.SelectSE();
                GameSystem.instance.fade_controller.FadeOut(() => 
                {
                    state_machine_._TutorialOK.gameObject.SetActive(false);
                    this.state_machine_
                        .SetState<SkillCreateState.SkillCreateTutorial2State>();
                });
                GameSystem.instance.android_backkey.Reset();
            }
        }
        #endregion

        #region チュートリアル2枚目ステート
        /// <summary>
        /// Second tutorial page; OK fades out, loads the lab background and then starts the normal
        /// first-phase setup.
        /// </summary>
        public class SkillCreateTutorial2State : SubStateBase<SkillCreateState, TrainingSelect>
        {
            public override void OnEnter()
            {
                this.state_machine_.main_state_machine_.BGLoad("tutorial_emblem02", () =>
                {
                    GameSystem.instance.fade_controller.FadeIn();
                    state_machine_._TutorialOK.gameObject.SetActive(true);
                    GameSystem.instance.android_backkey.Reset();
                    EventDelegate.Set(state_machine_._TutorialOK.onClick, onOK);
                });

                base.OnEnter();
            }

            private void onOK()
            {
                state_machine_.main_state_machine_.SelectSE();
                GameSystem.instance.android_backkey.Reset();
                state_machine_._TutorialOK.gameObject.SetActive(false);
                GameSystem.instance.fade_controller.FadeOut(() =>
                {
                    // SkillCreateInitState starts only after the lab background has finished
                    // loading.
                    state_machine_.main_state_machine_.BGLoad("bg_lab", () =>
                    {
                        this.state_machine_
                        .SetState<SkillCreateState.SkillCreateInitState>();
                    });
                });
            }
        }
        #endregion

        #region ウエポンリスト取得ステート
        /// <summary>
        /// Step two's first stage: starts the weapon loader and shows the loading display, then
        /// polls IsResult each frame and moves on to the costume loader.
        /// </summary>
        public class SkillCreateWeaponListLoadState : SubStateBase<SkillCreateState, TrainingSelect>
        {
            /// <summary>
            /// 入る
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("SkillCreateWeaponListLoadState OnEnter");
                state_machine_._weaponData = new PresentApiLoadWeapon();
                state_machine_._weaponData.Start(1);
                // SkillCreateCostumeListLoadState clears this loading display once it is polling.
                state_machine_.main_state_machine_.LoadingObjEnable(true);
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                if (state_machine_._weaponData.IsResult)
                {
                    
                    this.state_machine_.SetState<SkillCreateCostumeListLoadState>();
                }
                base.OnUpdate();
            }

            /// <summary>
            /// 出る
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("SkillCreateWeaponListLoadState OnExit");
                base.OnExit();
            }
        }
        #endregion
        #endregion

    }
    #endregion
}
