/*
 * Runs the present screen of a character detail view as a sub state machine made of nested states
 * that hand control to one another. PresentApiLoadState fetches the bonds, weapon and costume
 * lists. PresentInitState and PresentButtonInitState then build the UI copies and click handlers,
 * PresentDispInitState fills the grid for the current tab, and PresentDispState waits for input.
 * Giving an item runs a reaction script, a server request, result popups and a list reload, then
 * returns to PresentDispInitState. All states share the outer fields: responses, working and full
 * item lists, tab, sort choices, select-all flag and message counters.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;
using WebClient;
using WebClient.API;
using CharaDetail;
using System.Linq;

namespace Present
{
    /// <summary>
    /// Outer machine. Nested states reach its private fields through state_machine_, and reach the
    /// parent PartnerDetail through main_state_machine_. The parent supplies the current character
    /// id, the cached character records, the sound effects and the 3D model.
    /// </summary>
    public class PresentState : SubStateMachineBase<PresentState, PartnerDetail>
    {
        /// <summary>
        /// Index into GetLine2SortList. 0 is the all-characters entry and n is the nth character
        /// from GetCharacterData. It labels the character sort button, is passed as the filter to
        /// WeaponSort and CostumeSort, and is sent with the receive-all request.
        /// </summary>
        private int SortBottomData;
        /// <summary>
        /// Index into GetLine1SortList, also cast to SortData_Order for sorting. The four labels
        /// are listed in the enum's order, so the start value rare_up (2) selects the third label.
        /// </summary>
        private int SortUpperData = (int)SortData_Order.rare_up;
        /// <summary>
        /// Set by whichever sort button opened the shared sort window. PresentDispState reads it
        /// when the window ends to decide whether the chosen ID goes into SortUpperData or
        /// SortBottomData.
        /// </summary>
        private bool isUpper = true;
        [SerializeField]
        private UnityEngine.Transform _PresentRoot = null;
        [SerializeField]
        private GameObject _Discription = null;
        [SerializeField]
        private GameObject _GridList = null;
        [SerializeField]
        private GameObject _SortButton_Condition = null;
        [SerializeField]
        private GameObject _SortButton_Character = null;
        [SerializeField]
        private GameObject _SortButton_List = null;
        [SerializeField]
        private GameObject _BackButton = null;
        [SerializeField]
        private GameObject _ScrollView = null;
        [SerializeField]
        private GameObject _TabList = null;
        [SerializeField]
        private GameObject _AllSelect = null;
        [SerializeField]
        private GameObject _LoadingObj = null;
        [SerializeField]
        private GameObject _Tutorial = null;
        /// <summary>
        /// Runtime instance of _Tutorial. PresentInitState creates it only in tutorial mode, and
        /// Hide destroys it only in tutorial mode.
        /// </summary>
        private GameObject _TutorialObj = null;

        /// <summary>
        /// Prefabs copied at init. Each copy is looked up by its prefab's name, and the states here
        /// read copies named PointWindow, PresentGetWindow, SortWindow_Single, AllPresentWindow and
        /// DiscriptionWindow.
        /// </summary>
        [SerializeField]
        private List<GameObject> _ObjList;
        /// <summary>
        /// Map from prefab name to copy, built in PresentInitState. It is null before that state
        /// runs, so Hide, showUI, hideUI and InfoWindowSetting rely on PresentInitState having run
        /// first.
        /// </summary>
        private Dictionary<string, GameObject> _CopyObjList = null;
        /// <summary>
        /// 表示画面
        /// </summary>
        private DispState _Disp = DispState.Bonds;
        /// <summary>
        /// 隠すUI情報。
        /// </summary>
        private List<bool> is_Hide = new List<bool>();
        /// <summary>
        /// UIを隠す際のID
        /// </summary>
        private enum HideList
        {
            /// <summary>
            /// Only MAX is read here: PresentButtonInitState uses it as the number of false flags
            /// to append to is_Hide.
            /// </summary>
            Discription,
            infoWindow,
            GridList,
            SortButton,
            BackButton,
            MAX,
        }
        /// <summary>
        /// 表示画面。
        /// </summary>
        private enum DispState
        {
            /// <summary>
            /// Declaration order matters. The receive-all request sends (int)_Disp + 2, so Weapon
            /// (0) sends 2 and Costume (1) sends 3, matching the codes the single weapon and
            /// costume requests send.
            /// </summary>
            Weapon,
            Costume,
            Bonds,
        }

        /// <summary>API結果</summary>
        private presentAddRespons ResponseAddData = null;
        /// <summary>
        /// Result of the receive-all request. PresentItemGiveState and PresentAllItemGiveState
        /// consume its newWeponList or newCostumeList one entry per popup, removing the shown entry
        /// on OK.
        /// </summary>
        private presentAddAllRespons ResponseAddAllData = null;
        /// <summary>
        /// Current present list response. Each list loader is handed this object before it starts,
        /// and the loader's result replaces it. The grid, the count label and the info window all
        /// read from it.
        /// </summary>
        private presentListRespons ResponseData = null;
        /// <summary>
        /// Weapon list after the current sort and character filter. It is rebuilt from
        /// ResponsWeaponDataBase on every PresentDispInitState, and GetRareNum and the all-select
        /// window count from it.
        /// </summary>
        private List<presentListRespons.PresentWeaponData> ResponsWeaponData = null;
        /// <summary>
        /// Unfiltered weapon list copied from the last response. Sorting always starts from this
        /// list, so a narrow character filter followed by a wider one still finds every item.
        /// </summary>
        private List<presentListRespons.PresentWeaponData> ResponsWeaponDataBase = null;
        /// <summary>
        /// Costume counterparts of the two weapon lists, filled and rebuilt the same way.
        /// </summary>
        private List<presentListRespons.PresentCostumeData> ResponsCostumeData = null;
        private List<presentListRespons.PresentCostumeData> ResponsCostumeDataBase = null;
        /// <summary>
        /// Character whose presents are shown. It is read once in Initialize and sent with every
        /// request and loader start.
        /// </summary>
        private int charaId = 0;
        /// <summary>
        /// Index of the next script message. Each script state plays the message at this index and
        /// then increments it.
        /// </summary>
        private int nowMessageCount = 0;
        /// <summary>
        /// Number of messages in the loaded script, as returned by PresentGetWindowCtrl.Initialize.
        /// It ends the message loop.
        /// </summary>
        private int maxMessageCount = 0;
        /// <summary>
        /// True while a receive-all flow runs. It is set when the all-present window confirms, and
        /// cleared by PresentDispInitState and by PresentItemGiveState after the last popup.
        /// PresentScriptLoadState, PresentScriptState and PresentItemGiveState branch on it.
        /// </summary>
        private bool is_SelectAll = false;

        public PresentState()
        {
            
        }
        public override void Show()
        {
            base.Show();
        }
        public override void Hide()
        {
            // Puts the tab list into the state PresentInitState and DispLeft use for the bonds
            // tab, before tearing down.
            _TabList.GetComponent<TabList>().LeftButtonDisable();

            if (isTutorial())
            {
                GameObject.Destroy(_TutorialObj);
            }
            // Each prefab name is looked up, removed from the map and its copy destroyed.
            // TryGetValue leaves tgtObj null for a name that is absent, and ObjectDestroy skips
            // null.
            foreach (var obj in _ObjList)
            {
                GameObject tgtObj = null;
                _CopyObjList.TryGetValue(obj.name,out tgtObj);
                _CopyObjList.Remove(obj.name);
                ObjectDestroy(tgtObj);
            }
            base.Hide();
        }
        protected override void Initialize()
        {
            Debug.Log("PresentState Start");
            // Reads the character once, so every request of this visit targets the same character.
            charaId = main_state_machine_.GetCharacterId();
            // Select-all is cleared before loading because the script and give states branch on
            // it. Loading then starts at PresentApiLoadState.
            is_SelectAll = false;
            SetState<PresentApiLoadState>();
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
        /// Null guard, so Hide can pass the result of a failed lookup.
        /// </summary>
        private void ObjectDestroy(GameObject obj)
        {
            if (obj != null)
            {
                GameObject.Destroy(obj);
            }
        }

        /// <summary>
        /// UIを表示する処理。
        /// </summary>
        private void showUI()
        {
            // Shows the description, point window, grid, sort buttons and back button together.
            // The point window is taken from _CopyObjList.
            _Discription.GetComponent<MenuUIBase>().showUI();
            _CopyObjList["PointWindow"].GetComponent<MenuUIBase>().showUI();
            _GridList.GetComponent<MenuUIBase>().showUI();
            _SortButton_List.GetComponent<MenuUIBase>().showUI();
            _BackButton.GetComponent<MenuUIBase>().showUI();
        }
        /// <summary>
        /// UIを非表示にする処理。
        /// </summary>
        private void hideUI(System.Action env = null)
        {
            // Hides the same five parts showUI shows. It is used before a reaction script plays
            // and when leaving the screen.
            _Discription.GetComponent<MenuUIBase>().hideUI();
            _CopyObjList["PointWindow"].GetComponent<MenuUIBase>().hideUI();
            _GridList.GetComponent<MenuUIBase>().hideUI();
            _SortButton_List.GetComponent<MenuUIBase>().hideUI();
            _BackButton.GetComponent<MenuUIBase>().hideUI();
        }
        
        /// <summary>
        /// 上段ソートタイプを取得する処理。
        /// </summary>
        /// <returns>上段ソートリスト</returns>
        private List<string> GetLine1SortList()
        {
            // The order here must match SortData_Order: 0 gettime, 1 rare_down, 2 rare_up, 3
            // none_get. PresentDispInitState uses one index both to pick the label and as the enum
            // value.
            List < string > SortValues = new List<string>();

            SortValues.Add("入手順");
            SortValues.Add("レアリティ低い");
            SortValues.Add("レアリティ高い");
            SortValues.Add("未入手のみ");
            return SortValues;
        }
        /// <summary>
        /// 下段ソートタイプ（キャラクター一覧）を取得する処理。
        /// </summary>
        /// <returns>キャラクター一覧リスト</returns>
        private List<string> GetLine2SortList()
        {
            List<string> SortValues = new List<string>();
            // Entry 0 means all characters. Entry i+1 is the first name of the ith record from
            // GetCharacterData, looked up in the character master by id, so SortBottomData indexes
            // this list directly.
            var master = GameSystem.instance.master_data_service.masterCharacters;
            SortValues.Add("すべて");
            foreach (WebClient.Struct.Character chara in main_state_machine_.GetCharacterData())
            {
                SortValues.Add(master[chara.characterId].characterFirstName);
            }
            return SortValues;
        }

        /// <summary>
        /// 強化ポイントを設定する処理。
        /// </summary>
        /// <param name="reinforcePoint">武器強化ポイント</param>
        private void SetReinforcePoint(int reinforcePoint)
        {
            // Writes into the cached record of the current character, which InfoWindowSetting
            // reads for the weapon and costume tabs. The first record with a matching id is used;
            // with no match, ToArray()[0] throws IndexOutOfRangeException.
            int charaID = main_state_machine_.GetCharacterId();
            var charaData = main_state_machine_.GetCharacterData().Where(p => p.characterId == charaID).ToArray()[0];

            charaData.reinforcePoint = reinforcePoint;
            
        }
        /// <summary>
        /// 強化ポイントを取得する処理。
        /// </summary>
        /// <returns></returns>
        private int GetReinforcePoint()
        {
            // Same record lookup as SetReinforcePoint, but reading the point instead of writing
            // it.
            int charaID = main_state_machine_.GetCharacterId();

            var charaData = main_state_machine_.GetCharacterData().Where(p => p.characterId == charaID).ToArray()[0];

            return charaData.reinforcePoint;

        }
        /// <summary>
        /// infoウィンドウのチェック。
        /// </summary>
        private void InfoWindowSetting()
        {
            // Bonds shows the dear level from ResponseData. Weapons and costumes share one label
            // fed by the reinforce point in the cached character record, which the add-request
            // success handlers keep in step with the server.
            switch (_Disp)
            {
                case DispState.Bonds:
                    _CopyObjList["PointWindow"].GetComponent<DetailInfoWindow>().ChangeTopLabel("親愛レベル",ResponseData.nowDearLevel.ToString());
                    break;
                case DispState.Weapon:
                case DispState.Costume:
                    int charaID = main_state_machine_.GetCharacterId();

                    var charaData = main_state_machine_.GetCharacterData().Where(p => p.characterId == charaID).ToArray()[0];
                    int point =charaData.reinforcePoint;

                    _CopyObjList["PointWindow"].GetComponent<DetailInfoWindow>().ChangeTopLabel("強化ポイント", point.ToString());

                    break;
            }
        }
        /// <summary>
        /// 各ボタン制御処理。
        /// </summary>
        /// <param name="flag"></param>
        private void ButtonEnable(bool flag)
        {
            // Callers pass false for the bonds tab and true for weapons and costumes. The
            // all-select button is shown or hidden by flag, its enabled state is then set from the
            // current list, and the sort buttons and description follow the flag.
            _AllSelect.SetActive(flag);
            IsGrayScale();
            _SortButton_List.GetComponent<SortButtonListMgr>().AllButtonEnable(flag);
            _Discription.GetComponent<DiscriptionCtrl>().SetEnable(flag);
        }
        /// <summary>
        /// 灰色化処理。
        /// </summary>
        public void IsGrayScale()
        {
            // Counts are cumulative (rarity at most the given value), so the button is disabled
            // only when no item in the current list has rarity 3 or lower. GetRareNum returns 0
            // for the bonds tab, so there the button is always disabled.
            if(GetRareNum(0,(int)_Disp) <= 0 && GetRareNum(1, (int)_Disp) <= 0 && GetRareNum(2, (int)_Disp) <= 0 && GetRareNum(3, (int)_Disp) <= 0)
            {
                _AllSelect.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                _AllSelect.GetComponent<UIButton>().isEnabled = true;
            }
        }
        //指定レアリティ以下の数を取得する処理
        private int GetRareNum(int rare,int _type)
        {
            // Counts items in the current tab's filtered list whose master rarity is at most rare.
            // The tab comes from _Disp; the bonds tab and a null or empty list give 0. Example:
            // rarities 1, 2, 2, 3 with rare 2 give 3.
            int num = 0;
            var cw = GameSystem.instance.master_data_service.masterCharacterWeapons;
            var cc = GameSystem.instance.master_data_service.masterCharacterCostumes;
            switch (_Disp)
            {
                case DispState.Weapon:

                    if(ResponsWeaponData == null || ResponsWeaponData.Count <= 0)
                    {
                        return 0;
                    }
                    foreach(presentListRespons.PresentWeaponData data in ResponsWeaponData)
                    {
                        // Rarity comes from the master table, looked up by the item id in the
                        // response entry.
                        if(cw[data.weaponId].rarity <= rare)
                        {
                            num++;
                        }
                    }
                    return num;
                case DispState.Costume:

                    if (ResponsCostumeData == null || ResponsCostumeData.Count <= 0)
                    {
                        return 0;
                    }

                    foreach (presentListRespons.PresentCostumeData data in ResponsCostumeData)
                    {
                        if (cc[data.costumeId].rarity <= rare)
                        {
                            num++;
                        }
                    }
                    return num;
            }
            return 0;
        }
        public class SortData_Filter
        {
            public string name;
            public string id;
        }

        /// <summary>
        /// Read on every call rather than cached, so each state sees the user data's current
        /// tutorial flag.
        /// </summary>
        private bool isTutorial()
        {
            return (GameSystem.instance.user_parameter_.user_data_.isTutorial());
        }

        /// <summary>
        /// Values are cast from SortUpperData and must stay aligned with GetLine1SortList. MAX is
        /// not a choice in that list.
        /// </summary>
        public enum SortData_Order
        {
            gettime,
            rare_down,
            rare_up,
            none_get,
            MAX,
        }

        //全受け取り時の入手演出
        public class PresentAllItemGiveState : SubStateBase<PresentState, PartnerDetail>
        {
            /// <summary>
            /// Chooses which loader the OK handler starts and OnUpdate polls. It is fixed in
            /// OnEnter from whether any new weapon remains.
            /// </summary>
            private bool isWeapon = false;
            private PresentApiLoadWeapon _WeaponLoad = null;
            private PresentApiLoadCostume _CostumeLoad = null;

            public override void OnEnter()
            {
                // Weapons are shown before costumes. While newWeponList has entries its first name
                // is shown; otherwise the first costume name is shown, so newCostumeList must then
                // be non-empty.
                if (state_machine_.ResponseAddAllData.newWeponList != null && state_machine_.ResponseAddAllData.newWeponList.Count > 0)
                {
                    state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetParam(state_machine_.ResponseAddAllData.newWeponList[0].weaponName);
                    _WeaponLoad = new PresentApiLoadWeapon();
                    isWeapon = true;
                }
                else
                {
                    state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetParam(state_machine_.ResponseAddAllData.newCostumeList[0].costumeName);
                    _CostumeLoad = new PresentApiLoadCostume();
                    isWeapon = false;
                }
                // OK removes the shown entry and re-enters this state for the next one. After the
                // last entry it hands ResponseData to the loader and starts it.
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                        CommonPopUpWindow.ButtonType.OK,
                        () =>
                        {
                            if (isWeapon == true)
                            {
                                state_machine_.ResponseAddAllData.newWeponList.RemoveAt(0);
                                if (state_machine_.ResponseAddAllData.newWeponList.Count > 0)
                                {
                                    state_machine_.SetState<PresentAllItemGiveState>();
                                }
                                else
                                {
                                    _WeaponLoad.ResponseData = state_machine_.ResponseData;
                                    _WeaponLoad.Start(state_machine_.charaId);
                                }
                            }
                            else
                            {
                                state_machine_.ResponseAddAllData.newCostumeList.RemoveAt(0);
                                if (state_machine_.ResponseAddAllData.newCostumeList.Count > 0)
                                {
                                    state_machine_.SetState<PresentAllItemGiveState>();
                                }
                                else
                                {
                                    _CostumeLoad.ResponseData = state_machine_.ResponseData;
                                    _CostumeLoad.Start(state_machine_.charaId);
                                }
                            }
                        }
                ));
                // The popup shows the NewEquip child of the get window, with the single OK button
                // built above.
                GameSystem.instance.common_popup_window.Open(
                    state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEquip.transform, buttons);
                base.OnEnter();
            }
            public override void OnUpdate()
            {
                // The loader is started only by the last OK. Once it reports a result,
                // ResponseData is replaced and the grid is redrawn through PresentDispInitState.
                if (isWeapon == true)
                {
                    if (_WeaponLoad.IsResult == true)
                    {
                        state_machine_.ResponseData = _WeaponLoad.ResponseData;
                        state_machine_.SetState<PresentDispInitState>();
                    }
                }
                else
                {
                    if (_CostumeLoad.IsResult == true)
                    {
                        state_machine_.ResponseData = _CostumeLoad.ResponseData;
                        state_machine_.SetState<PresentDispInitState>();
                    }
                }
                base.OnUpdate();
            }
        }

        public class PresentAllPresentApiLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            private presentAddAllAPI _API;

            public override void OnEnter()
            {
                Debug.Log("PresentAllPresentApiLoadState Enter.");

                // A fresh request object is built on each entry, so a retry from ErrorState sends
                // again with new handlers.
                _API = new presentAddAllAPI();

                // The screen's own loading overlay stays on until Success hides it.
                state_machine_._LoadingObj.SetActive(true);
                _API.success_handler = new APIRequest<presentAddAllRespons>.SuccessHandle(Success);
                _API.failure_handler = new APIRequest<presentAddAllRespons>.FailureHandle(Error);
                // Sends the character, a type code of (int)_Disp + 2 (2 on the weapon tab, 3 on
                // the costume tab), the rarity chosen in the all-present window and the character
                // filter SortBottomData.
                _API.Request(state_machine_.charaId,(int)state_machine_._Disp + 2
                    ,state_machine_._CopyObjList["AllPresentWindow"].GetComponent<PresentSelectWindow>().GetRare(), state_machine_.SortBottomData);
            }
            //リクエスト成功時
            private void Success(presentAddAllRespons response)
            {
                // Stores the receive-all result for PresentItemGiveState, which pops one new item
                // per popup. The returned reinforce point is written into the cached character
                // record before the overlay is hidden.
                state_machine_.ResponseAddAllData = response;
                
                state_machine_.SetReinforcePoint(response.afterReinforcePoint);
                Debug.Log(response);
                state_machine_._LoadingObj.SetActive(false);

                state_machine_.SetState<PresentItemGiveState>();
            }
            private void Error(ErrorClass responce)
            {
                // The error path clears the global loading indicator and re-enables input before
                // opening the error window.
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(responce, true,false, this.ErrorState);
            }

            private void ErrorState(bool result)
            {
                // Only this state retries. true re-enters the state, which sends the request
                // again; false leaves for the home menu.
                if (result == true)
                {
                    state_machine_.SetState<PresentAllPresentApiLoadState>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            }
        }

        public class PresentApiLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            /// <summary>
            /// Step counter for OnUpdate. 0 starts bonds; 1 waits for bonds, then starts weapons; 2
            /// waits for weapons, then starts costumes; 3 waits for costumes, then copies the
            /// lists. It is reset to 0 on each entry.
            /// </summary>
            private int l_state = 0;
            /// <summary>
            /// One loader per kind, created with the state and reused on each entry.
            /// </summary>
            private PresentApiLoadBonds _bondsData = new PresentApiLoadBonds();
            private PresentApiLoadWeapon _weaponData = new PresentApiLoadWeapon();
            private PresentApiLoadCostume _costumeData = new PresentApiLoadCostume();

            public override void OnEnter()
            {
                Debug.Log("PresentApiLoadState OnEnter");
                l_state = 0;
                state_machine_._LoadingObj.SetActive(true);
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                
                // In tutorial mode only the bonds loader is started, and its ResponseData is taken
                // in the same frame before moving to PresentInitState. The weapon and costume
                // lists are not built on this path.
                if (state_machine_.isTutorial())
                {
                    _bondsData.Start(state_machine_.charaId);
                    state_machine_.ResponseData = _bondsData.ResponseData;
                    state_machine_._LoadingObj.SetActive(false);
                    state_machine_.SetState<PresentInitState>();
                    
                }
                else if (l_state == 0)
                {
                    // Each step hands the current ResponseData to the next loader before starting
                    // it, and takes that loader's result back. Every step therefore starts from
                    // the previous step's output.
                    _bondsData.ResponseData = state_machine_.ResponseData;
                    _bondsData.Start(state_machine_.charaId);
                    l_state++;
                }
                else if (l_state == 1)
                {
                    if (_bondsData.IsResult == true)
                    {
                        state_machine_.ResponseData = _bondsData.ResponseData;
                        _weaponData.ResponseData = state_machine_.ResponseData;
                        _weaponData.Start(state_machine_.charaId);
                        l_state++;
                    }
                }
                else if (l_state == 2)
                {
                    if (_weaponData.IsResult == true)
                    {
                        state_machine_.ResponseData = _weaponData.ResponseData;
                        _costumeData.ResponseData = state_machine_.ResponseData;
                        _costumeData.Start(state_machine_.charaId);
                        l_state++;
                    }
                }
                else if(l_state == 3)
                {
                    if (_costumeData.IsResult == true)
                    {
                        state_machine_.ResponseData = _costumeData.ResponseData;
                        // CopyTo into an array, then AddRange into two new lists, gives the
                        // working and base lists separate list objects holding the same elements.
                        // Replacing or re-sorting the working list leaves the base list complete.
                        presentListRespons.PresentCostumeData[] main = new presentListRespons.PresentCostumeData[state_machine_.ResponseData.costumeList.Count];
                        state_machine_.ResponsCostumeData = new List<presentListRespons.PresentCostumeData>();
                        state_machine_.ResponsCostumeDataBase = new List<presentListRespons.PresentCostumeData>();
                        state_machine_.ResponseData.costumeList.CopyTo(main);
                        state_machine_.ResponsCostumeData.AddRange(main);
                        state_machine_.ResponsCostumeDataBase.AddRange(main);
                        presentListRespons.PresentWeaponData[] _main = new presentListRespons.PresentWeaponData[state_machine_.ResponseData.weaponList.Count];
                        state_machine_.ResponsWeaponData = new List<presentListRespons.PresentWeaponData>();
                        state_machine_.ResponsWeaponDataBase = new List<presentListRespons.PresentWeaponData>();
                        state_machine_.ResponseData.weaponList.CopyTo(_main);
                        state_machine_.ResponsWeaponData.AddRange(_main);
                        state_machine_.ResponsWeaponDataBase.AddRange(_main);
                        // The overlay is hidden only after all three loads and the list copies are
                        // done, just before UI setup begins.
                        state_machine_._LoadingObj.SetActive(false);
                        state_machine_.SetState<PresentInitState>();
                    }
                }
                base.OnUpdate();
            }
            public override void OnExit()
            {
                Debug.Log("PresentApiLoadState OnExit");
                
                base.OnExit();
            }
        }

        public class PresentBeforeTutorialScriptLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            private int charaId;
            private PresentGetWindowCtrl _TalkCtrl;
            private MasterCharacterReactions _reactionMaster;
            private string filename = string.Empty;
            public override void OnEnter()
            {
                // The script file comes from the fixed reaction key 3_1_193, while OnUpdate takes
                // the body and face animations from the current character's key ending in _1_193.
                _reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;
                _TalkCtrl = state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                _TalkCtrl.gameObject.SetActive(true);
                
                charaId = state_machine_.main_state_machine_.GetCharacterId();

                filename = _reactionMaster["3_1_193"].message_script;

                _TalkCtrl.load(filename);
                base.OnEnter();
            }
            public override void OnUpdate()
            {
                // Waits for the script to load. It then poses the model, counts messages through
                // Initialize with the character's first name and model, and resets the message
                // index before playing.
                if (_TalkCtrl.is_load)
                {
                    var master = GameSystem.instance.master_data_service.masterCharacters;

                    state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(_reactionMaster[charaId + "_1_193"].body_state);
                    state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(_reactionMaster[charaId + "_1_193"].face_state);
                    state_machine_.maxMessageCount = _TalkCtrl.Initialize(master[state_machine_.charaId].characterFirstName, state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);
                    state_machine_.nowMessageCount = 0;


                    state_machine_.SetState<PresentBeforeTutorialScriptState>();
                }
                base.OnUpdate();
            }
        }
        public class PresentBeforeTutorialScriptState : SubStateBase<PresentState, PartnerDetail>
        {
            private PresentGetWindowCtrl _TalkCtrl;
            public override void OnEnter()
            {
                Debug.Log("PresentBeforeTutorialScriptState Enter.");
                _TalkCtrl = state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                // Plays message nowMessageCount and advances the index. With maxMessageCount 3,
                // three entries play messages 0, 1 and 2, and the index ends at 3.
                _TalkCtrl.play(state_machine_.nowMessageCount);
                state_machine_.nowMessageCount++;
                base.OnEnter();
            }
            public override void OnUpdate()
            {
                if (_TalkCtrl.is_play == false)
                {
                    // While messages remain, this state is requested again so OnEnter plays the
                    // next one. After the last message, the model goes idle, the UI is shown and
                    // PresentDispState waits for the tutorial drop.
                    if (state_machine_.maxMessageCount > state_machine_.nowMessageCount)
                    {
                        state_machine_.SetState<PresentBeforeTutorialScriptState>();
                    }
                    else
                    {
                        state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle");
                        state_machine_.showUI();
                        state_machine_.SetState<PresentDispState>();
                    }
                }
                base.OnUpdate();
            }
        }
        // 絆アクションAPIアクセス状態
        public class PresentBondsApiLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            private presentAddAPI _API;

            public override void OnEnter()
            {
                // Outside tutorial, sends a type 1 request with the mustBondsPoint of the dropped
                // bonds entry. In tutorial no request is sent: a local response with dear level 1
                // going to 2 drives the level-up popup.
                if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false)
                {
                    _API = new presentAddAPI();

                    state_machine_._LoadingObj.SetActive(true);
                    _API.success_handler = new APIRequest<presentAddRespons>.SuccessHandle(Success);
                    _API.failure_handler = new APIRequest<presentAddRespons>.FailureHandle(Error);
                    _API.Request(state_machine_.charaId, 1, state_machine_._GridList.GetComponent<PresentGridTop>().GetDropBondsData().mustBondsPoint);
                }
                else
                {
                    state_machine_.ResponseAddData = new presentAddRespons();
                    state_machine_.ResponseAddData.afterDearLevel = 2;
                    state_machine_.ResponseAddData.nowDearLevel = 1;
                    state_machine_.SetState<PresentDearUpState>();
                }
                base.OnEnter();
            }
            //リクエスト成功時
            private void Success(presentAddRespons response)
            {
                // Keeps the add response for PresentDearUpState, which reads the level change and
                // any new episodes from it.
                state_machine_.ResponseAddData = response;
                Debug.Log(response);
                state_machine_._LoadingObj.SetActive(false);

                state_machine_.SetState<PresentDearUpState>();
            }
            private void Error(ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(responce, true, false, this.ErrorState);
            }

            private void ErrorState(bool result)
            {
                // Unlike the receive-all state, any answer from the error window leaves for the
                // home menu.
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }
        }
        public class PresentButtonInitState : SubStateBase<PresentState, PartnerDetail>
        {
           

            public override void OnEnter()
            {
                Debug.Log("PresentButtonInitState OnEnter");
                //ボタンの登録。
                if (state_machine_.isTutorial() == false)
                {
                    // EventDelegate.Set replaces a button's existing onClick handlers, so entering
                    // this state again does not stack callbacks.
                    EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick,GotoDetail);
                    EventDelegate.Set(state_machine_._AllSelect.GetComponent<UIButton>().onClick, OnClickAllSelect);
                    EventDelegate.Set(state_machine_._SortButton_Condition.GetComponent<UIButton>().onClick, OpenSortWindowUpper);
                    EventDelegate.Set(state_machine_._SortButton_Character.GetComponent<UIButton>().onClick, OpenSortWindowBottom);
                    EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().LeftTabButton().onClick, DispLeft);
                    EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().CenterTabButton().onClick, DispCenter);
                    EventDelegate.Set(state_machine_._TabList.GetComponent<TabList>().RightTabButton().onClick, DispRight);
                }
                else
                {
                    // In tutorial the scene is started here, and the back button and all three
                    // tabs are disabled. Only the grid drop is then checked in PresentDispState.
                    GameSystem.instance.scene_manager.StartScene();
                    state_machine_._BackButton.GetComponent<UISprite>().color = Color.gray;
                    state_machine_._BackButton.GetComponent<UIButton>().isEnabled = false;
                    state_machine_._TabList.GetComponent<TabList>().LeftTabButton().isEnabled = false;
                    state_machine_._TabList.GetComponent<TabList>().CenterTabButton().isEnabled = false;
                    state_machine_._TabList.GetComponent<TabList>().RightTabButton().isEnabled = false;
                }
                // Appends HideList.MAX (5) false flags to is_Hide on each entry.
                for (int i = 0; i <(int)HideList.MAX; i++)
                {
                    state_machine_.is_Hide.Add(false);
                }

                // Moves straight on to the first grid build. OnExit then shows the UI outside
                // tutorial.
                state_machine_.SetState<PresentDispInitState>();
                base.OnEnter();
            }
            public override void OnExit()
            {
                Debug.Log("PresentButtonInitState OnExit");
                if (state_machine_.isTutorial() == false)
                {
                    state_machine_.showUI();
                }
                base.OnExit();
            }

            //詳細に戻るボタン
            private void GotoDetail()
            {
                // Returns to the character detail by showing the detail state first. The grid pool
                // and sort-window pool are released before Hide, because Hide removes
                // SortWindow_Single from _CopyObjList and destroys it.
                state_machine_.main_state_machine_.BackSE();
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
                state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetailState>().Show();

                state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();

                state_machine_.hideUI();
                state_machine_.Hide();
            }
            //上段ソートウィンドウOpen
            private void OpenSortWindowUpper()
            {
               
                // isUpper tells PresentDispState which field receives the choice. The window opens
                // with the current upper selection marked.
                state_machine_.isUpper = true;
                OperSortWindow();
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(
                    state_machine_.GetLine1SortList(), state_machine_.SortUpperData);
            }
            //下段ソートウィンドウOpen
            private void OpenSortWindowBottom()
            {
                // Same as the upper button, but with the character list and the current filter
                // index.
                state_machine_.isUpper = false;
                OperSortWindow();
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(
                    state_machine_.GetLine2SortList(), state_machine_.SortBottomData);
            }
            //ソートウィンドウ共通処理
            private void OperSortWindow()
            {
                // Activates the shared sort window, sets this screen's root as its WindowRoot and
                // drops the scroll panel depth to 0. PresentDispState restores depth 3 when the
                // window ends.
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._CopyObjList["SortWindow_Single"].SetActive(true);
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().WindowRoot = state_machine_._PresentRoot.gameObject;
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
            }

            //表示変更処理
            private void DispLeft()
            {
                // Tab switch order: set _Disp, refresh the info window, reset the grid, set the
                // buttons, mark the tab, then rebuild through PresentDispInitState. Passing false
                // to ButtonEnable hides all-select and turns off sort and description on bonds.
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._Disp = DispState.Bonds;
                state_machine_.InfoWindowSetting();
                state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
                state_machine_.ButtonEnable(false);
                state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();
                state_machine_.SetState<PresentDispInitState>();
            }
            private void DispCenter()
            {
                state_machine_.main_state_machine_.SelectSE();
                // Same sequence for weapons, with the buttons enabled.
                state_machine_._Disp = DispState.Weapon;
                state_machine_.InfoWindowSetting();
                state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
                state_machine_.ButtonEnable(true);
                state_machine_._TabList.GetComponent<TabList>().CenterButtonDisable();
                state_machine_.SetState<PresentDispInitState>();
            }
            private void DispRight()
            {
                state_machine_.main_state_machine_.SelectSE();
                // Same for costumes, with ButtonEnable running before the grid reset.
                state_machine_._Disp = DispState.Costume;
                state_machine_.InfoWindowSetting();
                state_machine_.ButtonEnable(true);
                state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
                state_machine_._TabList.GetComponent<TabList>().RightButtonDisable();
                state_machine_.SetState<PresentDispInitState>();
            }

            /// <summary>
            /// 全て選択処理。
            /// </summary>
            private void OnClickAllSelect()
            {
                // Opens the rarity window with cumulative counts for rarity 0 to 3 of the current
                // filtered list, after dropping the scroll depth. PresentDispState picks up the
                // confirm or close.
                state_machine_.main_state_machine_.SelectSE();
                state_machine_._CopyObjList["AllPresentWindow"].SetActive(true);
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
                state_machine_._CopyObjList["AllPresentWindow"].GetComponent<PresentSelectWindow>().Show(
                    state_machine_.GetRareNum(0, (int)state_machine_._Disp), state_machine_.GetRareNum(1, (int)state_machine_._Disp)
                    , state_machine_.GetRareNum(2, (int)state_machine_._Disp), state_machine_.GetRareNum(3, (int)state_machine_._Disp));
            }
        }
        // コスチュームアクションAPIアクセス状態
        public class PresentCostumeApiLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            private presentAddAPI _API;

            public override void OnEnter()
            {
                _API = new presentAddAPI();

                state_machine_._LoadingObj.SetActive(true);
                _API.success_handler = new APIRequest<presentAddRespons>.SuccessHandle(Success);
                _API.failure_handler = new APIRequest<presentAddRespons>.FailureHandle(Error);
                // Type 3 request with the costumeId of the dropped costume.
                _API.Request(state_machine_.charaId, 3, state_machine_._GridList.GetComponent<PresentGridTop>().GetDropCostumeData().costumeId);
                base.OnEnter();
            }
            //リクエスト成功時
            private void Success(presentAddRespons response)
            {
                state_machine_.ResponseAddData = response;
                Debug.Log(response);
                state_machine_._LoadingObj.SetActive(false);

                // Writes the returned reinforce point into the cached record. newFlg 1 then shows
                // the get popup through PresentItemGiveState; any other value reloads the costume
                // list directly.
                int charaID = state_machine_.main_state_machine_.GetCharacterId();

                var charaData = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == charaID).ToArray()[0];

                charaData.reinforcePoint = state_machine_.ResponseAddData.afterReinforcePoint;
                if (response.newFlg == 1)
                {
                    state_machine_.SetState<PresentItemGiveState>();
                }
                else
                {
                    state_machine_.SetState<PresentCostumeGiveConnectState>();
                }
            }
            private void Error(ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(responce, true, false, this.ErrorState);
            }

            private void ErrorState(bool result)
            {
                // Any answer from the error window leaves for the home menu.
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }
        }
        //コスチューム受け取りAPI接続
        public class PresentCostumeGiveConnectState : SubStateBase<PresentState, PartnerDetail>
        {
            private PresentApiLoadCostume _API = null;
            public override void OnEnter()
            {
                // Reloads from the current response, with the overlay shown until the loader
                // reports a result.
                _API = new PresentApiLoadCostume();
                _API.ResponseData = state_machine_.ResponseData;
                _API.Start(state_machine_.charaId);
                state_machine_._LoadingObj.SetActive(true);
            }
            public override void OnUpdate()
            {
                if (_API.IsResult == true)
                {
                    // Rebuilds both costume lists the same way PresentApiLoadState does, leaving
                    // the weapon lists as they are, then redraws.
                    state_machine_.ResponseData = _API.ResponseData;
                    presentListRespons.PresentCostumeData[] main = new presentListRespons.PresentCostumeData[state_machine_.ResponseData.costumeList.Count];
                    state_machine_.ResponsCostumeData = new List<presentListRespons.PresentCostumeData>();
                    state_machine_.ResponsCostumeDataBase = new List<presentListRespons.PresentCostumeData>();
                    state_machine_.ResponseData.costumeList.CopyTo(main);
                    state_machine_.ResponsCostumeData.AddRange(main);
                    state_machine_.ResponsCostumeDataBase.AddRange(main);
                    state_machine_._LoadingObj.SetActive(false);

                    state_machine_.SetState<PresentDispInitState>();
                }
                base.OnUpdate();
            }
        }
        //絆受け取りAPI接続
        public class PresentDearUpConnectState : SubStateBase<PresentState, PartnerDetail>
        {
            private PresentApiLoadBonds _API = null;
            public override void OnEnter()
            {
                // Reloads the bonds part only, with the overlay on. It runs after the level-up
                // popup, or after the last new-episode popup.
                _API = new PresentApiLoadBonds();
                _API.ResponseData = state_machine_.ResponseData;
                _API.Start(state_machine_.charaId);
                state_machine_._LoadingObj.SetActive(true);
            }
            public override void OnUpdate()
            {
                if (_API.IsResult == true)
                {
                    state_machine_.ResponseData = _API.ResponseData;
                    state_machine_._LoadingObj.SetActive(false);

                    state_machine_.SetState<PresentDispInitState>();
                }
                base.OnUpdate();
            }
        }

        /// <summary>
        /// レベルアップ演出
        /// </summary>
        public class PresentDearUpState : SubStateBase<PresentState, PartnerDetail>
        {
            public override void OnEnter()
            {
                // Fills the level-up view with the character and the before and after dear levels
                // from the add response, for example 1 and 2 in tutorial.
                state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetLevelUp(
                    state_machine_.main_state_machine_.GetCharacterId(),state_machine_.ResponseAddData.nowDearLevel, state_machine_.ResponseAddData.afterDearLevel);
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                        CommonPopUpWindow.ButtonType.OK,
                        () =>
                        {
                            // In tutorial, OK rebuilds the bonds grid locally at level 2 with 0
                            // points and does not reload. Otherwise, new episodes are shown first
                            // when present, and the bonds list is then reloaded.
                            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
                            {
                                state_machine_._GridList.GetComponent<PresentGridTop>().BondsDataCreate(state_machine_.ResponseData.afterLvInfo, 0, 2);
                                state_machine_.SetState<PresentDispInitState>();
                            }
                            else if(state_machine_.ResponseAddData.newEpisode != null && state_machine_.ResponseAddData.newEpisode.Count > 0)
                            {
                                state_machine_.SetState<PresentDispNewOpenEpisodeState>();
                            }
                            else
                            {
                                state_machine_.SetState<PresentDearUpConnectState>();
                            }
                        }
                ));
                GameSystem.instance.common_popup_window.Open(
                    state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().LevelUp.transform, buttons);
                base.OnEnter();
            }
        }
        public class PresentDispInitState : SubStateBase<PresentState, PartnerDetail>
        {
            public override void OnEnter()
            {
                Debug.Log("PresentDispInitState OnEnter");
                // Every redraw clears select-all. PresentDispState sets it again only when the
                // all-present window confirms.
                state_machine_.is_SelectAll = false;
                PresentGridTop mygrid = state_machine_._GridList.GetComponent<PresentGridTop>();
                string label = System.String.Empty;
                int now = 0;
                int max = 0;

                // Button labels are taken by index from the label lists, using the same index
                // values that drive the sorts below.
                state_machine_._SortButton_Character.transform.FindChild("Label").GetComponent<UILabel>().text = state_machine_.GetLine2SortList()[state_machine_.SortBottomData];
                state_machine_._SortButton_Condition.transform.FindChild("Label").GetComponent<UILabel>().text = state_machine_.GetLine1SortList()[state_machine_.SortUpperData];

                if (state_machine_._Disp == DispState.Bonds)
                {
                    // Bonds builds the grid from the level table, the user's bonds points and the
                    // current dear level. now is the points value and max stays 0.
                    mygrid.BondsDataCreate(state_machine_.ResponseData.afterLvInfo,state_machine_.ResponseData.userBondsPoint, state_machine_.ResponseData.nowDearLevel);
                    label = "絆";
                    now = state_machine_.ResponseData.userBondsPoint;
                }
                else if (state_machine_._Disp == DispState.Weapon)
                {
                    // Sorting and filtering start from the base list, and the result becomes the
                    // working list read by GetRareNum. now is the grid's child count (0 if the
                    // sort returns null), and max is the user's weapon stock limit.
                    state_machine_.ResponsWeaponData = mygrid.WeaponSort(state_machine_.ResponsWeaponDataBase, (SortData_Order)state_machine_.SortUpperData, state_machine_.SortBottomData);

                    mygrid.WeaponDataCreate(state_machine_.ResponsWeaponData);
                    label = "武器所持数";

                    if (state_machine_.ResponsWeaponData != null)
                    {
                        //検索したデータの量が存在する場合
                        now = mygrid.GetChildNum();
                    }
                    else
                    {
                        now = 0;
                    }
                    max = GameSystem.instance.user_parameter_.user_data_.userMaxWeaponStock;
                    
                }
                else if(state_machine_._Disp == DispState.Costume)
                {
                    // Costume counterpart of the weapon branch, with the costume stock limit as
                    // max.
                    state_machine_.ResponsCostumeData = mygrid.CostumeSort(state_machine_.ResponsCostumeDataBase, (SortData_Order)state_machine_.SortUpperData, state_machine_.SortBottomData);

                    mygrid.CostumeDataCreate(state_machine_.ResponsCostumeData);
                    label = "衣装所持数";
                    if (state_machine_.ResponsCostumeData != null)
                    {
                        //検索したデータの量が存在する場合
                        now = mygrid.GetChildNum();
                    }
                    else
                    {
                        now = 0;
                    }
                    max = GameSystem.instance.user_parameter_.user_data_.userMaxCostumeStock;
                    
                }
                // The info window, count label and all-select state are refreshed only after the
                // lists are rebuilt, since each of them reads those lists.
                state_machine_.InfoWindowSetting();
                mygrid.ChangeBaseWindowParam(label,now,max);
                state_machine_.IsGrayScale();

                // Tutorial moves on to the pre-drop script; otherwise input waiting begins.
                if (state_machine_.isTutorial() == true)
                {
                    state_machine_.SetState<PresentBeforeTutorialScriptLoadState>();
                }
                else
                {
                    state_machine_.SetState<PresentDispState>();
                }
                base.OnEnter();
            }
            public override void OnExit()
            {
                Debug.Log("PresentInitState OnExit");
                // Outside tutorial, the UI is shown on every exit, including after a tab switch, a
                // sort or a reload.
                if (state_machine_.isTutorial() == false)
                {
                    state_machine_.showUI();
                }
                base.OnExit();
            }
        }
        //絆レベルアップ時の開放処理
        public class PresentDispNewOpenEpisodeState : SubStateBase<PresentState, PartnerDetail>
        {
            public override void OnEnter()
            {
                // Shows the first new episode's title. This state is entered only while newEpisode
                // has entries.
                state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetEpisode(state_machine_.ResponseAddData.newEpisode[0].title);
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                        CommonPopUpWindow.ButtonType.OK,
                        () =>
                        {
                            // OK removes the shown episode and repeats for the next one. After the
                            // last, the bonds list is reloaded.
                            state_machine_.ResponseAddData.newEpisode.RemoveAt(0);
                            if (state_machine_.ResponseAddData.newEpisode.Count > 0)
                            {
                                state_machine_.SetState<PresentDispNewOpenEpisodeState>();
                            }
                            else
                            {
                                state_machine_.SetState<PresentDearUpConnectState>();
                            }
                        }
                ));
                GameSystem.instance.common_popup_window.Open(
                    state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEpisode.transform, buttons);
                base.OnEnter();
            }
        }
        public class PresentDispState : SubStateBase<PresentState, PartnerDetail>
        {
            /// <summary>
            /// チュートリアルカーソル
            /// </summary>
            private Present_TutorialCtrl Tutotial_Ctrl;
            //全選択ウィンドウ制御クラス
            private PresentSelectWindow SelectWindowCtrl = null;
            //ソートウィンドウ制御クラス
            private SortWindow_Single SortCtrl = null;

            public override void OnEnter()
            {
                Debug.Log("PresentDispState OnEnter");
                if (state_machine_.isTutorial() == true)
                {
                    // In tutorial, the cursor loops between two fixed positions and the tutorial
                    // object is made visible.
                    Tutotial_Ctrl = state_machine_._TutorialObj.GetComponent<Present_TutorialCtrl>();

                    Tutotial_Ctrl.SetEnable(true);
                    Tutotial_Ctrl.play(new Vector3(-464, -261), new Vector3(-464, 14),UITweener.Style.Loop);

                    state_machine_._TutorialObj.SetActive(true);
                }
                else
                {
                    // Outside tutorial, caches the select and sort window controls that OnUpdate
                    // polls every frame.
                    SelectWindowCtrl = state_machine_._CopyObjList["AllPresentWindow"].GetComponent<PresentSelectWindow>();
                    SortCtrl = state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>();
                }
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // Window polling runs only outside tutorial, where those controls were cached in
                // OnEnter.
                if (state_machine_.isTutorial() == false)
                {
                    //ソートウィンドウ操作
                    if (SortCtrl.IsEnd() == true)
                    {
                        //検索キダウンを更新
                        if (state_machine_.isUpper == true)
                        {
                            // Stores the chosen ID in the field picked by isUpper. The window is
                            // then closed, depth 3 restored and the end flag cleared so it is not
                            // handled twice, and the grid is redrawn.
                            state_machine_.SortUpperData = SortCtrl.GetLineSortID();
                        }
                        else
                        {
                            state_machine_.SortBottomData = SortCtrl.GetLineSortID();
                        }
                        state_machine_._CopyObjList["SortWindow_Single"].SetActive(false);
                        state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
                        SortCtrl.SetEnd(false);
                        state_machine_.SetState<PresentDispInitState>();
                    }
                    //全選択ウィンドウ操作
                    if (SelectWindowCtrl.isEndCheck() == true)
                    {
                        // Confirm sets select-all and starts the receive-all flow through the
                        // reaction script. Confirm and close both clear the end check, restore
                        // depth and hide the window.
                        if (SelectWindowCtrl.isNext() == true)
                        {
                            state_machine_.is_SelectAll = true;
                            SelectWindowCtrl.SetNext(false);
                            state_machine_.SetState<PresentScriptLoadState>();
                        }
                        SelectWindowCtrl.SetEndCheck(false);
                        state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
                        state_machine_._CopyObjList["AllPresentWindow"].SetActive(false);
                    }

                    if(state_machine_._CopyObjList["DiscriptionWindow"].GetComponent<DiscriptionWindow>().isEndCheck())
                    {
                        // Closing the description window also restores the scroll depth.
                        state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
                        state_machine_._CopyObjList["DiscriptionWindow"].SetActive(false);
                    }
                }

                //グリッド選択
                if (state_machine_._GridList.GetComponent<PresentGridTop>().GetDropState() != PresentGridTop.PresentDrop.Max)
                {
                    // PresentDrop.Max means nothing was dropped. Any other value starts the
                    // reaction script, and in tutorial the cursor is stopped and disabled first.
                    if (state_machine_.isTutorial() == true)
                    {
                        Tutotial_Ctrl.stop();
                        Tutotial_Ctrl.SetEnable(false);
                    }
                    state_machine_.SetState<PresentScriptLoadState>();
                }
                base.OnUpdate();
            }
            /// <summary>
            /// 状態から抜ける際のメソッド.
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("PresentDispState OnExit");
                base.OnExit();
            }
        }
        public class PresentInitState : SubStateBase<PresentState, PartnerDetail>
        {
            public override void OnEnter()
            {
                Debug.Log("PresentInitState OnEnter");
                if (state_machine_.isTutorial() == true)
                {
                    // The tutorial cursor is created hidden under the screen root with fixed
                    // parameters; PresentDispState shows it.
                    state_machine_._TutorialObj = GameObject.Instantiate(state_machine_._Tutorial);
                    state_machine_._TutorialObj.transform.SetParent(state_machine_._PresentRoot, false);
                    state_machine_._TutorialObj.GetComponent<Present_TutorialCtrl>().SetCursorParam(new Vector3(-513, -228), 182, 146);
                    state_machine_._TutorialObj.SetActive(false);
                }
                //オブジェクトの設定。
                state_machine_._CopyObjList = new Dictionary<string, GameObject>();
                // Each prefab is copied under _PresentRoot, keeping its local layout (SetParent
                // with false), and starts hidden. The copy is renamed to the prefab name, dropping
                // Unity's (Clone) suffix, so Hide can find it. A repeated name overwrites the
                // earlier entry.
                foreach (GameObject obj in state_machine_._ObjList)
                {
                    state_machine_._CopyObjList[obj.name] = GameObject.Instantiate(obj);
                    state_machine_._CopyObjList[obj.name].transform.SetParent(state_machine_._PresentRoot, false);
                    state_machine_._CopyObjList[obj.name].name = obj.name;
                    state_machine_._CopyObjList[obj.name].SetActive(false);
                }
                // The screen starts on the bonds tab: point window on, info label set, buttons
                // off, grid pool built, and a count label showing the bonds points with max 0.
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().Initialize("Present");
                state_machine_._Disp = DispState.Bonds;
                state_machine_._CopyObjList["PointWindow"].SetActive(true);
                state_machine_.InfoWindowSetting();
                state_machine_.ButtonEnable(false);

                state_machine_._GridList.GetComponent<PresentGridTop>().CreatePoolData();
                state_machine_._GridList.GetComponent<PresentGridTop>().ChangeBaseWindowParam("絆", state_machine_.ResponseData.userBondsPoint, 0);

                state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();

                // Depth 3 is the value restored whenever an overlay window closes.
                state_machine_.main_state_machine_.CenterStandingCharacter();
                state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;

                state_machine_.SetState<PresentButtonInitState>();
                base.OnEnter();
            }
            public override void OnExit()
            {
                Debug.Log("PresentInitState OnExit");
                base.OnExit();
            }
        }
        public class PresentItemGiveState : SubStateBase<PresentState, PartnerDetail>
        {
            private bool isWeapon = false;
            private PresentApiLoadWeapon _WeaponLoad = null;
            private PresentApiLoadCostume _CostumeLoad = null;
            NewEquipCtrl EquipCtrl;
            public override void OnEnter()
            {
                Debug.Log("PresentItemGiveState Enter.");
                // isGet stays false when nothing new was received. In that case no popup opens and
                // the matching list is reloaded directly.
                isWeapon = false;
                bool isGet = false;
                EquipCtrl = state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEquip.GetComponent<NewEquipCtrl>();
                // Single give uses weaponName if it is non-null, else costumeName, both from the
                // add response. Receive-all lets the tab pick the list and looks up the first
                // entry's name in the master by id.
                if (state_machine_.is_SelectAll == false)
                {
                    if(state_machine_.ResponseAddData.weaponName != null)
                    {
                        EquipCtrl.SetParam(state_machine_.ResponseAddData.weaponName);
                        _WeaponLoad = new PresentApiLoadWeapon();
                        isWeapon = true;
                        isGet = true;
                    }
                    else if(state_machine_.ResponseAddData.costumeName != null)
                    {
                        EquipCtrl.SetParam(state_machine_.ResponseAddData.costumeName);
                        _CostumeLoad = new PresentApiLoadCostume();
                        isWeapon = false;
                        isGet = true;
                    }
                }
                else
                {
                    if (state_machine_._Disp == DispState.Costume)
                    {
                        if(state_machine_.ResponseAddAllData.newCostumeList.Count > 0)
                        {
                            var costumeData = GameSystem.instance.master_data_service.masterCharacterCostumes;
                            EquipCtrl.SetParam(costumeData[state_machine_.ResponseAddAllData.newCostumeList[0].costumeId].costumeName);
                            isGet = true;
                        }
                        _CostumeLoad = new PresentApiLoadCostume();
                        isWeapon = false;
                    }
                    else
                    {
                        if (state_machine_.ResponseAddAllData.newWeponList.Count > 0)
                        {
                            var weaponData = GameSystem.instance.master_data_service.masterCharacterWeapons;
                            EquipCtrl.SetParam(weaponData[state_machine_.ResponseAddAllData.newWeponList[0].weaponId].weaponName);
                            isGet = true;
                        }
                        _WeaponLoad = new PresentApiLoadWeapon();
                        isWeapon = true;
                    }
                }

                // A popup is shown only when a name was set. OnUpdate then waits for the loader
                // that the OK handler starts.
                if (isGet)
                {
                    List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                    buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                            CommonPopUpWindow.ButtonType.OK,
                            () =>
                            {
                                // In single mode, OK starts the loader. In receive-all mode, OK
                                // removes the shown entry and re-enters this state while entries
                                // remain; after the last it clears is_SelectAll, then starts the
                                // loader.
                                if (state_machine_.is_SelectAll == false)
                                {

                                    if (isWeapon == true)
                                    {
                                        _WeaponLoad.ResponseData = state_machine_.ResponseData;
                                        _WeaponLoad.Start(state_machine_.charaId);
                                    }
                                    else
                                    {
                                        _CostumeLoad.ResponseData = state_machine_.ResponseData;
                                        _CostumeLoad.Start(state_machine_.charaId);
                                    }
                                }
                                else
                                {
                                    if (state_machine_._Disp == DispState.Costume)
                                    {
                                        state_machine_.ResponseAddAllData.newCostumeList.RemoveAt(0);
                                        if (state_machine_.ResponseAddAllData.newCostumeList.Count > 0)
                                        {
                                            state_machine_.SetState<PresentItemGiveState>();
                                        }
                                        else
                                        {
                                            state_machine_.is_SelectAll = false;
                                            _CostumeLoad.ResponseData = state_machine_.ResponseData;
                                            _CostumeLoad.Start(state_machine_.charaId);
                                        }
                                    }
                                    else
                                    {
                                        state_machine_.ResponseAddAllData.newWeponList.RemoveAt(0);
                                        if (state_machine_.ResponseAddAllData.newWeponList.Count > 0)
                                        {
                                            state_machine_.SetState<PresentItemGiveState>();
                                        }
                                        else
                                        {
                                            state_machine_.is_SelectAll = false;
                                            _WeaponLoad.ResponseData = state_machine_.ResponseData;
                                            _WeaponLoad.Start(state_machine_.charaId);
                                        }
                                    }
                                }
                            }
                    ));

                    GameSystem.instance.common_popup_window.Open(state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEquip.transform, buttons);
                }
                else
                {
                    // Without a popup, the costume tab reloads costumes and any other tab reloads
                    // weapons.
                    if (state_machine_._Disp == DispState.Costume)
                    {
                        state_machine_.SetState<PresentCostumeGiveConnectState>();
                    }
                    else
                    {
                        state_machine_.SetState<PresentWeaponGiveConnectState>();
                    }
                }
                base.OnEnter();
            }
            public override void OnUpdate()
            {
                // Polls the loader chosen in OnEnter. On a result, ResponseData is replaced, both
                // lists of that kind are rebuilt and the grid is redrawn.
                if (isWeapon == true)
                {
                    if (_WeaponLoad.IsResult == true)
                    {
                        state_machine_.ResponseData = _WeaponLoad.ResponseData;
                        SetWeaponData();
                        state_machine_.SetState<PresentDispInitState>();
                    }
                }
                else
                {
                    if (_CostumeLoad.IsResult == true)
                    {
                        state_machine_.ResponseData = _CostumeLoad.ResponseData;
                        SetCostumeData();

                        state_machine_.SetState<PresentDispInitState>();
                    }
                }
                base.OnUpdate();
            }

            private void SetWeaponData()
            {
                // Builds separate working and base list objects over the same elements, as
                // PresentApiLoadState does.
                presentListRespons.PresentWeaponData[] main = new presentListRespons.PresentWeaponData[state_machine_.ResponseData.weaponList.Count];
                state_machine_.ResponsWeaponData = new List<presentListRespons.PresentWeaponData>();
                state_machine_.ResponsWeaponDataBase = new List<presentListRespons.PresentWeaponData>();
                state_machine_.ResponseData.weaponList.CopyTo(main);
                state_machine_.ResponsWeaponData.AddRange(main);
                state_machine_.ResponsWeaponDataBase.AddRange(main);
            }

            private void SetCostumeData()
            {
                presentListRespons.PresentCostumeData[] main = new presentListRespons.PresentCostumeData[state_machine_.ResponseData.costumeList.Count];
                state_machine_.ResponsCostumeData = new List<presentListRespons.PresentCostumeData>();
                state_machine_.ResponsCostumeDataBase = new List<presentListRespons.PresentCostumeData>();
                state_machine_.ResponseData.costumeList.CopyTo(main);
                state_machine_.ResponsCostumeData.AddRange(main);
                state_machine_.ResponsCostumeDataBase.AddRange(main);
            }
        }
        public class PresentScriptLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            
            private int charaId;
            private PresentGetWindowCtrl _TalkCtrl;

            private MasterCharacterReactions _reactionMaster;
            private MasterCharacters _master;

            private string charaName = System.String.Empty;
            private string keyName = System.String.Empty;

            public override void OnEnter()
            {
                Debug.Log("PresentScriptLoadState Enter.");
                _reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;
                charaId = state_machine_.main_state_machine_.GetCharacterId();

                _TalkCtrl = state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                // The talk window is shown and the other UI hidden while the reaction plays.
                _TalkCtrl.gameObject.SetActive(true);

                //非表示
                state_machine_.hideUI();

                _master = GameSystem.instance.master_data_service.masterCharacters;

                charaName = _master[state_machine_.charaId].characterFirstName;
                
                // The key format is charaId_param_emotionId. Tutorial uses the suffix _1_194.
                // Bonds uses param 1 with a slot picked from the level-up count: 1 gives slot 1, 5
                // gives slot 2, 10 gives slot 3, anything else slot 4.
                if (state_machine_.isTutorial() == true)
                {
                    keyName = charaId + "_1_194";
                }
                else
                {
                    int emotionId = 1;
                    int param = 1;
                    if (state_machine_._Disp == DispState.Bonds)
                    {
                        if(state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 1)
                        {
                            emotionId = GetEmotionId(1,charaId);
                        }
                        else if(state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 5)
                        {
                            emotionId = GetEmotionId(2, charaId);
                        }
                        else if(state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 10)
                        {
                            emotionId = GetEmotionId(3, charaId);
                        }
                        else
                        {
                            emotionId = GetEmotionId(4, charaId);
                        }
                        keyName = charaId + "_" + param + "_" + emotionId;
                    }
                    else
                    {
                        // Weapons and costumes use param 2, with slot 5 for a single give and slot
                        // 6 for receive-all.
                        param = 2;
                        if (state_machine_.is_SelectAll == false)
                        {
                            emotionId = GetEmotionId(5, charaId);
                        }
                        else
                        {
                            emotionId = GetEmotionId(6, charaId);
                        }
                        keyName = charaId + "_" + param+"_" + emotionId;

                    }
                }

                // The reaction row for the built key must exist; its message_script names the file
                // to load.
                _TalkCtrl.load(_reactionMaster[keyName].message_script);

            }
            public override void OnUpdate()
            {
                if (_TalkCtrl.is_load)
                {
                    // Once loaded, the body and face animations come from the same row, the
                    // counters are reset, and PresentScriptState plays the messages.
                    state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(_reactionMaster[keyName].body_state);
                    state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(_reactionMaster[keyName].face_state);

                    state_machine_.nowMessageCount = 0;
                    state_machine_.maxMessageCount = _TalkCtrl.Initialize(charaName, state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);


                    state_machine_.SetState<PresentScriptState>();
                }
                base.OnUpdate();
            }

            int GetEmotionId(int in_id,int in_charaId)
            {
                // Each character has a block of 12 emotion ids: slot + 12 * (charaId - 1).
                // Character 3, slot 2 gives 26, so a bonds drop with 5 level-ups uses key 3_1_26.
                return (in_id + 12 * (in_charaId - 1));
            }
        }
        public class PresentScriptState : SubStateBase<PresentState, PartnerDetail>
        {
            private PresentGetWindowCtrl _TalkCtrl;
            public override void OnEnter()
            {
                Debug.Log("PresentScriptState Enter.");
                _TalkCtrl = state_machine_._CopyObjList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
                // Same message loop as the tutorial pre-script: play the message at the current
                // index, then advance it.
                _TalkCtrl.play(state_machine_.nowMessageCount);
                state_machine_.nowMessageCount++;
            }
            public override void OnUpdate()
            {
                if (_TalkCtrl.is_play == false)
                {
                    // While messages remain, this state is requested again and the method returns
                    // before base.OnUpdate.
                    if (state_machine_.maxMessageCount > state_machine_.nowMessageCount)
                    {
                        state_machine_.SetState<PresentScriptState>();
                        return;
                    }
                    else
                    {
                        if (state_machine_.isTutorial() == true)
                        {

                            // At the end of the tutorial, the screen leaves for team edit with a
                            // PartnerList normal setting. Pools are released before hideUI and
                            // Hide, for the same reason as in GotoDetail.
                            TeamEditSetting tes = new TeamEditSetting();
                            tes.scene_name_ = SceneName.PartnerList;
                            tes.edit_type_ = PartnerList.PartnerListSetting.EditType.normal;

                            state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
                            state_machine_._CopyObjList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();

                            state_machine_.hideUI();
                            state_machine_.Hide();
                            GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, tes);
                        }
                        else
                        {
                            state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle");
                            // A single give picks the request state from the dropped item's kind.
                            // Receive-all always goes to PresentAllPresentApiLoadState.
                            if (state_machine_.is_SelectAll == false)
                            {
                                switch (state_machine_._GridList.GetComponent<PresentGridTop>().GetDropState())
                                {
                                    case PresentGridTop.PresentDrop.Bonds:
                                        state_machine_.SetState<PresentBondsApiLoadState>();
                                        break;
                                    case PresentGridTop.PresentDrop.Weapon:
                                        state_machine_.SetState<PresentWeaponApiLoadState>();
                                        break;
                                    case PresentGridTop.PresentDrop.Costume:
                                        state_machine_.SetState<PresentCostumeApiLoadState>();
                                        break;
                                }
                            }
                            else
                            {
                                state_machine_.SetState<PresentAllPresentApiLoadState>();
                            }
                        }
                    }
                }
                base.OnUpdate();
            }
            /// <summary>
            /// 状態から抜ける際のメソッド.
            /// </summary>
            public override void OnExit()
            {
                Debug.Log("PresentScriptState Exit.");

                base.OnExit();
            }
        }

        // ウェポンアクションAPIアクセス状態
        public class PresentWeaponApiLoadState : SubStateBase<PresentState, PartnerDetail>
        {
            private presentAddAPI _API;

            public override void OnEnter()
            {
                Debug.Log("PresentWeaponApiLoadState Enter.");

                _API = new presentAddAPI();

                state_machine_._LoadingObj.SetActive(true);
                _API.success_handler = new APIRequest<presentAddRespons>.SuccessHandle(Success);
                _API.failure_handler = new APIRequest<presentAddRespons>.FailureHandle(Error);
                // Type 2 request with the weaponId of the dropped weapon.
                _API.Request(state_machine_.charaId, 2, state_machine_._GridList.GetComponent<PresentGridTop>().GetDropWeaponData().weaponId);
                base.OnEnter();
            }
            //リクエスト成功時
            private void Success(presentAddRespons response)
            {
                state_machine_.ResponseAddData = response;
                Debug.Log(response);
                state_machine_._LoadingObj.SetActive(false);

                // Success handling matches the costume state: the reinforce point is updated,
                // newFlg 1 shows the popup, and any other value reloads weapons.
                int charaID = state_machine_.main_state_machine_.GetCharacterId();

                var charaData = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == charaID).ToArray()[0];

                charaData.reinforcePoint = state_machine_.ResponseAddData.afterReinforcePoint;

                if (response.newFlg == 1)
                {
                    state_machine_.SetState<PresentItemGiveState>();
                }
                else
                {
                    state_machine_.SetState<PresentWeaponGiveConnectState>();
                }
            }
            private void Error(ErrorClass responce)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(responce, true, false, this.ErrorState);
            }

            private void ErrorState(bool result)
            {
                // Any answer from the error window leaves for the home menu.
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            }
        }
        //ウェポン受け取りAPI接続
        public class PresentWeaponGiveConnectState : SubStateBase<PresentState, PartnerDetail>
        {
            private PresentApiLoadWeapon _API = null;
            public override void OnEnter()
            {
                // Weapon counterpart of PresentCostumeGiveConnectState. It rebuilds only the
                // weapon lists, then redraws.
                _API = new PresentApiLoadWeapon();
                _API.ResponseData = state_machine_.ResponseData;
                _API.Start(state_machine_.charaId);
                state_machine_._LoadingObj.SetActive(true);
            }
            public override void OnUpdate()
            {
                if (_API.IsResult == true)
                {
                    state_machine_.ResponseData = _API.ResponseData;
                    presentListRespons.PresentWeaponData[] main = new presentListRespons.PresentWeaponData[state_machine_.ResponseData.weaponList.Count];
                    state_machine_.ResponsWeaponData = new List<presentListRespons.PresentWeaponData>();
                    state_machine_.ResponsWeaponDataBase = new List<presentListRespons.PresentWeaponData>();
                    state_machine_.ResponseData.weaponList.CopyTo(main);
                    state_machine_.ResponsWeaponData.AddRange(main);
                    state_machine_.ResponsWeaponDataBase.AddRange(main);
                    state_machine_._LoadingObj.SetActive(false);

                    state_machine_.SetState<PresentDispInitState>();
                }
                base.OnUpdate();
            }
        }
    }
}
