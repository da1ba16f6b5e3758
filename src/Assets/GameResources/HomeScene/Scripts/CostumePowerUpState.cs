/*
 * Runs a costume power-up screen as a chain of nested sub-states that share the outer class's
 * fields through state_machine_. Initialize enters CostumePowerUpApiLoadState, which loads the
 * current character's costume list into _CostumeListDataBase and then hands off to
 * CostumePowerUpInitState. That state wires the buttons once and passes to
 * CostumePowerUpDispInitState, which sorts and redraws the grid before moving to
 * CostumePowerUpDispState, where sort-window results and grid drops are polled each frame. A drop
 * opens a confirm popup in CostumePowerUpLevelUpState. Confirming leads to
 * CostumePowerUpAnimationState, which sends the request and plays the effect, then to
 * CostumePowerUpResultState, and finally CostumeGiveConnectState reloads the list and returns to
 * the redraw state.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Common;
using WebClient;
using WebClient.API;
using WebClient.Struct;
using Network;

namespace PowerUp {
    /// <summary>
    /// Owner of every piece of shared state: the nested sub-states never keep screen data
    /// themselves and read or write these fields through state_machine_.
    /// </summary>
    public class CostumePowerUpState : SubStateMachineBase<CostumePowerUpState, PartnerDetail>
    {
        [SerializeField]
        private GameObject _Discription;
        [SerializeField]
        private GameObject _InfoWindow;
        [SerializeField]
        private GameObject _GridList;
        [SerializeField]
        private GameObject _SortButton;
        [SerializeField]
        private GameObject _BackButton;
        [SerializeField]
        private GameObject _SortWindowRoot;
        [SerializeField]
        private GameObject _ScrollView;
        [SerializeField]
        private GameObject _TabList;
        [SerializeField]
        private GameObject _WeaponChange;
        [SerializeField]
        private Transform _Root;
        [SerializeField]
        private GameObject _LoadingObj;
        [SerializeField]
        private UILabel _Num;
        [SerializeField]
        private GameObject _LvUpAlphaMask;

        /// <summary>
        /// Prefabs looked up by name in SearchObject; the entry named "WeaponLevelUp" is
        /// instantiated both for the confirm popup and, later, for the result popup.
        /// </summary>
        [SerializeField]
        private List<GameObject> PopupWindow;

        /// <summary>
        /// Sorted list currently shown in the grid, rebuilt by CostumePowerUpGridTop.Sort each time
        /// the screen is redrawn; when it is null the count label shows "0".
        /// </summary>
        private List<CostumeListData> _Response;
        /// <summary>
        /// Response from the last strength or skill request, kept until CostumePowerUpResultState
        /// passes it to the result popup.
        /// </summary>
        private CostumeLvUpData _CostumeResponsLvUpData;
        /// <summary>
        /// Active tab, Level or SkillLevel; it selects the API called in
        /// CostumePowerUpAnimationState, is passed to Sort, and tells the popups whether they show
        /// skill levels.
        /// </summary>
        private CostumePowerUpGridTop.PowerupData _Disp;
        /// <summary>
        /// Unsorted master list, replaced as a whole after each successful list load; when the
        /// response list is null, the previous contents stay.
        /// </summary>
        private List<CostumeListData> _CostumeListDataBase = new List<CostumeListData>();
        /// <summary>
        /// Popup currently on screen, created by SearchObject and destroyed by whichever sub-state
        /// finishes with it.
        /// </summary>
        private GameObject _PopupWindow;
        /// <summary>
        /// Point totals copied from the confirm popup when the player accepts; _AfterPoint is
        /// written back into the character's reinforcePoint in CostumePowerUpResultState.
        /// </summary>
        private int _BeforePoint;
        private int _AfterPoint;

        public override void Show() {
            base.Show();
        }

        public override void Hide() {
            base.Hide();
        }

        /// <summary>
        /// Chooses the first sub-state, so the screen starts by loading the costume list from the
        /// server.
        /// </summary>
        protected override void Initialize() {
			Debug.Log("CostumePowerUpState Start");
            SetState<CostumePowerUpApiLoadState>();
			base.Initialize();
		}

        protected override void Start() {
			base.Start();
		}
		
		// Update is called once per frame
		protected override void Update () {
			base.Update();
		}

        protected override void OnDestroy() {
			base.OnDestroy();
		}
        
        /// <summary>
        /// Cast directly from the sort window's selected line index, so the eight values must stay
        /// in the same positions as the eight labels in GetLineSortList; for example, index 3 gives
        /// GardDowner and the fourth label.
        /// </summary>
        public enum SortDisp {
            LevelUpper,
            LevelDowner,
            GardUpper,
            GardDowner,
            SpeedUpper,
            SpeedDowner,
            RareUpper,
            RareDowner,
        }

        /// <summary>
        /// Reloads the costume list after a power-up finishes. It follows the same request path as
        /// CostumePowerUpApiLoadState, but it goes straight to the redraw state, because the
        /// one-time button and pool setup in CostumePowerUpInitState has already run.
        /// </summary>
        public class CostumeGiveConnectState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            private costumeListAPI _API = new costumeListAPI();

           public override void OnEnter(){
                Debug.Log("CostumeGiveConnectState OnEnter");
                _API.success_handler = Success;
                _API.failure_handler = Error;
                // The local loading object stays visible from here until Success hides it.
                _API.Request(state_machine_.main_state_machine_.GetCharacterId());
                state_machine_._LoadingObj.SetActive(true);
           }

            void Success(costumeListRespons responce){
                //遅延評価しちゃうの防止
                if(responce.costumeList!=null){
                    // Copies the elements into a new array and a new list, so the stored master
                    // list is a separate object from the response's collection.
                    var bb = new CostumeListData[responce.costumeList.Count];
                    state_machine_._CostumeListDataBase = new List<CostumeListData>();
                    responce.costumeList.CopyTo(bb);
                    state_machine_._CostumeListDataBase.AddRange(bb);
                }
                Debug.Log(responce.costumeList);
                if (state_machine_._LoadingObj != null)
                {
                    state_machine_._LoadingObj.SetActive(false);
                }
                state_machine_.SetState<CostumePowerUpDispInitState>();
            }

            /// <summary>
            /// Clears the global loading indicator and re-enables input before opening the error
            /// window, so the player can press its buttons; ErrorState receives the player's
            /// choice.
            /// </summary>
            void Error(ErrorClass responce){
                GameSystem.instance.loading_indicator.SetActive(false);
			    GameSystem.instance.input_service.isInputEnable = true;
			    GameSystem.instance.error_window.Open(responce, true,false,ErrorState);
            }
            
            /// <summary>
            /// True retries by entering this same state again, which sends the request a second
            /// time through OnEnter; false leaves for the home menu scene.
            /// </summary>
            void ErrorState( bool result ) {	
					if ( result == true ) {
						state_machine_.SetState<CostumeGiveConnectState>();
					} else {
						GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null );
					}
			}
        }

        
        /// <summary>
        /// Sends the power-up request and plays the level-up effect. l_state steps from 0 (waiting
        /// for the server) to 1 (starting the effect) to 2 (waiting for the effect to finish) and
        /// then moves on to the result state.
        /// </summary>
        public class CostumePowerUpAnimationState : SubStateBase<CostumePowerUpState, PartnerDetail> {
            costumeStrengthAPI _StrengthAPI = new costumeStrengthAPI();
            costumeSkillAPI _SkillAPI = new costumeSkillAPI();
            private bool is_success = false;
            private int l_state;

           public override void OnEnter(){
                // The Level tab calls the strength API, and the SkillLevel tab calls the skill API
                // with an extra leading argument of 1. Both send the dropped costume's id and the
                // count chosen in the popup, which is why the popup was only hidden, not
                // destroyed, when the player confirmed.
                if(state_machine_._Disp == CostumePowerUpGridTop.PowerupData.Level){
                    _StrengthAPI.success_handler = StrengthSuccess;
                    _StrengthAPI.failure_handler = Error;
                    _StrengthAPI.Request(state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().GetDropCostumeData().costumeData.costumeId,
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().LvUpNum());
                }
                else if(state_machine_._Disp == CostumePowerUpGridTop.PowerupData.SkillLevel){
                    _SkillAPI.success_handler = SkillSuccess;
                    _SkillAPI.failure_handler = Error;
                    _SkillAPI.Request(1,
                    state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().GetDropCostumeData().costumeData.costumeId,
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().LvUpNum());
                }
                state_machine_._LoadingObj.SetActive(true);
           }
           /// <summary>
           /// Each frame advances at most one step: step 0 waits for the success callback to set
           /// is_success and then shows the alpha mask, step 1 starts the effect once, and step 2
           /// polls until the effect ends. The effect therefore starts on the frame after the mask
           /// appears.
           /// </summary>
           public override void OnUpdate(){
                if(l_state == 0){
                    if(is_success){
                        if (state_machine_._LoadingObj != null)
                        {
                            state_machine_._LoadingObj.SetActive(false);
                        }
                       state_machine_._LvUpAlphaMask.SetActive(true);
                       l_state++;
                    }
                }
                else if(l_state == 1){
                    state_machine_.main_state_machine_.LevelUpEffectInit();
                    state_machine_.main_state_machine_.LevelUpEffectPlay();

                    l_state++;
                }
                else if(l_state == 2){
                    if(state_machine_.main_state_machine_.LevelUpEffectIsEnd())
                    {
                        state_machine_._LvUpAlphaMask.SetActive(false);
                        state_machine_.SetState<CostumePowerUpResultState>();
                    }
                }
                base.OnUpdate();
           }

           public override void OnExit(){
                base.OnExit();
           }

            /// <summary>
            /// Stores the response for the result popup and destroys the hidden confirm popup, so
            /// CostumePowerUpResultState can create a fresh one; setting is_success lets OnUpdate
            /// leave step 0.
            /// </summary>
            void StrengthSuccess(costumeStrengthRespons response){
                state_machine_._CostumeResponsLvUpData = response.costumeList;
                Debug.Log(response.costumeList);
                Destroy(state_machine_._PopupWindow);
                is_success = true;

            }
            
            /// <summary>
            /// Same handling as StrengthSuccess, but for the skill-level request.
            /// </summary>
            void SkillSuccess(costumeSkillRespons respons){
                state_machine_._CostumeResponsLvUpData = respons.costumeList;
                Debug.Log(respons.costumeList);
                Destroy(state_machine_._PopupWindow);
                is_success = true;

            }

            void Error(ErrorClass responce){
                GameSystem.instance.loading_indicator.SetActive(false);
			    GameSystem.instance.input_service.isInputEnable = true;
			    GameSystem.instance.error_window.Open(responce, true,false, ErrorState);
            }

            /// <summary>
            /// True retries by entering this state again, which sends the same request through
            /// OnEnter; false leaves for the home menu.
            /// </summary>
            void ErrorState( bool result ) {	
					if ( result == true ) {
						state_machine_.SetState<CostumePowerUpAnimationState>();
					} else {
						GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null );
					}
			}
        }

        /// <summary>
        /// First sub-state of the screen: it fetches the costume list for the current character and
        /// then continues to one-time setup.
        /// </summary>
        public class CostumePowerUpApiLoadState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            private costumeListAPI _API = new costumeListAPI();
            
            public override void OnEnter(){
                Debug.Log("CostumePowerUpApiLoadState OnEnter");
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request(state_machine_.main_state_machine_.GetCharacterId());
                state_machine_._LoadingObj.SetActive(true);

                base.OnEnter();
            }
            public override void OnExit(){
                Debug.Log("CostumePowerUpApiLoadState OnExit");
                base.OnExit();
            }

            void Success(costumeListRespons responce){
                if(responce.costumeList!=null){
                    var bb = new CostumeListData[responce.costumeList.Count];
                    state_machine_._CostumeListDataBase = new List<CostumeListData>();
                    responce.costumeList.CopyTo(bb);
                    state_machine_._CostumeListDataBase.AddRange(bb);
                }
                Debug.Log(responce.costumeList);
                if (state_machine_._LoadingObj != null)
                {
                    state_machine_._LoadingObj.SetActive(false);
                }
                // Goes to the setup state instead of the redraw state, because the button handlers
                // and the grid pool do not exist yet on the first load.
                state_machine_.SetState<CostumePowerUpInitState>();
            }

            void Error(ErrorClass responce){
                GameSystem.instance.loading_indicator.SetActive(false);
			    GameSystem.instance.input_service.isInputEnable = true;
			    GameSystem.instance.error_window.Open(responce,true,false, ErrorState);
            }

            /// <summary>
            /// True retries the load by entering this state again; false leaves for the home menu.
            /// </summary>
            void ErrorState( bool result )
			{
				if ( result == true )
				{
						state_machine_.SetState<CostumePowerUpApiLoadState>();
				}
				else
				{
						GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null );
				}
			}
        }

        /// <summary>
        /// Redraws the whole screen from _CostumeListDataBase using the current tab and sort line,
        /// then moves straight to CostumePowerUpDispState. Every tab switch, sort change, cancelled
        /// popup and reload comes back through here.
        /// </summary>
        public class CostumePowerUpDispInitState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            public override void OnEnter(){
                // The point label uses the first character whose id equals the current character
                // id; Where(...).ToArray()[0] throws if no character matches.
                Debug.Log("CostumePowerUpDispInitState OnEnter");
                //所持コスチュームポイント
                state_machine_._InfoWindow.GetComponent<DetailInfoWindow>().ChangeTopLabel("強化ポイント",state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint.ToString());
                //ソートボタンを表示
                state_machine_._SortButton.SetActive(true);

                //ソート情報を得る。
                state_machine_._Response = state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().Sort(state_machine_._CostumeListDataBase, state_machine_._Disp, (SortDisp)state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().GetLineSortID());

                //必要データをグリッドに渡して必要なオブジェクトを生成してもらう
                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().ItemDataCreate(state_machine_._Response);

                //コスチュームの数を求める。
                if (state_machine_._Response != null)
                {
                    // The count comes from the grid's child count after ItemDataCreate, not from
                    // _Response.Count.
                    state_machine_._Num.text = state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().GetChildCount().ToString();
                }
                else
                {
                    state_machine_._Num.text = "0";
                }

                //ソートの名前
                state_machine_._SortButton.transform.FindChild("Label").GetComponent<UILabel>().text = state_machine_.GetLineSortList()[state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().GetLineSortID()];

                // The switch to the display state is requested from inside OnEnter, so this state
                // only performs one redraw per entry.
                state_machine_.SetState<CostumePowerUpDispState>();
                base.OnEnter();
            }

            /// <summary>
            /// Runs each time the redraw finishes, so the six panels managed by showUI are shown
            /// again after every redraw.
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("CostumePowerUpDispInitState OnExit");
                // UI表示開始処理
                state_machine_.showUI();
                base.OnExit();
            }
        }

        /// <summary>
        /// Idle screen state that polls two events every frame: the sort window closing and a
        /// costume being dropped on the grid.
        /// </summary>
        public class CostumePowerUpDispState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            public override void OnEnter(){
                Debug.Log("CostumePowerUpDispState OnEnter");
                base.OnEnter();
            }

            /// <summary>
            /// When the sort window reports that it is finished, the window is closed, the scroll
            /// view depth is set back to 3 (OpenSortWindow lowered it to 0), and the end flag is
            /// cleared so the same result is not handled again on the next frame. The list is then
            /// re-sorted and the screen is redrawn.
            /// </summary>
            public override void OnUpdate(){
                //ソートウィンドウ操作結果判定
                if(state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().IsEnd()){
                    //ソートウィンドウ
                    state_machine_._SortWindowRoot.SetActive(false);
                    //スクロールバー
                    state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
                    //ソート終了フラグ降ろす
                    state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().SetEnd(false);

                    //ソート情報を得る。
                    state_machine_._Response = state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().Sort(state_machine_._CostumeListDataBase, state_machine_._Disp,(SortDisp)state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().GetLineSortID());

                    state_machine_.SetState<CostumePowerUpDispInitState>();
                }

                //ドロップ判定
                if(state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().GetDropState()){
                    // A costume dropped on the grid opens the level-up confirm popup for that
                    // costume.
                    state_machine_.SetState<CostumePowerUpLevelUpState>();
                }

                base.OnUpdate();
            }

            public override void OnExit(){
                Debug.Log("CostumePowerUpDispState OnExit");
                base.OnExit();
            }
        }

        /// <summary>
        /// One-time setup after the first load. It binds the back, weapon, sort and tab buttons,
        /// sets the default Level tab, creates the grid pool, centers the character, and
        /// initializes the sort window before the first redraw.
        /// </summary>
        public class CostumePowerUpInitState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            public override void OnEnter(){
                Debug.Log("CostumePowerUpInitState OnEnter");

                //戻るボタン
                EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, GotoDetail);
                //武器強化ボタン
                EventDelegate.Set(state_machine_._WeaponChange.GetComponent<UIButton>().onClick, GotoWeaponPowerUp);

                //ソート
                EventDelegate.Set(state_machine_._SortButton.GetComponent<UIButton>().onClick, OpenSortWindow);
                // The left tab selects the Level view and the center tab selects the SkillLevel
                // view.
                EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().LeftTabButton().onClick,DispLeft);
                EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().CenterTabButton().onClick,DispCenter);

	            //表示設定ヘッダー初期値
                state_machine_._Disp = CostumePowerUpGridTop.PowerupData.Level;

                //Pool初期化
                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().CreatePoolData();

                //タブ初期化
                state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();

                state_machine_.main_state_machine_.CenterStandingCharacter();

                // The sort window is initialized with a key string of its own; GetLineSortID later
                // returns the line chosen in this window.
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().Initialize("CostumePowerUpSort");

                //画面全体処理初回開始
                state_machine_.SetState<CostumePowerUpDispInitState>();

                base.OnEnter();
            }

            public override void OnExit()
            {
                Debug.Log("CostumePowerUpInitState OnExit");
                state_machine_.showUI();
                base.OnExit();
            }
            
            /// <summary>
            /// Returns to the power-up menu. It hides this screen's panels, gives PowerUpState the
            /// main state machine before showing it, and releases the sort and grid pools created
            /// during setup before hiding this screen.
            /// </summary>
            void GotoDetail()
            {
                state_machine_.main_state_machine_.BackSE();
                state_machine_.hideUI();
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
	            state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUpState>().Show();
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().ReleasePoolData();
                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().DestoryPoolData();
                state_machine_.Hide();

            }

            /// <summary>
            /// Switches to the weapon power-up screen using the same hand-off and pool release as
            /// GotoDetail.
            /// </summary>
            void GotoWeaponPowerUp()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_.hideUI();
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<WeaponPowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<WeaponPowerUpState>().Show();
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().ReleasePoolData();
                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().DestoryPoolData();
                state_machine_.Hide();

            }

            /// <summary>
            /// Opens the sort window and drops the scroll view's depth to 0, so the window's panel
            /// can draw above the list; CostumePowerUpDispState restores the depth to 3 when the
            /// window ends.
            /// </summary>
            void OpenSortWindow(){

                state_machine_.main_state_machine_.SelectSE();

                state_machine_._SortWindowRoot.SetActive(true);
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;

                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().Show(state_machine_.GetLineSortList(), 0);
            }

            /// <summary>
            /// Switches to the Level tab, rebuilds the grid from the last sorted list, and disables
            /// the left tab button; the redraw state then sorts again for the new tab and rebuilds
            /// the grid.
            /// </summary>
            void DispLeft(){
                state_machine_.main_state_machine_.SelectSE();

                state_machine_._Disp = CostumePowerUpGridTop.PowerupData.Level;

                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().ItemDataCreate(state_machine_._Response);
                state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();

                state_machine_.SetState<CostumePowerUpDispInitState>();
            }

            /// <summary>
            /// Same as DispLeft, but for the SkillLevel tab, and it disables the center tab button.
            /// </summary>
            void DispCenter(){
                state_machine_.main_state_machine_.SelectSE();

                state_machine_._Disp = CostumePowerUpGridTop.PowerupData.SkillLevel;

                state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().ItemDataCreate(state_machine_._Response);
                state_machine_._TabList.GetComponent<TabList>().CenterButtonDisable();

                state_machine_.SetState<CostumePowerUpDispInitState>();
            }
        }

        /// <summary>
        /// Creates the confirm popup for the dropped costume and gives it the costume, the
        /// character's current reinforcePoint, and whether the skill tab is active.
        /// </summary>
        public class CostumePowerUpLevelUpState : SubStateBase<CostumePowerUpState, PartnerDetail> {

            public override void OnEnter(){
                Debug.Log("CostumePowerUpLevelUpState OnEnter");

                //ポップアップ
                state_machine_.SearchObject("WeaponLevelUp");

                //レベルアップウィンドウに渡す
                var SendData = state_machine_._GridList.GetComponent<CostumePowerUpGridTop>().GetDropCostumeData();
                state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetCostumeData(SendData);

                var _CharacterData = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint;

                state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().Show(state_machine_._Root, LevelUpStepOne.DispState.Costume, _CharacterData, state_machine_._Disp == CostumePowerUpGridTop.PowerupData.SkillLevel);
                base.OnEnter();
            }

            public override void OnUpdate(){
                // When the popup ends: on accept, it is hidden rather than destroyed, because
                // CostumePowerUpAnimationState still reads LvUpNum from it, and the before and
                // after points are saved. On cancel, it is destroyed and the screen is redrawn
                // unchanged.
                if(state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().isEndCheck()){
                    if (state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().GetResult()){
                        state_machine_._PopupWindow.SetActive(false);

                        state_machine_._BeforePoint = state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().BeforePoint;
                        state_machine_._AfterPoint = state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().AfterPoint;
                        state_machine_.SetState<CostumePowerUpAnimationState>();
                    }
                    else{
                        Destroy(state_machine_._PopupWindow);
                        state_machine_.SetState<CostumePowerUpDispInitState>();
                    }
                }

                base.OnUpdate();
            }

            public override void OnExit(){

                base.OnExit();
            }
        }

        /// <summary>
        /// Shows the outcome in a new popup built from the same prefab, fed with the server
        /// response and the saved before and after points.
        /// </summary>
        public class CostumePowerUpResultState : SubStateBase<CostumePowerUpState, PartnerDetail> {
            public override void OnEnter(){
                Debug.Log("CostumePowerUpResultState OnEnter");
                //ポップアップ
                state_machine_.SearchObject("WeaponLevelUp");
                state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetResultCostumeData(state_machine_._CostumeResponsLvUpData);

                //強化ポイント反映
                var _Character = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0];
                // Writes the new total into the character record, so the next redraw shows it; for
                // example, points of 120 before and 70 after leave reinforcePoint at 70.
                _Character.reinforcePoint = state_machine_._AfterPoint;

                state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().ShowTake3(state_machine_._BeforePoint, state_machine_._AfterPoint, state_machine_._Disp == CostumePowerUpGridTop.PowerupData.SkillLevel,LevelUpStepOne.DispState.Costume);

                base.OnEnter();
            }

            public override void OnUpdate(){
                // When the result popup closes, it is destroyed and the list is fetched again, so
                // the grid shows the costumes' updated levels.
                if(state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().isEndCheck()){
                    Destroy(state_machine_._PopupWindow);

                    state_machine_.SetState<CostumeGiveConnectState>();
                }

                base.OnUpdate();
            }
        }
        /// <summary>
        /// Sort labels in the same order as SortDisp, indexed by the sort window's line id both for
        /// the sort button's text and for the window's list.
        /// </summary>
        private List<string> GetLineSortList()
        {
            var list = new List<string>();
            list.Add("レベル昇順");
            list.Add("レベル降順");
            list.Add("耐久力昇順");
            list.Add("耐久力降順");
            list.Add("機敏さ昇順");
            list.Add("機敏さ降順");
            list.Add("レア度昇順");
            list.Add("レア度降順");

            return list;
        }

        //特定のオブジェクトをみつけてコピーして生成
        private void SearchObject(string name) {
            foreach (GameObject prefab in PopupWindow) {
                if (prefab.name == name) {
                    _PopupWindow = (GameObject)GameObject.Instantiate(prefab);
                    _PopupWindow.transform.SetParent(_Root);
                    _PopupWindow.transform.localPosition = Vector3.zero;
                    _PopupWindow.transform.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Shows the six main panels through their MenuUIBase components; the scroll view, tab
        /// list, sort window and loading object are not touched here.
        /// </summary>
        private void showUI()
        {
            _Discription.GetComponent<MenuUIBase>().showUI();
            _InfoWindow.GetComponent<MenuUIBase>().showUI();
            _GridList.GetComponent<MenuUIBase>().showUI();
            _SortButton.GetComponent<MenuUIBase>().showUI();
            _BackButton.GetComponent<MenuUIBase>().showUI();
            _WeaponChange.GetComponent<MenuUIBase>().showUI();
        }

        /// <summary>
        /// Hides the same six panels that showUI shows; called before handing control to another
        /// power-up screen.
        /// </summary>
        private void hideUI()
        {
            _Discription.GetComponent<MenuUIBase>().hideUI();
            _InfoWindow.GetComponent<MenuUIBase>().hideUI();
            _GridList.GetComponent<MenuUIBase>().hideUI();
            _SortButton.GetComponent<MenuUIBase>().hideUI();
            _BackButton.GetComponent<MenuUIBase>().hideUI();
            _WeaponChange.GetComponent<MenuUIBase>().hideUI();
        }

    }
}
