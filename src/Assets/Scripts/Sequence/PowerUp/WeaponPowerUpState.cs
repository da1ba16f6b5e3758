/*
 * Runs the weapon power-up screen as a sub state machine whose nested states run one after another
 * on a shared instance. Initialize enters WeaponPowerUpApiLoadState, which fetches the character's
 * weapons. WeaponPowerUpConnectItemState then fetches items, WeaponPowerUpInitState binds the
 * buttons, and WeaponPowerUpDispInitState sorts and fills the grid before WeaponPowerUpDispState
 * waits for input. Dropping a weapon opens a popup in WeaponPowerUpLevelUpState; confirming it
 * sends the request for the current tab in WeaponPowerUpAnimationState, shows the outcome in
 * WeaponPowerUpResultState, and reloads the weapons through WeaponGiveConnectState. The nested
 * states share data only through the outer instance's private fields: weapon lists, tab and sort
 * choices, the live popup, held items and carried point values.
 */
using UnityEngine;
using System;
using Common;
using WebClient;
using WebClient.API;
using System.Linq;
using WebClient.Struct;
using System.Collections.Generic;
using Main;

namespace PowerUp
{
    public class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, PartnerDetail>
    {
        /// <summary>
        /// _Discription, _InfoWindow and _GridList are among the roots that showUI and hideUI
        /// toggle through their MenuUIBase components. If one of them lacks that component,
        /// GetComponent returns null and the call on it throws. _GridList must also carry
        /// WeaponGridTop, which does the sorting, the pooling and the drop detection.
        /// </summary>
        [SerializeField]
        GameObject _Discription;
        [SerializeField]
        GameObject _InfoWindow;
        [SerializeField]
        GameObject _GridList;
        /// <summary>
        /// The UIPanel depth of the scroll view is lowered to 0 while the sort window is open, and
        /// WeaponPowerUpDispState sets it back to 3 when the window reports it has finished.
        /// </summary>
        [SerializeField]
        GameObject _ScrollView;

        [SerializeField]
        GameObject _SortButton_List;
        [SerializeField]
        GameObject _SortButton_Sort;
        [SerializeField]
        GameObject _SortButton_Filter;
        /// <summary>
        /// _SortWindowRoot is activated when a sort or filter list opens and deactivated once its
        /// SortWindow_Single reports IsEnd.
        /// </summary>
        [SerializeField]
        GameObject _SortWindowRoot;
        [SerializeField]
        GameObject _BackButton;
        [SerializeField]
        GameObject _CostumeChange;

        [SerializeField]
        GameObject _TabList;
        /// <summary>
        /// Parent transform for instantiated popups; it is also passed to WeaponLevelUpCtrl.Show.
        /// </summary>
        [SerializeField]
        Transform	_Root;
        [SerializeField]
        GameObject _LoadingObj;

        [SerializeField]
        UILabel _Num;

        /// <summary>
        /// Shown from the moment a request succeeds in WeaponPowerUpAnimationState until the
        /// level-up effect ends, then hidden before the result state is entered.
        /// </summary>
        [SerializeField]
        GameObject _LvUpAlphaMask;

        private List<WeaponListData> _WeaponResponse;
        private List<WeaponListData> _WeaponResponseBase;

        /// <summary>
        /// Popup prefabs that SearchObject matches by GameObject name; _PopupWindow holds the
        /// single live instance, which is destroyed on cancel, on request success and after the
        /// result is shown.
        /// </summary>
        [SerializeField]
        List<GameObject> PopupWindow;
        GameObject _PopupWindow;

        /// <summary>
        /// _WeaponListData is the sorted and filtered view that the grid displays and that _Num
        /// counts. _WeaponListDataBase is the full list from the server and is the input to every
        /// Sort call, so changing a filter never loses entries.
        /// </summary>
        List<WeaponListData> _WeaponListData = new List<WeaponListData>();
        List<WeaponListData> _WeaponListDataBase = new List<WeaponListData>();


        /// <summary>
        /// _Disp is the selected tab. It decides which request WeaponPowerUpAnimationState sends,
        /// which popup mode is shown, and it is cast to WeaponGridTop.PowerupData for sorting.
        /// </summary>
        private DispState _Disp;
        /// <summary>
        /// The sort and filter choices index GetLine1SortList and GetLine2SortList by enum value,
        /// so the label order must match the enum order.
        /// </summary>
        private SortDisp1 UpperDisp = SortDisp1.RareUpper;
        private SortDisp2 BottomDisp;
		
