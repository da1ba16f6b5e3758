/*
 * Holds the shared fields and helpers of the weapon power-up sub state machine. The nested states
 * in the other partial files read and write these fields through state_machine_. Initialize clones
 * each prefab of _LoadObjList under _Root into objList, keyed by the prefab's name. It then builds
 * the character and distance filter rows and starts the state chain at WeaponPowerUpApiLoadState.
 * API states store their responses here for the result states that follow. onBack and Hide undo
 * Initialize: pools and models are released first, then the clones are destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TrainingSelect_ItemList;
using TrainingSelect_Present;
using Common;
using WebClient.Struct;
using WebClient.API;
using TrainingSelect_Common.StatusWindow;
using System.Linq;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        /// <summary>
        /// Carries the PresentGridTop that Initialize caches in _GridTop and the MenuUIBase that
        /// showUI and hideUI drive.
        /// </summary>
        [SerializeField]
        private GameObject _GridList;
        [SerializeField]
        private GameObject _ScrollView;
        [SerializeField]
        private Transform _Root;
        [SerializeField]
        private GameObject _LvUpAlphaMask;
        [SerializeField]
        private StatusWindowCtrl _StatusWindow;
        [SerializeField]
        private SortButtonCtrl _Sort;
        [SerializeField]
        private FilterButtonCtrl _characterFilterBtn;
        [SerializeField]
        private FilterButtonCtrl _distanceFilterBtn;
        /// <summary>
        /// Receives every clone that has a MenuUIBase, so showUI and hideUI move those clones with
        /// the grid; Hide removes them again.
        /// </summary>
        [SerializeField]
        private List<Common.MenuUIBase> _MoveList;
        /// <summary>
        /// Prefabs to clone. Their names become objList keys, so SortWindow_Single,
        /// PresentGetWindow, WeaponLevelUp, Home, Back and TitleBase must be among them or the
        /// lookups by those names throw.
        /// </summary>
        [SerializeField]
        private List<GameObject> _LoadObjList;
        /// <summary>
        /// Level, skill and awake mode buttons. Their isLevelActive and isSkillActive flags decide
        /// in WeaponPowerUpDispInitState whether any weapon list is shown.
        /// </summary>
        [SerializeField]
        private ButtonListCtrl _ButtonList;

        // レスポンスクラス
        private List<WeaponListData> _WeaponResponse;
        private List<WeaponListData> _WeaponResponseBase;
        /// <summary>
        /// Before and after weapon from the strength or skill request; the result states compare
        /// the two and read newEpisode from it.
        /// </summary>
        private WeaponLvUpData _WeaponResponsLvUpData = new WeaponLvUpData();
        private WeaponData _WeaponResponsAwakeData = new WeaponData();
        private itemListRespons _ItemRespons = new itemListRespons();


        // データクラス
        private PresentApiLoadWeapon _weaponData = new PresentApiLoadWeapon();
        /// <summary>
        /// Rebuilt on each weapon load from the server's exp multipliers and campaign fields, then
        /// passed to the grid and to the campaign bonus in PushPresent.
        /// </summary>
        private PresentGridTop.MagnicationData _manicationData = new PresentGridTop.MagnicationData();

        // UI
        private Dictionary<string, GameObject> objList;
        private PresentGridTop _GridTop;
        /// <summary>
        /// Row 0 of both filter lists is one shared all-entry object, so index 0 means no filter in
        /// either list.
        /// </summary>
        private List<FilterData> _charaFilterList;
        private List<FilterData> _distanceFilterList;

        // パラメータ
        private int _charaFilter;
        /// <summary>
        /// Index into _distanceFilterList: 0 keeps every weapon, and n keeps weapons whose master
        /// weaponType is n - 1.
        /// </summary>
        private int _distanceFilter;
        private DispType _DispType;
        /// <summary>
        /// Records which button opened the sort window: 0 for sort order, 1 for the character
        /// filter, anything else for the distance filter. WeaponPowerUpDispState routes the picked
        /// row by it.
        /// </summary>
        private int _sortType;
        /// <summary>
        /// Row of GetLine1SortList; the starting value 4 is rarity ascending.
        /// </summary>
        private int _sortNo = 4;
        /// <summary>
        /// Set once the grid is built; WeaponPowerUpItemLoadState then returns to
        /// WeaponPowerUpInitState instead of reloading the model.
        /// </summary>
        private bool isInitFlag;
        /// <summary>
        /// True after the weapon-model path and false after the character-model path, so teardown
        /// calls WeaponModelDelete or DeleteModel to match.
        /// </summary>
        private bool isModel;

        private class FilterData
        {
            public int characterId;
            public string name;
        }


        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            // Destroys each clone of _LoadObjList and drops it from objList and _MoveList before
            // base.Hide; it expects Initialize to have filled objList under every prefab name.
            foreach (var e in _LoadObjList)
            {
                // Unregistered first so that showUI and hideUI no longer reach a destroyed object.
                if (objList[e.name].GetComponent<MenuUIBase>())
                    _MoveList.Remove(objList[e.name].GetComponent<MenuUIBase>());
                GameObject obj = null;
                var f = objList.TryGetValue(e.name, out obj);
                objList.Remove(e.name);
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            base.Hide();
        }


        /// <summary>
        /// 初期化を行う
        /// </summary>
        protected override void Initialize()
        {
            Debug.Log("WeaponPowerUpState Start");
            _DispType = DispType.LevelUp;
            // グリッド作成用コントローラ取得
            _GridTop = _GridList.GetComponent<PresentGridTop>();   // グリッド基底を取得
            _GridTop.CreatePoolData(string.Empty);                 // プールデータ作成（プレゼント系ではないのでstring.empty）
                                                                   // オブジェクトリスト作成
            objList = new Dictionary<string, GameObject>();
            // Instantiate adds a clone suffix to the name, so the name is reset to the prefab's
            // name, which states use as the key; the clones start inactive.
            foreach (var obj in _LoadObjList)
            {
                objList[obj.name] = Instantiate(obj);
                objList[obj.name].transform.SetParent(_Root, false);
                objList[obj.name].name = obj.name;
                objList[obj.name].SetActive(false);
                if (objList[obj.name].GetComponent<MenuUIBase>())
                    _MoveList.Add(objList[obj.name].GetComponent<MenuUIBase>());
            }

            // フィルターデータ作成
            MasterCharacters master_characters = GameSystem.instance.master_data_service.masterCharacters;
            _charaFilterList = new List<FilterData>();
            _distanceFilterList = new List<FilterData>();
            FilterData push_data = new FilterData();
            push_data.characterId = -1;
            push_data.name = "すべて";
            _charaFilterList.Add(push_data);
            _distanceFilterList.Add(push_data);

            foreach (var p in main_state_machine_.GetEnableCharacterData())
            {
                FilterData d = new FilterData();
                d.characterId = p.characterId;
                d.name = master_characters[p.characterId].characterFirstName;
                _charaFilterList.Add(d);
            }
            if (master_characters[TrainingSelect.MaterialCharaId] != null)
            {
                FilterData d = new FilterData();
                d.characterId = TrainingSelect.MaterialCharaId;
                d.name = master_characters[TrainingSelect.MaterialCharaId].characterFirstName;
                _charaFilterList.Add(d);
            }
            // Distance rows sit at indices 1 to 3, and the filter keeps weaponType equal to the
            // index minus one: near 0, middle 1, far 2.
            push_data = new FilterData();
            push_data.characterId = 0;
            push_data.name = "近距離";
            _distanceFilterList.Add(push_data);
            push_data = new FilterData();
            push_data.characterId = 1;
            push_data.name = "中距離";
            _distanceFilterList.Add(push_data);
            push_data = new FilterData();
            push_data.characterId = 2;
            push_data.name = "遠距離";
            _distanceFilterList.Add(push_data);

            isInitFlag = false;
            // The chain runs API load, item load, model load, then the init state.
            SetState<WeaponPowerUpApiLoadState>();
            base.Initialize();
        }
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        // 表示処理
        private void showUI()
        {
            _GridList.GetComponent<MenuUIBase>().showUI();
            foreach (var e in _MoveList)
            {
                e.showUI();
            }
        }

        // 非表示処理
        private void hideUI()
        {
            _GridList.GetComponent<MenuUIBase>().hideUI();
            foreach (var e in _MoveList)
            {
                e.hideUI();
            }
        }

        /// <summary>
        /// ソートリストを作成
        /// </summary>
        /// <returns></returns>
        private List<string> GetLine1SortList()
        {
            // Row order must match the _sortNo branches in WeaponPowerUpDispInitState: 0 and 1
            // sort by weaponId, 2 and 3 by attack, 4 and 5 by rarity, each ascending then
            // descending.
            List<string> nameList = new List<string>();
            nameList.Add("ID昇順");
            nameList.Add("ID降順");
            nameList.Add("攻撃力昇順");
            nameList.Add("攻撃力降順");
            nameList.Add("レア度昇順");
            nameList.Add("レア度降順");
            return nameList;
        }


        /// <summary>
        /// 共通ポップアップテキスト書き換え
        /// </summary>
        /// <param name="_windowTrans"></param>
        /// <returns></returns>
        private void SetCommonPopUp(Transform _windowTrans, System.Action _okAction, System.Action _cancelAction = null)
        {
            // アンドロイドバックキー登録リセット
            GameSystem.instance.android_backkey.Reset();
            // ポップアップボタン初期化
            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
                () => {
                    _okAction();
                }));
            // キャンセルあれば
            if (_cancelAction != null)
            {
                // Cancel is added only when a cancel action is given, so the result popups get a
                // single button.
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
                    () => {
                        _cancelAction();
                    }));
            }
            GameSystem.instance.common_popup_window.Open(_windowTrans, buttons);
        }

        /// <summary>
        /// BackKey GetEvent
        /// </summary>
        private void onBack()
        {
            // Returns to the weapon list: hides the UI, shows WeaponListState for this main
            // machine, frees the sort and grid pools, then deletes the kind of model that isModel
            // records.
            hideUI();
            // 武器一覧へ戻る
            main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_WeaponList.WeaponListState>().SetMainStateMachine(main_state_machine_);
            main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_WeaponList.WeaponListState>().Show();
            // ソートデータ削除
            objList["SortWindow_Single"].GetComponent<global::TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
            // グリッドデータ削除
            _GridTop.DestoryPoolData();

            // キャラモデル削除
            if (isModel)
                main_state_machine_._CharaDetailModel.WeaponModelDelete();
            else
                main_state_machine_._CharaDetailModel.DeleteModel();

            // Hide runs last because the steps above still read clones through objList.
            Hide();
        }

        // ボタンの操作を有効化・停止
        public void ButtonEnable(bool in_flag)
        {
            // Home, back, sort, both filters and the mode buttons change together.
            // WeaponPowerUpDispState turns them off before the confirmation popup, and
            // WeaponPowerUpInitState turns them back on.
            objList["Home"].GetComponent<global::TrainingSelect_Common.HomeButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
            objList["Back"].GetComponent<global::TrainingSelect_Common.BackButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
            _Sort.GetButtonCtrl.isEnabled = in_flag;
            _characterFilterBtn.GetButtonCtrl.isEnabled = in_flag;
            _distanceFilterBtn.GetButtonCtrl.isEnabled = in_flag;
            _ButtonList.SetButtonEnable(in_flag);
        }

        public List<WebClient.Struct.Item> getWeaponEvolItemList()
        {
            // Returns the inventory items whose id is the current evolution item id and whose type
            // is 12; the list is empty when none match. Needs _ItemRespons loaded and
            // WeaponList.evolData set.
            return _ItemRespons.responce.items.Where(p => { return p.id == main_state_machine_.WeaponList.evolData.evolItemId && p.type == 12; }).ToList();
        }

    }

}