        /// <summary>
        /// Tells WeaponPowerUpDispState which choice a closed sort window returns: true writes
        /// UpperDisp (sort line), false writes BottomDisp (filter line).
        /// </summary>
        private bool isSortOpenWindow = true;

        /// <summary>
        /// _WeaponResponsLvUpData is filled by the strength and skill success handlers.
        /// _WeaponResponsAwakeData is filled by the awake handler. _ItemRespons comes from
        /// WeaponPowerUpConnectItemState. WeaponPowerUpResultState reads all three.
        /// </summary>
        WeaponLvUpData _WeaponResponsLvUpData = new WeaponLvUpData();
        WeaponData _WeaponResponsAwakeData = new WeaponData();
        itemListRespons _ItemRespons = new itemListRespons();

        /// <summary>
        /// Point totals copied from the popup when the player confirms in
        /// WeaponPowerUpLevelUpState; WeaponPowerUpResultState passes them to ShowTake3 and writes
        /// _AfterPoint back as the character's reinforcePoint.
        /// </summary>
        private int _BeforePoint;
        private int _AfterPoint;

        /// <summary>
        /// The cast to WeaponGridTop.PowerupData converts by numeric value, so Level 0, Skill 1 and
        /// Awake 2 must line up with that enum's values.
        /// </summary>
        private enum DispState : int
        {
            Level = 0  ,
            Skill = 1  ,
            Awake = 2  ,
        }

        public enum SortDisp1
        {
            LevelUpper = 0 ,
            LevelDowner = 1,
            StrUpper = 2,
            StrDowner = 3,
            RareUpper = 4,
            RareDowner = 5
        }

        public enum SortDisp2
        {
            All    = 0,
            Distance_Near = 1,
            Distance_Middle = 2,
            Distance_Far = 3
        }

        //表示描画<<ここから>>-----------------------------------------------------------------------------------
        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }
        //表示描画<<ここまで>>-----------------------------------------------------------------------------------


        protected override void Initialize()
        {
			Debug.Log("WeaponPowerUpState Start");
            // Disabling the left tab marks Level as the selected tab, which matches the _Disp
            // value set below; the tab handlers later disable whichever tab was pressed.
            _TabList.GetComponent<TabList>().LeftButtonDisable();
            main_state_machine_.CenterStandingCharacter();
            _Disp = DispState.Level;
            // Resets the sort to RareDowner and the filter to All each time the screen
            // initialises, whatever the field initialiser held.
            UpperDisp = SortDisp1.RareDowner;
            BottomDisp = SortDisp2.All;
            // The pools created here are released by DestoryPoolData in GotoDetail and
            // GotoCostumePowerUp when the screen is left.
            _GridList.GetComponent<WeaponGridTop>().CreatePoolData();
            // Starts the load chain: the weapon list first, then the item list, then button
            // binding and the first display.
            SetState<WeaponPowerUpApiLoadState>();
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
            _Discription.GetComponent<MenuUIBase>().showUI(null);
            _InfoWindow.GetComponent<MenuUIBase>().showUI(null);
            _GridList.GetComponent<MenuUIBase>().showUI(null);
            _SortButton_List.GetComponent<MenuUIBase>().showUI(null);
            _BackButton.GetComponent<MenuUIBase>().showUI(null);
            _CostumeChange.GetComponent<MenuUIBase>().showUI(null);
        }

        private void hideUI()
        {
            _Discription.GetComponent<MenuUIBase>().hideUI(null);
            _InfoWindow.GetComponent<MenuUIBase>().hideUI(null);
            _GridList.GetComponent<MenuUIBase>().hideUI(null);
            _SortButton_List.GetComponent<MenuUIBase>().hideUI(null);
            _BackButton.GetComponent<MenuUIBase>().hideUI(null);
            _CostumeChange.GetComponent<MenuUIBase>().hideUI(null);
        }

        /// <summary>
        /// Labels are positional. (int)UpperDisp picks one, so RareDowner (5) selects the sixth
        /// entry. Adding a SortDisp1 value without a label here makes that lookup go out of range.
        /// </summary>
        List<string> GetLine1SortList()
        {
            List<string> returnList = new List<string>();

            returnList.Add("レベル昇順");
            returnList.Add("レベル降順");
            returnList.Add("攻撃力昇順");
            returnList.Add("攻撃力降順");
            returnList.Add("レア度昇順");
            returnList.Add("レア度降順");

            return returnList;
        }

        /// <summary>
        /// Indexed by (int)BottomDisp, in the same order as SortDisp2: All is 0, Distance_Far is 3.
        /// </summary>
        List<string> GetLine2SortList()
        {
            List<string> returnList = new List<string>();

            returnList.Add("すべて");
            returnList.Add("近距離");
            returnList.Add("中距離");
            returnList.Add("遠距離");

            return returnList;
        }


        /// <summary>
        /// Instantiates every prefab in PopupWindow whose name matches, places it under _Root at
        /// the local origin with unit scale, and stores it in _PopupWindow. If several match, the
        /// last one is kept; if none match, _PopupWindow keeps its previous value.
        /// </summary>
        private void SearchObject(string name)
        {
            foreach(var obj in PopupWindow)
            {
                if(obj.name == name){
                    _PopupWindow = Instantiate(obj);
                    _PopupWindow.transform.SetParent(_Root);
                    _PopupWindow.transform.localPosition = Vector3.zero;
                    _PopupWindow.transform.localScale = Vector3.one;
                }
            }
        }


        //装備を個別でもらう
        public class WeaponGiveConnectState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            /// <summary>
            /// Reloads the weapon list after a power-up result; unlike WeaponPowerUpApiLoadState it
            /// goes straight to WeaponPowerUpDispInitState, skipping the item request and the
            /// button binding.
            /// </summary>
            weaponListAPI _API = new weaponListAPI();

            public override void OnEnter()
            {
				Debug.Log("WeaponGiveConnectState OnEnter");
                // Handlers are set before Request so that a quick reply finds them; the loading
                // object stays visible until Success hides it.
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request(state_machine_.main_state_machine_.GetCharacterId());
                state_machine_._LoadingObj.SetActive(true);
            }
            private void Success(WebClient.API.weaponListRespons responce)
            {
                state_machine_._WeaponListData = new List<WeaponListData>();
                state_machine_._WeaponListData = responce.weaponList;
                if (responce.weaponList != null) {
                    MasterCharacterWeapons masterCharacterWeapons =  GameSystem.instance.master_data_service.masterCharacterWeapons;
                    MasterEvolutions masterEvolutions = GameSystem.instance.master_data_service.masterEvolutions;

                    foreach (var date in state_machine_._WeaponListData)
                    {
                        // Evolution costs are filled in only for weapons that have no evolData
                        // yet, are below evolutionMax, and have a master rarity above 0; the rest
                        // keep whatever evolData the server sent.
                        if (date.evolData == null && date.weaponData.evolution < date.weaponData.evolutionMax && masterCharacterWeapons[date.weaponData.weaponId].rarity > 0)
                        {
                            date.evolData = new EvolData();
                            int rarity  = masterCharacterWeapons[date.weaponData.weaponId].rarity;
                            int weaponType = masterCharacterWeapons[date.weaponData.weaponId].weaponType;
                            int evoltion  = date.weaponData.evolution;

                            // The master key joins rarity, weapon type and current evolution with
                            // underscores: rarity 3, weaponType 2, evolution 1 looks up "3_2_1"
                            // and stores its itemId and cnt as the required item and amount.
                            date.evolData.evolItem = masterEvolutions[rarity + "_" + weaponType + "_" + evoltion].itemId;
                            date.evolData.evolItemValue = masterEvolutions[rarity + "_" + weaponType + "_" + evoltion].cnt;
                        }
                    }

                    // Copies the entries into a separate list object so that _WeaponListDataBase
                    // keeps the server order as the unsorted source for later Sort calls. The
                    // entries themselves are shared with _WeaponListData.
                    WeaponListData[] weaponListData = new WeaponListData[responce.weaponList.Count];
                    state_machine_._WeaponListDataBase = new List<WeaponListData>();
                    responce.weaponList.CopyTo(weaponListData);
                    state_machine_._WeaponListDataBase.AddRange(weaponListData);
                }
                Debug.Log(responce.weaponList);
                if(state_machine_._LoadingObj != null)
                {
                    state_machine_._LoadingObj.SetActive(false);
                }
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }
            /// <summary>
            /// Hides the global loading indicator, re-enables input, and hands the outcome to
            /// ErrorState through the error window's callback.
            /// </summary>
            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            /// <summary>
            /// A true result retries by re-entering this state, which sends the request again;
            /// false leaves for the home menu scene.
            /// </summary>
            private void ErrorState(bool result)
            {
                if (result)
                {
                    state_machine_.SetState<WeaponGiveConnectState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
        }

        //アニメーション進行
        public class WeaponPowerUpAnimationState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            /// <summary>
            /// is_success is set only by the three success handlers; l_state steps the sequence 0
            /// waiting for the reply, 1 starting the effect, 2 waiting for the effect to end.
            /// </summary>
            private bool is_success;
            private int l_state;

            weponStrengthAPI _StrengthAPI = new weponStrengthAPI();
            weaponSkillAPI _SkillAPI = new weaponSkillAPI();
            weaponEvolAPI _AwakeAPI = new weaponEvolAPI();

            public override void OnEnter()
            {
                l_state = 0;
                // The tab picks the request: Level sends a strength request with the popup's
                // LvUpNum, Skill sends a skill request with the same count, and any other value
                // sends an evolution request with the weapon id alone.
                if (state_machine_._Disp == DispState.Level)
                {
                    _StrengthAPI.success_handler = StrengthSuccess;
                    _StrengthAPI.failure_handler = Error;
                    // Both arguments come from live objects: the weapon last dropped on the grid
                    // and the popup opened in WeaponPowerUpLevelUpState, which must still exist
                    // when this state is entered.
                    _StrengthAPI.Request(
                        state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropWeaponData().weaponData.weaponId,
                        state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().LvUpNum());
                }
                else if (state_machine_._Disp == DispState.Skill)
                {
                    _SkillAPI.success_handler = SkillSuccess;
                    _SkillAPI.failure_handler = Error;

                    _SkillAPI.Request(1, state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropWeaponData().weaponData.weaponId,
                        state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().LvUpNum());
                }
                else
                {
                    _AwakeAPI.success_handler = AwakeSuccess;
                    _AwakeAPI.failure_handler = Error;
                    _AwakeAPI.Request(state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropWeaponData().weaponData.weaponId);
                }

                state_machine_._LoadingObj.SetActive(true);
            }

            public override void OnUpdate()
            {
                // Polls each frame until a success handler sets is_success; an error instead opens
                // the error window, whose retry re-enters this state.
                if (l_state == 0)
                {
                    if (is_success)
                    {
                        if (state_machine_._LoadingObj != null)
                        {
                            state_machine_._LoadingObj.SetActive(false);
                        }
                        state_machine_._LvUpAlphaMask.SetActive(true);
                        l_state++;
                    }
                }
                else if (l_state == 1)
                {
                    // The effect is started one frame after the mask is shown, then step 2 polls
                    // LevelUpEffectIsEnd before the result state is entered.
                    state_machine_.main_state_machine_.LevelUpEffectInit();
                    state_machine_.main_state_machine_.LevelUpEffectPlay();
                    l_state++;
                }
                else if (l_state == 2)
                {
                    if (state_machine_.main_state_machine_.LevelUpEffectIsEnd())
                    {
                        state_machine_._LvUpAlphaMask.SetActive(false);
                        state_machine_.SetState<WeaponPowerUpResultState>();
                    }
                }
                base.OnUpdate();
            }

            /// <summary>
            /// Keeps the updated weapon for WeaponPowerUpResultState and destroys the confirmation
            /// popup, because the result state instantiates a new one through SearchObject.
            /// </summary>
            private void StrengthSuccess(weponStrengthRespons response)
            {
                state_machine_._WeaponResponsLvUpData = response.weaponList;
                Debug.Log(response.weaponList);

                Destroy(state_machine_._PopupWindow);

                is_success = true;
            }
            private void SkillSuccess(weaponSkillRespons respons)
            {
                state_machine_._WeaponResponsLvUpData = respons.weaponList;
                Debug.Log(respons.weaponList);
                Destroy(state_machine_._PopupWindow);

                is_success = true;
            }
            /// <summary>
            /// Evolution replies go into _WeaponResponsAwakeData, which WeaponPowerUpResultState
            /// passes to SetAwakeData instead of SetResultWeaponData.
            /// </summary>
            private void AwakeSuccess(weaponEvolRespons respons)
            {
                state_machine_._WeaponResponsAwakeData = respons.weaponList;
                Debug.Log(respons.weaponList);
                Destroy(state_machine_._PopupWindow);

                is_success = true;
            }
            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            private void ErrorState(bool result)
            {
                if (result)
                {
                    state_machine_.SetState<WeaponPowerUpAnimationState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
        }

        //装備を全てもらう
        public class WeaponPowerUpApiLoadState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            /// <summary>
            /// First step of the load chain started by Initialize. It fills the same lists and
            /// evolution costs as WeaponGiveConnectState, but on success it goes on to fetch items.
            /// </summary>
            weaponListAPI _API = new weaponListAPI();

            public override void OnEnter()
            {
				Debug.Log("WeaponPowerUpApiLoadState OnEnter");
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request(state_machine_.main_state_machine_.GetCharacterId());
                state_machine_._LoadingObj.SetActive(true);
                base.OnEnter();
            }

            public override void OnExit()
            {
				Debug.Log("WeaponPowerUpApiLoadState OnExit");
                base.OnExit();
            }

            private void Success(WebClient.API.weaponListRespons responce)
            {
                state_machine_._WeaponListData = new List<WeaponListData>();
                state_machine_._WeaponListData = responce.weaponList;
                if (responce.weaponList != null) {
                    MasterCharacterWeapons masterCharacterWeapons =  GameSystem.instance.master_data_service.masterCharacterWeapons;
                    MasterEvolutions masterEvolutions = GameSystem.instance.master_data_service.masterEvolutions;

                    foreach (var date in state_machine_._WeaponListData)
                    {
                        if (date.evolData == null && date.weaponData.evolution < date.weaponData.evolutionMax && masterCharacterWeapons[date.weaponData.weaponId].rarity > 0)
                        {
                            date.evolData = new EvolData();
                            int rarity  = masterCharacterWeapons[date.weaponData.weaponId].rarity;
                            int weaponType = masterCharacterWeapons[date.weaponData.weaponId].weaponType;
                            int evoltion  = date.weaponData.evolution;

                            date.evolData.evolItem = masterEvolutions[rarity + "_" + weaponType + "_" + evoltion].itemId;
                            date.evolData.evolItemValue = masterEvolutions[rarity + "_" + weaponType + "_" + evoltion].cnt;
                        }
                    }

                    WeaponListData[] weaponListData = new WeaponListData[responce.weaponList.Count];
                    state_machine_._WeaponListDataBase = new List<WeaponListData>();
                    responce.weaponList.CopyTo(weaponListData);
                    state_machine_._WeaponListDataBase.AddRange(weaponListData);
                }
                Debug.Log(responce.weaponList);
                if(state_machine_._LoadingObj != null)
                {
                    state_machine_._LoadingObj.SetActive(false);
                }
                // Items are fetched after weapons so that the display and the popup counts have
                // both lists available.
                state_machine_.SetState<WeaponPowerUpConnectItemState>();
            }
            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            private void ErrorState(bool result)
            {
                if (result)
                {
                    state_machine_.SetState<WeaponPowerUpApiLoadState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
        }

        /// <summary>
        /// Stores the whole item reply in _ItemRespons; WeaponPowerUpLevelUpState and
        /// WeaponPowerUpResultState look up evolution item counts in it by id.
        /// </summary>
        public class WeaponPowerUpConnectItemState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            private itemListAPI _API;

            public override void OnEnter()
            {
                _API = new itemListAPI();
                _API.success_handler = Success;
                _API.failure_handler = Error;
                _API.Request();
                state_machine_._LoadingObj.SetActive(true);
                base.OnEnter();
            }

            private void Success(itemListRespons responce)
            {
                state_machine_._ItemRespons = responce;

                state_machine_._LoadingObj.SetActive(false);
                // Proceeds to WeaponPowerUpInitState, which binds the buttons once and then shows
                // the list.
                state_machine_.SetState<WeaponPowerUpInitState>();
            }
            private void Error(WebClient.API.ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
            }
            private void ErrorState(bool result)
            {
                if (result)
                {
                    state_machine_.SetState<WeaponPowerUpConnectItemState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
        }

        public class AwaikingItem
        {
            public int id;
            public int name;
            public int num;
        }

        //初期化
        public class WeaponPowerUpDispInitState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            public override void OnEnter()
            {
				Debug.Log("WeaponpowerupDispInitState OnEnter");
				
                // Refreshes both sort button labels from the current choices, for example
                // BottomDisp Distance_Near (1) shows the second filter label.
                state_machine_._SortButton_Sort.transform.FindChild("Label").GetComponent<UILabel>().text = state_machine_.GetLine1SortList()[(int)state_machine_.UpperDisp];
                state_machine_._SortButton_Filter.transform.FindChild("Label").GetComponent<UILabel>().text = state_machine_.GetLine2SortList()[(int)state_machine_.BottomDisp];
                // Reads reinforcePoint from the first character entry whose characterId equals the
                // current id; ToArray()[0] throws if no entry matches.
                state_machine_._InfoWindow.GetComponent<DetailInfoWindow>().ChangeTopLabel("強化ポイント",
                    state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint.ToString());


                //武器リスト取得
                state_machine_._WeaponListData = state_machine_._GridList.GetComponent<WeaponGridTop>().Sort(state_machine_._WeaponListDataBase,
                            state_machine_.main_state_machine_.GetCharacterId(), (WeaponGridTop.PowerupData)state_machine_._Disp,
                            state_machine_.UpperDisp, state_machine_.BottomDisp);
                state_machine_._GridList.GetComponent<WeaponGridTop>().ItemDataCreate(state_machine_._WeaponListData);
                // If Sort returns null, the count label shows "0" instead of throwing on Count.
                if(state_machine_._WeaponListData != null)
                {
                    state_machine_._Num.text = state_machine_._WeaponListData.Count.ToString();
                }
                else
                {
                    state_machine_._Num.text = "0";
                }
                // Hands over to the waiting state straight away; OnExit then shows the UI roots
                // with showUI.
                state_machine_.SetState<WeaponPowerUpDispState>();
                base.OnEnter();
            }

            public override void OnUpdate()
            {

                base.OnUpdate();
            }

            public override void OnExit()
            {
				Debug.Log("WeaponPowerUpDispInitState OnExit");
                state_machine_.showUI();
                base.OnExit();
            }
        }

        //ソート呼び出し
        public class WeaponPowerUpDispState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            public override void OnEnter()
            {
				Debug.Log("WeaponPowerUpDispState OnEnter");

                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // When the sort window reports its end, it is hidden, the scroll view depth is
                // restored, and the end flag is cleared so the same close is not handled twice.
                // The chosen index is then stored in the line that was opened.
                if (state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().IsEnd())
                {
                    state_machine_._SortWindowRoot.SetActive(false);

                    state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;

                    state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().SetEnd(false);
                    if(state_machine_.isSortOpenWindow)
                    {
                        // The index is cast straight to the enum, so the sort window must return
                        // positions within GetLine1SortList or GetLine2SortList.
                        state_machine_.UpperDisp = (SortDisp1)state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().GetLineSortID();
                    }else{
                        state_machine_.BottomDisp = (SortDisp2)state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().GetLineSortID();
                    }

                    //武器リスト取得
                    state_machine_._WeaponListData = state_machine_._GridList.GetComponent<WeaponGridTop>().Sort(state_machine_._WeaponListDataBase,
                                state_machine_.main_state_machine_.GetCharacterId(), (WeaponGridTop.PowerupData)state_machine_._Disp,
                                state_machine_.UpperDisp, state_machine_.BottomDisp);
                    // Re-entering WeaponPowerUpDispInitState updates the labels and the grid and
                    // counts the new list before returning here.
                    state_machine_.SetState<WeaponPowerUpDispInitState>();
                }
                // A weapon dropped on the grid opens the power-up popup.
                if(state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropState())
                {
                    state_machine_.SetState<WeaponPowerUpLevelUpState>();
                }

                base.OnUpdate();
            }

            public override void OnExit()
            {
				Debug.Log("WeaponPowerUpDispState OnExit");

                base.OnExit();
            }
        }

        //初期化
        public class WeaponPowerUpInitState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            public override void OnEnter()
            {
				Debug.Log("WeaponPowerUpInitState OnEnter");
                // EventDelegate.Set replaces any earlier handler on each button, so entering this
                // state again does not stack callbacks.
                EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, GotoDetail);
                EventDelegate.Set(state_machine_._CostumeChange.GetComponent<UIButton>().onClick, GotoCostumePowerUp);
                EventDelegate.Set(state_machine_._SortButton_Sort.GetComponent<UIButton>().onClick, OpenSortWindowUpper);
                EventDelegate.Set(state_machine_._SortButton_Filter.GetComponent<UIButton>().onClick, OpenSortWindowBottom);

                EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().LeftTabButton().onClick, DispLeft);
                EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().CenterTabButton().onClick, DispCenter);
                EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().RightTabButton().onClick, DispRight);

                // Initialises the sort window once per load chain; WeaponGiveConnectState returns
                // to the display without passing through here.
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().Initialize("WeaponPowerUpSort");
                state_machine_.SetState<WeaponPowerUpDispInitState>();

                base.OnEnter();
            }

            public override void OnExit()
            {
				Debug.Log("WeaponPowerUpInitState OnExit");
                state_machine_.showUI();
                base.OnExit();
            }

            /// <summary>
            /// Plays the back sound, hides this screen's UI, shows PowerUpState after pointing it
            /// at the same main state machine, releases the sort window pool and the grid pool, and
            /// hides this screen.
            /// </summary>
            private void GotoDetail()
            {
                // 戻る効果音
                state_machine_.main_state_machine_.BackSE();
                state_machine_.hideUI();
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<PowerUpState>().Show();
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().ReleasePoolData();
                state_machine_._GridList.GetComponent<WeaponGridTop>().DestoryPoolData();
                state_machine_.Hide();
            }

            /// <summary>
            /// Same hand-over as GotoDetail, but it plays the select sound and shows
            /// CostumePowerUpState instead.
            /// </summary>
            private void GotoCostumePowerUp()
            {
                // 決定効果音
                state_machine_.main_state_machine_.SelectSE();
                state_machine_.hideUI();
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumePowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumePowerUpState>().Show();
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().ReleasePoolData();
                state_machine_._GridList.GetComponent<WeaponGridTop>().DestoryPoolData();

                state_machine_.Hide();
            }

            /// <summary>
            /// Marks the sort line as open so that WeaponPowerUpDispState writes the returned index
            /// into UpperDisp, and preselects the current choice.
            /// </summary>
            private void OpenSortWindowUpper()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_.isSortOpenWindow = true;
                OpenSortWindow(state_machine_.GetLine1SortList(),(int)state_machine_.UpperDisp);
            }

            /// <summary>
            /// Marks the filter line as open so the returned index goes into BottomDisp.
            /// </summary>
            private void OpenSortWindowBottom()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_.isSortOpenWindow = false;
                OpenSortWindow(state_machine_.GetLine2SortList(),(int)state_machine_.BottomDisp);
            }

            //ソート用ウィンドウを開く
            private void OpenSortWindow(List<string> nameList, int _Disp)
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._SortWindowRoot.SetActive(true);
                // The scroll view panel depth goes to 0 while the sort window is shown;
                // WeaponPowerUpDispState restores it to 3 when the window closes.
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
                state_machine_._SortWindowRoot.GetComponent<SortWindow_Single>().Show(nameList, _Disp, null);
            }

            //TabList

            private void DispLeft()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._Disp = DispState.Level;
                state_machine_._WeaponListData = GetSortData(WeaponGridTop.PowerupData.Level);
                state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }

            private void DispCenter()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._Disp = DispState.Skill;
                state_machine_._WeaponListData = GetSortData(WeaponGridTop.PowerupData.SkillLevel);
                state_machine_._TabList.GetComponent<TabList>().CenterButtonDisable();
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }
            private void DispRight()
            {
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._Disp = DispState.Awake;
                state_machine_._WeaponListData = GetSortData(WeaponGridTop.PowerupData.Awake);
                state_machine_._TabList.GetComponent<TabList>().RightButtonDisable();
                state_machine_.SetState<WeaponPowerUpDispInitState>();
            }
            /// <summary>
            /// Sorts the full list for the given tab with RareDowner and All, whatever the current
            /// sort and filter choices are.
            /// </summary>
            private List<WeaponListData> GetSortData(WeaponGridTop.PowerupData _Type)
            {
                return state_machine_._GridList.GetComponent<WeaponGridTop>().Sort(state_machine_._WeaponListDataBase,
                    state_machine_.main_state_machine_.GetCharacterId(), _Type,
                    SortDisp1.RareDowner,  SortDisp2.All);
                
            }
        }

        //レベルアップ呼び出し
        public class WeaponPowerUpLevelUpState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            public override void OnEnter()
            {
				Debug.Log("WeaponPowerUpLevelUpState OnEnter");
                // Creates the popup named "WeaponLevelUp" and gives it the dropped weapon; the
                // later GetComponent calls throw if no prefab of that name is in PopupWindow.
                state_machine_.SearchObject("WeaponLevelUp");
                WeaponListData WeaponList = state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropWeaponData();
                state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetWeaponData(WeaponList);

                int ReinforCePoint = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint;

                // For the awake tab the popup gets the held count of the weapon's evolution item,
                // or 0 when the item list has no entry with that id. The skill flag passed here is
                // necessarily false.
                if (state_machine_._Disp == DispState.Awake)
                {
                    int itemNum = 0;
                    // Reads evolData.evolItem, which WeaponGiveConnectState and
                    // WeaponPowerUpApiLoadState fill only for weapons that can still evolve and
                    // have a rarity above 0; weapons without evolData throw here.
                    if (state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList() != null &&
                        0 < state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList().Count)
                    {
                        itemNum = state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList()[0].cnt;
                    }
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().Show(state_machine_._Root, LevelUpStepOne.DispState.Awake, ReinforCePoint,
                        (state_machine_._Disp == DispState.Skill), 
                        itemNum, null);
                }
                else
                {
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().Show(state_machine_._Root, LevelUpStepOne.DispState.Weapon, ReinforCePoint,
                        (state_machine_._Disp == DispState.Skill), 0, null);
                }

                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // Waits for the popup to finish. A confirmed result copies its before and after
                // points and starts the request; a cancel destroys the popup and returns to the
                // list.
                if (state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().isEndCheck())
                {
                    if (state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().GetResult())
                    {
                        state_machine_._BeforePoint = state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().BeforePoint;
                        state_machine_._AfterPoint = state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().AfterPoint;

                        state_machine_.SetState<WeaponPowerUpAnimationState>();
                    }
                    else
                    {
                        Destroy(state_machine_._PopupWindow);
                        state_machine_.SetState<WeaponPowerUpDispInitState>();
                    }
                }

                base.OnUpdate();
            }

            public override void OnExit()
            {
                base.OnExit();
            }
        }

        /// <summary>
        /// 結果表示
        /// </summary>
        public class WeaponPowerUpResultState : SubStateBase<WeaponPowerUpState, PartnerDetail>
        {
            public override void OnEnter()
            {
				Debug.Log("WeaponPowerUpResultState OnEnter");
                // Instantiates a fresh result popup; the one from WeaponPowerUpLevelUpState was
                // destroyed by the success handler.
                state_machine_.SearchObject("WeaponLevelUp");

                if (state_machine_._Disp == DispState.Awake)
                {
                    WeaponListData WeaponList = state_machine_._GridList.GetComponent<WeaponGridTop>().GetDropWeaponData();
                    // Reads the item count before and after subtracting the evolution cost in the
                    // held item list. For example, cnt 10 with evolItemValue 3 gives itemnum 10
                    // and itemnumResult 7, and 7 is what later popups read. The first matching
                    // item is assumed to exist.
                    int itemnum = state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList()[0].cnt ;

                    state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList()[0].cnt -=  WeaponList.evolData.evolItemValue;

                    int itemnumResult = state_machine_._ItemRespons.responce.items.Where(p => p.id == WeaponList.evolData.evolItem).ToList()[0].cnt;

                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetAwakeData(state_machine_._WeaponResponsAwakeData);
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().ShowTake3(state_machine_._BeforePoint, state_machine_._AfterPoint, (state_machine_._Disp == DispState.Skill), LevelUpStepOne.DispState.Awake, WeaponList.evolData.evolItem, itemnum, itemnumResult);
                }
                else if (state_machine_._Disp == DispState.Skill)
                {
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetResultWeaponData(state_machine_._WeaponResponsLvUpData);
                    // Writes _AfterPoint into reinforcePoint of the first entry that
                    // GetCharacterData returns for the current character. The awake branch leaves
                    // that value unchanged.
                    state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint
                    = state_machine_._AfterPoint;
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().ShowTake3(state_machine_._BeforePoint, state_machine_._AfterPoint, (state_machine_._Disp == DispState.Skill), LevelUpStepOne.DispState.Weapon,0,0,0);
                }
                else if(state_machine_._Disp == DispState.Level)
                {
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().SetResultWeaponData(state_machine_._WeaponResponsLvUpData);
                    state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].reinforcePoint
                    = state_machine_._AfterPoint;
                    state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().ShowTake3(state_machine_._BeforePoint, state_machine_._AfterPoint, (state_machine_._Disp == DispState.Skill), LevelUpStepOne.DispState.Weapon,0,0,0);
                }
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // After the popup closes, it is destroyed and the weapon list is fetched again
                // through WeaponGiveConnectState. The item list is not fetched again, so the
                // counts reduced above stay in use.
                if (state_machine_._PopupWindow.GetComponent<WeaponLevelUpCtrl>().isEndCheck())
                {
                    Destroy(state_machine_._PopupWindow);
                    state_machine_.SetState<WeaponGiveConnectState>();
                }
                base.OnUpdate();
            }
        }
    }
}
