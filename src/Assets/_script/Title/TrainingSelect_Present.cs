/*
 * Builds and manages a scrolling NGUI grid of present icons, filling it with weapons, costumes or
 * bond-level steps spawned from a pooled prefab. CreatePoolData must run first, since it creates
 * the pool and caches the weapon and costume masters that every build and sort method reads. Each
 * build method clears the previous lists and grid, then spawns one icon per owned copy and wires
 * tap, long-tap and drop callbacks. Those callbacks keep _totalPoint equal to the sum of flagged
 * items, with points scaled through GetCampaingData. Drop callbacks record a PresentDrop state and
 * payload that the GetDrop and Get...ListData accessors hand out and then reset to Max. Long-taps
 * open a description window and take over the Android back key until it closes, then restore the
 * handler set through AndroidBackKey.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using PathologicalGames;
using WebClient.Struct;
using WebClient;
using static Common.ItemIcon;
using TrainingSelect_Common;

namespace TrainingSelect_Present
{
    using BaseWindowMgr = TrainingSelect_Common.BaseWindowMgr;
    /// <summary>
    /// MonoBehaviour whose serialized fields reference the icon prefab, grid, scroll view, labels
    /// and description window prefab; every build method dereferences these without null checks
    /// except _Description and _ScrollBarForeground, so they must be assigned in the scene.
    /// </summary>
    public class PresentGridTop : MonoBehaviour
    {
        /// <summary>
        /// Category passed to SetAllSelect; only Weapon and Costume change any state there, while
        /// Bonds and Max are accepted but ignored.
        /// </summary>
        public enum PresentData
        {
            Weapon,
            Costume,
            Bonds,
            Max
        }

        /// <summary>
        /// Kind of drop last recorded by an item's drop action; Max means no drop is pending, and
        /// every GetDrop or Get...ListData accessor resets the state to Max when it is read.
        /// </summary>
        public enum PresentDrop
        {
            Weapon,
            Costume,
            CostumeChange,
            Bonds,
            Max
        }

        /// <summary>
        /// Compared by integer value against campaign types and allPowUpId in GetCampaingData: NONE
        /// is 0, Weapon 1, Costume 2, Character 3 and All 4, and a rule whose value is All matches
        /// whatever mode is selected.
        /// </summary>
        public enum SelectedMode
        {
            NONE,
            Weapon,
            Costume,
            Character,
            All,
        }

        /// <summary>
        /// Compared by integer value against campaignParam and allPowUpParam: NONE is 0, Level 1,
        /// SkillLevel 2 and All 3, and a rule whose value is All matches whatever type is selected.
        /// </summary>
        public enum SelectedType
        {
            NONE,
            Level,
            SkillLevel,
            All,
        }

        /// <summary>
        /// One entry per spawned costume icon that carries LongTap; Id is the costume id joined
        /// with the copy index, and flag is true while the icon's point is counted in _totalPoint.
        /// </summary>
        public class CostumeListData
        {
            public CostumeData costumeData;
            public string Id;
            public bool flag;
        }

        /// <summary>
        /// One entry per spawned weapon icon that carries LongTap; Id is the weapon id joined with
        /// the copy index, and flag is true while the icon's point is counted in _totalPoint.
        /// </summary>
        public class WeaponListData
        {
            public WeaponData weaponData;
            public string Id;
            public bool flag;
        }

        /// <summary>
        /// Inputs for GetCampaingData: the selected character, mode and type, plus percentage
        /// multipliers in which 100 leaves a point unchanged and 200 doubles it.
        /// </summary>
        public class MagnicationData
        {
            public int characterId;
            public SelectedMode selectedMode;
            public SelectedType selectedType;
            public int allSpecialMag;
            public int allPowUpId;
            public int allPowUpParam;
            /// <summary>
            /// Default percentage applied to the selected character's items when no campaign or
            /// all-up rule matches; 125 turns 40 points into (int)(1.25 * 40) = 50.
            /// </summary>
            public int normalMag = 125;
            /// <summary>
            /// Campaign entries are scanned in list order, and only the first entry whose character
            /// matches both characterId and the item's character is used.
            /// </summary>
            public List<WebClient.API.presentListRespons.CharacterCampaignData> campaignInfo = new List<WebClient.API.presentListRespons.CharacterCampaignData>();
        }


        /// <summary>
        /// Prefab spawned for every grid icon; its name is the default pool name, and when it is
        /// null CreatePoolData creates no pool, leaving every later Spawn call without a pool.
        /// </summary>
        [SerializeField]
        private GameObject _IconData;

        [SerializeField]
        private GameObject _Label;

        [SerializeField]
        private GameObject _Grid;

        [SerializeField]
        private GameObject _WindowRoot;

        [SerializeField]
        private GameObject _ScrollBar;
        //スクロールの個別判定
        [SerializeField]
        private UIEventTrigger _ScrollBarForeground;

        /// <summary>
        /// Prefab instantiated by OnHoldPress each time a long-tap opens a description window.
        /// </summary>
        [SerializeField]
        private GameObject _DiscriptionWindow;

        [SerializeField]
        private GameObject _ScrollView;

        /// <summary>
        /// Parent transform for each instantiated description window; the window is placed at its
        /// local origin with unit scale.
        /// </summary>
        [SerializeField]
        private Transform _Root;

        [SerializeField]
        private TabList _tabList;

        /// <summary>
        /// Optional panel shown while a weapon or costume list has items and hidden for bonds lists
        /// and for empty lists.
        /// </summary>
        [SerializeField]
        private GameObject _Description;

        /// <summary>
        /// Level gain stored by the last bonds drop action: afterDearLevel minus the current level,
        /// or 0 when the placeholder item is dropped.
        /// </summary>
        private int _LvUpNum;

        /// <summary>
        /// Pending select-all rarity from SetAllSelect for the next weapon build; -1 means nothing
        /// is pending, and WeaponDataCreate sets it back to -1 after using it.
        /// </summary>
        private int _weaponRarity = -1;

        /// <summary>
        /// Pending select-all rarity from SetAllSelect for the next costume build; -1 means nothing
        /// is pending, and CostumeDataCreate sets it back to -1 after using it.
        /// </summary>
        private int _costumeRarity = -1;

        /// <summary>
        /// Sum of the points of flagged items in the current list; each weapon or costume build
        /// restarts it at 0, then taps add or subtract and drops add.
        /// </summary>
        private int _totalPoint;

        /// <summary>
        /// Name the pool was registered under, kept so DestoryPoolData can remove the same pool
        /// later.
        /// </summary>
        private string _poolName;

        /// <summary>
        /// True while a costume description window is open; the weapon long-tap path neither sets
        /// nor clears it.
        /// </summary>
        private bool _isDescriptionWindow;

        /// <summary>
        /// Pool created once by CreatePoolData and reused by every build method for spawning icons.
        /// </summary>
        private PathologicalGames.SpawnPool spawn_pool_;

        /// <summary>
        /// Bonds entry stored by the last bonds drop action, or null when the placeholder item was
        /// dropped.
        /// </summary>
        private WebClient.API.presentListRespons.AfterLvInfo _BondsData;

        /// <summary>
        /// Starts at Max, meaning no drop is pending until an item's drop action assigns a kind.
        /// </summary>
        private PresentDrop _DropState = PresentDrop.Max;

        private CostumeChangeData _CostumeChangeData;

        /// <summary>
        /// Replaced by each costume build; tap and drop callbacks find their entry in it by Id, so
        /// clearing it detaches those callbacks from any entry.
        /// </summary>
        private List<CostumeListData> _costumeIdList = new List<CostumeListData>();

        /// <summary>
        /// Replaced by each weapon build; tap and drop callbacks find their entry in it by Id, so
        /// clearing it detaches those callbacks from any entry.
        /// </summary>
        private List<WeaponListData> _weaponIdList = new List<WeaponListData>();

        /// <summary>
        /// Most recent description window; the close handlers destroy whatever this field holds at
        /// the moment they run.
        /// </summary>
        private GameObject _Window;

        private MasterCharacterWeapons _weaponMaster;

        /// <summary>
        /// Every spawned weapon transform, with or without LongTap; cleared at the start of each
        /// non-empty weapon build.
        /// </summary>
        private List<UnityEngine.Transform> _PartnerItemList;

        private MasterCharacterCostumes _costumeMaster;

        /// <summary>
        /// Back-key handler reinstated on the Android back key whenever a description window
        /// closes.
        /// </summary>
        private Action _descriptionCloseAction;


        public TabList GetTabList { get { return _tabList; } }

        /// <summary>
        /// 絆を除く現在の計算後のポイント数値
        /// </summary>
        public int TotalPoint
        {
            get { return _totalPoint; }
            set { _totalPoint = value; }
        }

        /// <summary>
        /// 対象武装、衣装のIdもしくは、素材の絞り込み
        /// </summary>
        public int TargetItemId { get; set; }

        /// <summary>
        /// Read and write access to the pending drop state; unlike the GetDrop and Get...ListData
        /// methods, reading it here does not reset it.
        /// </summary>
        public PresentDrop GetDropState
        {
            get { return _DropState; }
            set { _DropState = value; }
        }

        /// <summary>
        /// Write-only; the stored handler is what each description window puts back on the Android
        /// back key when it closes, so it should be assigned before a long-tap.
        /// </summary>
        public Action AndroidBackKey
        {
            set
            {
                _descriptionCloseAction = value;
            }
        }

        /// <summary>
        /// Reports only costume description windows, since only the costume long-tap path updates
        /// the backing flag.
        /// </summary>
        public bool isDescriptionWindow
        {
            get
            {
                return _isDescriptionWindow;
            }
        }
        /// <summary>
        /// プレゼントデータ一覧のプールを作成
        /// プレゼントするアイテム*20個までとする
        /// </summary>
        public void CreatePoolData(string in_poolName = "")
        {
            // Without an icon prefab no pool is made, but the masters and lists below are still
            // refreshed.
            if (_IconData != null)
            {
                //ここでプール初期化のリセット
                Reset();
                // The pool is created only once; later calls only clear the grid and keep spawning
                // from the existing pool.
                if (spawn_pool_ == null)
                {
                    _poolName = _IconData.name;
                    // A non-empty argument replaces the prefab name as the pool name; the empty
                    // default keeps the prefab name.
                    if (in_poolName != string.Empty)
                    {
                        _poolName = in_poolName;
                    }
                    spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(_poolName);
                    spawn_pool_.CreatePrefabPool(new PrefabPool(_IconData.transform));
                }
            }

            // Masters cached here are read by both build methods and both sort methods, so this
            // method must run before any of them.
            _weaponMaster = GameSystem.instance.master_data_service.masterCharacterWeapons;
            _costumeMaster = GameSystem.instance.master_data_service.masterCharacterCostumes;
            _costumeIdList = new List<CostumeListData>();
            _weaponIdList = new List<WeaponListData>();
            _PartnerItemList = new List<UnityEngine.Transform>();
            // With 0 the campaign multiplier applies only to an item whose id equals 0, and any
            // negative value applies it to every item.
            TargetItemId = 0;
        }
        //ポーリング処理を呼ぶだけのPresentReciveからの処理のため、DestroyDataが呼ばれたら、リセット処理を入れる必要がある。
        public void Reset()
        {
            // Dropping any pending state keeps a drop from the old list from being read after the
            // grid is rebuilt.
            _DropState = PresentDrop.Max;
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            UIGrid _tmpG = _Grid.GetComponent<UIGrid>();
            // Children are detached from the UIGrid child list first and then destroyed; the
            // instances are destroyed here rather than returned to the pool.
            if (_tmpG.GetChildList().Count > 0)
            {
                //どうやらDestroyChildrenだけだと、Gridがバグを起こすみたい。なのでGridからも削除しています
                _tmpG.GetChildList().ForEach(c => _tmpG.RemoveChild(c));
                NGUITools.DestroyChildren(_Grid.transform);
            }
            // Resetting a second time lets the scroll view compute its position against the
            // emptied grid.
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Hands out the bonds payload: the drop state is reset to Max on every call, while
        /// _BondsData itself stays as it was.
        /// </summary>
        public WebClient.API.presentListRespons.AfterLvInfo GetDropBondsData()
        {
            _DropState = PresentDrop.Max;
            return _BondsData;
        }

        public int GetLvUpNum()
        {
            return _LvUpNum;
        }

        /// <summary>
        /// Returns the live list held by the field and resets the drop state, so a polling caller
        /// sees each costume drop once.
        /// </summary>
        public List<CostumeListData> GetCostumeListData()
        {
            _DropState = PresentDrop.Max;
            return _costumeIdList;
        }

        /// <summary>
        /// Clears the flag on every entry with this Id; _totalPoint is left unchanged by this
        /// method.
        /// </summary>
        public void CostumeListCancel(string in_id)
        {
            _costumeIdList.ForEach(p =>
            {
                if (p.Id == in_id)
                {
                    p.flag = false;
                }
            });
        }

        /// <summary>
        /// Returns the live list held by the field and resets the drop state, so a polling caller
        /// sees each weapon drop once.
        /// </summary>
        public List<WeaponListData> GetWeaponListData()
        {
            _DropState = PresentDrop.Max;
            return _weaponIdList;
        }

        /// <summary>
        /// Clears the flag on every entry with this Id; _totalPoint is left unchanged by this
        /// method.
        /// </summary>
        public void WeaponListCancel(string in_id)
        {
            _weaponIdList.ForEach(p =>
            {
                if (p.Id == in_id)
                {
                    p.flag = false;
                }
            });
        }

        /// <summary>
        /// Like the other drop accessors, reading resets _DropState to Max before returning the
        /// stored data.
        /// </summary>
        public WebClient.Struct.CostumeChangeData GetDropCostumeChangeData()
        {
            _DropState = PresentDrop.Max;
            return _CostumeChangeData;
        }

        /// <summary>
        /// スクロールビューに並べた所持数を教えてくれるメソッド
        /// </summary>
        /// <returns>The child.</returns>
        public int GetChildNum()
        {
            // Counts every grid child, including icons without LongTap and the bonds placeholder
            // item.
            int tmp = _Grid.GetComponent<UIGrid>().GetChildList().Count();
            return tmp;
        }

        /// <summary>
        /// シーン遷移などを挟んでBaseWindowMgrのパラメーターを再度初期化するためのメソッド（武装所持数など）
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="title">Title.</param>
        /// <param name="num">所持数</param>
        /// <param name="maxNum">最大所持数</param>
        public void ChangeBaseWindowParam(string title, int num, int maxNum)
        {
            _WindowRoot.GetComponent<BaseWindowMgr>().Initialize(title, num, maxNum);
        }

        /// <summary>
        /// プレゼント時に控えた全選択状態をセットする
        /// </summary>
        /// <param name="in_type">In_type.</param>
        /// <param name="in_rare">In_rare.</param>
        public void SetAllSelect(PresentData in_type, int in_rare)
        {
            // Stored values take effect only in the next WeaponDataCreate or CostumeDataCreate
            // call, which consumes them and resets them to -1.
            if(in_type==PresentData.Weapon)
            {
                _weaponRarity = in_rare;
            }
            else if(in_type==PresentData.Costume)
            {
                _costumeRarity = in_rare;
            }
        }

        public void BondsDataCreate(List<WebClient.API.presentListRespons.AfterLvInfo> _data, int userBondsPoint, int NowLv, Action<PresentItem> in_push_env = null, Action<PresentItem> in_drop_env = null)
        {
            // Both selection lists are emptied, so no weapon or costume entry remains while bond
            // steps are shown.
            if (_weaponIdList.Count > 0)
            {
                _weaponIdList.Clear();
            }
            if (_costumeIdList.Count > 0)
            {
                _costumeIdList.Clear();
            }
            Reset();
            // The description panel is hidden for bonds lists.
            if (_Description != null)
            {
                _Description.SetActive(false);
            }
            // With no bond steps a single placeholder is spawned with its BondsBase hidden and no
            // push or drop callbacks; its drop action records a zero level gain and a null
            // payload, and the loop below then spawns nothing.
            if (_data.Count <= 0)
            {
                //データがなかった時特殊処理
                var l_trans = spawn_pool_.Spawn(_IconData.transform);
                l_trans.SetParent(_Grid.transform);
                l_trans.GetComponent<UIDragScrollView>().enabled = false;
                var present_item = l_trans.GetComponent<PresentItem>();
                present_item.SetData(ItemCategory.BonusPoint, 0, 0, 0, true, null, null, 0, null, null);
                present_item.SetItemTag(true);
                GameObject _tmpBase = l_trans.FindChild("BondsBase").gameObject;
                _tmpBase.SetActive(false);
                l_trans.localScale = Vector3.one;
                l_trans.localPosition = Vector3.zero;
                present_item.SetScale(new Vector3(0.8f, 0.8f));
                present_item.SetCheckBoxEnable(false);

                present_item.setDropAction(() =>
                {
                    _LvUpNum = 0;
                    _DropState = PresentDrop.Bonds;
                    _BondsData = null;
                });

            }

            //絆情報の生成
            var tmp = new Transform[_data.Count];
            // One icon per bond step; the id passed to SetData is the index into _data rather than
            // any id from the server data.
            for (int loop = 0; loop < tmp.Length; loop++)
            {
                tmp[loop] = spawn_pool_.Spawn(_IconData.transform);
                tmp[loop].SetParent(_Grid.transform);
                tmp[loop].GetComponent<UIDragScrollView>().enabled = false;
                var present_item = tmp[loop].GetComponent<PresentItem>();
                present_item.SetData(ItemCategory.BonusPoint, loop, 0, 0, true, in_push_env, in_drop_env, 0, null, null);
                present_item.SetItemTag(true);
                present_item.SetCheckBoxEnable(false);
                GameObject _tmpBase = tmp[loop].FindChild("BondsBase").gameObject;
                _tmpBase.SetActive(true);
                // Above level 100 every step shows 0 and 100; otherwise it shows the point cost
                // and the level gain, e.g. afterDearLevel 15 at NowLv 12 shows 3.
                if (NowLv > 100)
                {
                    _tmpBase.GetComponent<PresentBondsParam>().Initialize(0, 100);
                }
                else
                {
                    _tmpBase.GetComponent<PresentBondsParam>().Initialize(_data[loop].mustBondsPoint, _data[loop].afterDearLevel - NowLv);
                }
                tmp[loop].localScale = Vector3.one;
                tmp[loop].localPosition = Vector3.zero;
                present_item.SetScale(new Vector3(0.8f, 0.8f));

                // Level gain recorded on drop; with afterDearLevel 15 and NowLv 12 this is 3.
                var UpNum = _data[loop].afterDearLevel - NowLv;

                // A step is greyed and its button disabled when it costs more than the user holds
                // or would go past level 100; e.g. mustBondsPoint 500 against userBondsPoint 300
                // is disabled.
                if (_data[loop].mustBondsPoint > userBondsPoint || _data[loop].afterDearLevel > 100)
                {
                    present_item.SetColor(Color.gray);
                    tmp[loop].GetComponent<UIButton>().isEnabled = false;
                }

                // UpNum and action_data are new locals on each iteration, so each drop closure
                // keeps its own step; the for variable loop is a single variable shared by all
                // iterations.
                var action_data = _data[loop];

                present_item.setDropAction(() =>
                {
                    _LvUpNum = UpNum;
                    _DropState = PresentDrop.Bonds;
                    _BondsData = action_data;
                });

            }

            var tmp_grid = _Grid.GetComponent<UIGrid>();
            int tmp_num = tmp_grid.GetChildList().Count;
            // Icons start with dragging disabled and become draggable only when more than five are
            // shown, the same threshold InitializeScroll uses for the scrollbar.
            if (tmp_num > 5)
            {
                tmp_grid.GetChildList().ForEach(p => p.GetComponent<UIDragScrollView>().enabled = true);
            }

            InitializeScroll();
            _Grid.GetComponent<UIGrid>().enabled = true;
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            // The window shows the user's bond points with a maximum of 0.
            _WindowRoot.GetComponent<BaseWindowMgr>().Initialize("絆", userBondsPoint, 0);
            _Label.SetActive(false);

        }

        /// <summary>
        /// 武装情報を生成
        /// </summary>
        /// <param name="_data">Data.</param>
        public void WeaponDataCreate
            (List<WebClient.API.presentListRespons.PresentWeaponData> _data,
                MagnicationData in_magnicationData = null,
                bool in_presentItem = true,
                bool in_isAwake = false,
                Action<PresentItem> in_push_env = null,
                Action<PresentItem> in_drop_env = null)
        {
            // Lists from any earlier build are emptied before the new weapon list is built.
            if (_weaponIdList.Count > 0)
            {
                _weaponIdList.Clear();
            }
            if (_costumeIdList.Count > 0)
            {
                _costumeIdList.Clear();
            }
            // The description panel is shown by default and hidden again if the list turns out to
            // be empty.
            if (_Description != null)
            {
                _Description.SetActive(true);
            }
            //まずはプールの削除
            if (_data == null || _data.Count <= 0)
            {
                //データがなかった時特殊処理
                Reset();
                // Null or empty input shows a message label instead of icons; in_isAwake chooses
                // which of two texts is shown, and the window count is set to 0 out of the user's
                // weapon stock limit.
                _Label.SetActive(true);
                if (in_isAwake)
                {
                    _Label.GetComponent<UILabel>().text = "覚醒してください";
                }
                else
                {
                    _Label.GetComponent<UILabel>().text = "選択できる武装がありません";
                }
                if (_Description != null) _Description.SetActive(false);
                _WindowRoot.GetComponent<BaseWindowMgr>().Initialize("武装所持数", 0, GameSystem.instance.user_parameter_.user_data_.userMaxWeaponStock);

                InitializeScroll();
                return;
            }
            // Non-empty builds start from a cleared grid, a new list and a zero total; flags are
            // then rebuilt only from the pending select-all rarity.
            _PartnerItemList.Clear();
            Reset();
            _Label.SetActive(false);

            _weaponIdList = new List<WeaponListData>();
            _totalPoint = 0;

            foreach (var data in _data)
            {
                // data.cnt copies of each weapon are spawned as separate icons, so a cnt of 0
                // spawns nothing for that weapon.
                for (int loop = 0; loop < data.cnt; loop++)
                {
                    var l_trans = spawn_pool_.Spawn(_IconData.transform);
                    l_trans.SetParent(_Grid.transform);
                    var l_drag = l_trans.GetComponent<UIDragScrollView>();
                    var present_item = l_trans.GetComponent<PresentItem>();
                    l_drag.scrollView = _ScrollView.GetComponent<UIScrollView>();
                    // Dragging stays off until the final count is known after the loop.
                    l_drag.enabled = false;
                    present_item.EnableBondsBase(false);
                    // When in_presentItem is false the PresentItem component is disabled and no
                    // drop action is registered further down.
                    present_item.enabled = in_presentItem;
                    present_item.SetData(ItemCategory.Weapon, data.weaponId, 1, 0, true, in_push_env, in_drop_env, 0, null, null);
                    present_item.SetItemTag(true);

                    l_trans.localScale = Vector3.one;
                    l_trans.localPosition = Vector3.zero;
                    present_item.SetScale(new Vector3(0.8f, 0.8f));
                    present_item.SetCheckBoxEnable(true);
                    present_item.isWindow = false;
                    // Only icons whose prefab carries LongTap get a list entry and tap, hold and
                    // drop handlers; icons without it are still spawned and counted in the grid.
                    if (l_trans.GetComponent<LongTap>())
                    {
                        // _listData goes into _weaponIdList while l_data supplies only its Id to
                        // the tap handler; both hold the same WeaponData object and the same Id.
                        var _listData = new WeaponListData();
                        WeaponListData l_data = new WeaponListData();
                        l_data.weaponData = new WeaponData();
                        // Id joins weapon id and copy index, e.g. weapon 301 with cnt 2 gives
                        // 301_0 and 301_1, so copies of one weapon stay distinct in the list.
                        l_data.Id = data.weaponId + "_" + loop;
                        l_data.weaponData.weaponId = data.weaponId;
                        l_data.weaponData.evolution = 0;
                        // The description shows a fresh copy: evolution 0 with its maximum taken
                        // from the master rarity, at level 1 of 20.
                        l_data.weaponData.evolutionMax = _weaponMaster[data.weaponId].rarity;
                        l_data.weaponData.weaponLevel = 1;
                        l_data.weaponData.weaponMaxLv = 20;
                        l_data.weaponData.skillLvUpId1 = -100;
                        l_data.weaponData.skillLvUpId2 = -100;
                        _listData.weaponData = l_data.weaponData;
                        _listData.Id = data.weaponId + "_" + loop;
                        _listData.flag = false;
                        // Base point comes from the master and is scaled by GetCampaingData only
                        // when this weapon is the target item or TargetItemId is negative; the tap
                        // and drop handlers repeat this rule, so what they add and subtract
                        // matches.
                        var l_point = _weaponMaster[data.weaponId].addReforcePoint;
                        if (data.weaponId == TargetItemId || TargetItemId < 0)
                        {
                            l_point = GetCampaingData(_weaponMaster[data.weaponId].characterId, l_point, in_magnicationData);
                        }
                        // Pending select-all: 4 flags every item, 5 clears every flag and paints
                        // the icon white, and any other value flags items whose rarity is at or
                        // below it, e.g. 2 flags rarity 1 and 2; flagged items are greyed and
                        // their points added.
                        if (_weaponRarity != -1)
                        {
                            if (_weaponRarity == 4)
                            {
                                present_item.SetColor(Color.gray);
                                _listData.flag = true;
                                _totalPoint += l_point;
                            }
                            else if (_weaponRarity == 5)
                            {
                                present_item.SetColor(Color.white);
                                _listData.flag = false;

                            }
                            else
                            {
                                if (_weaponMaster[_listData.weaponData.weaponId].rarity <= _weaponRarity)
                                {
                                    present_item.SetColor(Color.gray);
                                    _listData.flag = true;
                                    _totalPoint += l_point;
                                }
                            }
                        }
                        _weaponIdList.Add(_listData);

                        //ロングタップを調べる
                        l_trans.GetComponent<LongTap>().SetActionHoldPress(() =>
                         {
                             //武装or衣装作成後この処理に入ると帰ってこないので念のためここで切っている
                            UIButtonScale _buttonScale = l_trans.GetComponent<UIButtonScale>();
                            // Components are captured once so the close paths re-enable the same
                            // ones; scrolling and button scaling stay off while the window is
                            // open.
                            UIScrollView _scrollView = _ScrollView.GetComponent<UIScrollView>();
                            present_item.isWindow = true;
                            _scrollView.enabled = false;
                            _buttonScale.enabled = false;
                            //新しいウインドウを出す
                            OnHoldPress();
                            // _Window holds the window OnHoldPress has just created, and the
                            // weapon data is set on it before Show.
                            var _discription = _Window.GetComponent<DiscriptionWindow>();
                            _discription.WeaponData = _listData.weaponData;
                            //新しくアンドロイドキーを割り当てる
                            GameSystem.instance.android_backkey.Reset();
                            // The back key now closes the window through OnClickEnd with a select
                            // sound; this path and the Show close callback both re-enable input,
                            // put _descriptionCloseAction back on the key and destroy _Window.
                            GameSystem.instance.android_backkey.SetEvent(() =>
                            {
                                GameSystem.instance.cri_manager.PlaySE("common_se", "select");

                                _discription.OnClickEnd(() =>
                                {
                                    present_item.isWindow = false;
                                    _scrollView.enabled = true;
                                    _buttonScale.enabled = true;
                                    //アンドロイドの登録解除
                                    GameSystem.instance.android_backkey.Reset();
                                    //アンドロイドキーを前に戻す
                                    GameSystem.instance.android_backkey.SetEvent(_descriptionCloseAction);
                                    UnityEngine.GameObject.Destroy(_Window);
                                });
                            });
                            _discription.Show(ItemCategory.Weapon,
                                 //閉じる時の処理
                                 () =>
                                 {
                                     present_item.isWindow = false;
                                     _scrollView.enabled = true;
                                     _buttonScale.enabled = true;
                                     //アンドロイドの登録解除
                                     GameSystem.instance.android_backkey.Reset();
                                     //アンドロイドキーを前に戻す
                                     GameSystem.instance.android_backkey.SetEvent(_descriptionCloseAction);
                                     UnityEngine.GameObject.Destroy(_Window);
                                 },
                                 true, true, false, true);
                        });

                        // Tapping toggles the entry's flag and check icon and subtracts or adds
                        // the same computed point, so _totalPoint stays the sum of flagged items;
                        // a 40-point weapon tapped twice leaves the total where it started.
                        EventDelegate.Set(l_trans.GetComponent<UIButton>().onClick, () =>
                        {
                            //この時に全てのマスタが確保できているはず
                            MasterCharacterWeapons _master = GameSystem.instance.master_data_service.masterCharacterWeapons;
                            _weaponIdList.ForEach(weapon =>
                            {
                                if (weapon.Id == l_data.Id)
                                {
                                    var reforcePoint = _master[weapon.weaponData.weaponId].addReforcePoint;
                                    if (weapon.weaponData.weaponId == TargetItemId || TargetItemId < 0)
                                    {
                                        reforcePoint = GetCampaingData(_master[weapon.weaponData.weaponId].characterId, reforcePoint,
                                            in_magnicationData);
                                    }
                                    if (weapon.flag)
                                    {
                                        present_item.SetCheckIconEnable(false);
                                        weapon.flag = false;
                                        _totalPoint -= reforcePoint;
                                    }
                                    else
                                    {
                                        present_item.SetCheckIconEnable(true);
                                        weapon.flag = true;
                                        _totalPoint += reforcePoint;
                                    }
                                }
                            }
                            );

                        }
                        );

                        // Drop records Weapon as the pending state, flags the matching entry and
                        // adds its point; the loop stops at the first Id match.
                        if (in_presentItem)
                        {
                            present_item.setDropAction(() =>
                            {
                                _DropState = PresentDrop.Weapon;
                                MasterCharacterWeapons _master = GameSystem.instance.master_data_service.masterCharacterWeapons;
                                foreach (var weapon in _weaponIdList)
                                {
                                    if (weapon.Id.Equals(_listData.Id))
                                    {
                                        var reforcePoint = _master[weapon.weaponData.weaponId].addReforcePoint;
                                        if (weapon.weaponData.weaponId == TargetItemId || TargetItemId < 0)
                                        {
                                            reforcePoint = GetCampaingData(_master[weapon.weaponData.weaponId].characterId, reforcePoint,
                                             in_magnicationData);
                                        }
                                        _totalPoint += reforcePoint;
                                        weapon.flag = true;
                                        break;
                                    }
                                }
                            });
                        }
                    }
                    // Every spawned transform is tracked here, including icons without LongTap.
                    _PartnerItemList.Add(l_trans);
                }
            }
            // The pending rarity is consumed by this build, so a later build starts with no
            // select-all.
            _weaponRarity = -1;

            var tmp_grid = _Grid.GetComponent<UIGrid>();
            int tmp_num = tmp_grid.GetChildList().Count;
            if (tmp_num > 5)
            {
                tmp_grid.GetChildList().ForEach(p => p.GetComponent<UIDragScrollView>().enabled = true);
            }

            InitializeScroll();
            _Grid.GetComponent<UIGrid>().enabled = true;
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            // The count shown is the number of grid children measured against the user's weapon
            // stock limit.
            _WindowRoot.GetComponent<BaseWindowMgr>().Initialize("武装所持数", tmp_num, GameSystem.instance.user_parameter_.user_data_.userMaxWeaponStock);
            _Label.SetActive(false);
        }

        /// <summary>
        /// 説明ウインドウ展開時の背面処理
        /// </summary>
        public void OnHoldPress()
        {
            // Each call instantiates a new window and overwrites _Window, so the close handlers
            // destroy only the latest window.
            _ScrollView.GetComponent<UIPanel>().depth = 2;

            _Window = Instantiate(_DiscriptionWindow) as GameObject;
            _Window.transform.SetParent(_Root);
            _Window.transform.localPosition = Vector3.zero;
            _Window.transform.localScale = Vector3.one;

        }


        /// <summary>
        /// 衣装情報を生成
        /// </summary>
        /// <param name="_data">Data.</param>
        public void CostumeDataCreate
            (List<WebClient.API.presentListRespons.PresentCostumeData> _data,
                MagnicationData in_magnicationData = null,
                bool in_presentItem = true,
                bool in_isAwake = false,
                Action<PresentItem> in_push_env = null,
                Action<PresentItem> in_drop_env = null,
                     Action<PresentItem> in_drag_start_env = null,
                     Action<PresentItem> in_drag_end_env = null,
                     Action in_description_start = null,
                     Action in_description_end = null)
        {
            // Lists from any earlier build are emptied before the new costume list is built.
            if (_weaponIdList.Count > 0)
            {
                _weaponIdList.Clear();
            }
            if (_costumeIdList.Count > 0)
            {
                _costumeIdList.Clear();
            }
            if (_Description != null)
            {
                _Description.SetActive(true);
            }
            //まずはプールの削除
            if (_data == null || _data.Count <= 0)
            {
                //データがなかった時特殊処理
                Reset();
                // Null or empty input shows a message label instead of icons; in_isAwake chooses
                // which of two texts is shown, and the window count is set to 0 out of the user's
                // costume stock limit.
                _Label.SetActive(true);
                if (in_isAwake)
                {
                    _Label.GetComponent<UILabel>().text = "覚醒してください";
                }
                else
                {
                    _Label.GetComponent<UILabel>().text = "選択できる衣装がありません";
                }

                _WindowRoot.GetComponent<BaseWindowMgr>().Initialize("衣装所持数", 0, GameSystem.instance.user_parameter_.user_data_.userMaxCostumeStock);
                if (_Description != null) _Description.SetActive(false);
                InitializeScroll();
                return;
            }
            // Unlike the weapon build, the empty path does not touch _PartnerItemList, and costume
            // icons are never added to it.
            Reset();
            _Label.SetActive(false);

            _costumeIdList = new List<CostumeListData>();
            _totalPoint = 0;

            foreach (var data in _data)
            {
                // data.cnt copies of each costume are spawned as separate icons, so a cnt of 0
                // spawns nothing for that costume.
                for (int loop = 0; loop < data.cnt; loop++)
                {
                    var l_trans = spawn_pool_.Spawn(_IconData.transform);
                    l_trans.SetParent(_Grid.transform);
                    var l_drag = l_trans.GetComponent<UIDragScrollView>();
                    l_drag.scrollView = _ScrollView.GetComponent<UIScrollView>();
                    l_drag.enabled = false;
                    // The BondsBase child is hidden by lookup here, where the weapon build calls
                    // EnableBondsBase instead.
                    var l_base = l_trans.FindChild("BondsBase").gameObject;
                    l_base.SetActive(false);
                    var present_item = l_trans.GetComponent<PresentItem>();
                    present_item.enabled = in_presentItem;
                    // Drag start and end callbacks are passed to SetData only for costume icons.
                    present_item.SetData(ItemCategory.Costume, data.costumeId, 1, 0, true, in_push_env, in_drop_env, 0, in_drag_start_env, in_drag_end_env);
                    present_item.SetItemTag(true);
                    l_trans.localScale = Vector3.one;
                    l_trans.localPosition = Vector3.zero;
                    present_item.SetScale(new Vector3(0.8f, 0.8f));
                    present_item.SetCheckBoxEnable(true);
                    present_item.isWindow = false;
                    // Pressing the scrollbar foreground runs in_description_start and releasing it
                    // runs in_description_end; EventDelegate.Set replaces earlier handlers, so
                    // repeating it for each icon still leaves one handler of each.
                    if (_ScrollBarForeground != null)
                    {
                        EventDelegate.Set(_ScrollBarForeground.onPress, delegate () { if (in_description_start != null) { in_description_start(); } });
                        EventDelegate.Set(_ScrollBarForeground.onRelease, delegate () { if (in_description_end != null) { in_description_end(); } });
                    }
                    if (l_trans.GetComponent<LongTap>())
                    {
                        // _listData goes into _costumeIdList while l_data supplies only its Id and
                        // costume id to the tap handler; both hold the same CostumeData object.
                        CostumeListData _listData = new CostumeListData();
                        CostumeListData l_data = new CostumeListData();
                        l_data.costumeData = new CostumeData();
                        l_data.Id = data.costumeId + "_" + loop;
                        l_data.costumeData.costumeId = data.costumeId;
                        l_data.costumeData.costumeLevel = 1;
                        l_data.costumeData.costumeMaxLv = 20;
                        l_data.costumeData.skillLvUpId1 = -100;
                        l_data.costumeData.skillLvUpId2 = -100;
                        _listData.costumeData = l_data.costumeData;
                        // Evolution fields are written after the object is shared, which still
                        // reaches _listData because both entries refer to the same CostumeData.
                        l_data.costumeData.evolution = 0;
                        l_data.costumeData.evolutionMax = _costumeMaster[data.costumeId].rarity;
                        // Id joins costume id and copy index, e.g. costume 52 with cnt 3 gives
                        // 52_0, 52_1 and 52_2.
                        _listData.Id = data.costumeId + "_" + loop;
                        _listData.flag = false;
                        var l_point = _costumeMaster[data.costumeId].addReforcePoint;
                        // Base point comes from the master and is scaled only for the target item
                        // or when TargetItemId is negative, matching the tap and drop handlers.
                        if (data.costumeId == TargetItemId || TargetItemId < 0)
                        {
                            l_point = GetCampaingData(_costumeMaster[data.costumeId].characterId, l_point, in_magnicationData);
                        }
                        // Pending select-all: 4 flags every item, 5 clears every flag and paints
                        // the icon white, and any other value flags items whose rarity is at or
                        // below it; flagged items are greyed and their points added.
                        if (_costumeRarity != -1)
                        {
                            if (_costumeRarity == 4)
                            {
                                present_item.SetColor(Color.gray);
                                _listData.flag = true;
                                _totalPoint += l_point;
                            }
                            else if (_costumeRarity == 5)
                            {
                                present_item.SetColor(Color.white);
                                _listData.flag = false;

                            }
                            else
                            {
                                if (_costumeMaster[_listData.costumeData.costumeId].rarity <= _costumeRarity)
                                {
                                    present_item.SetColor(Color.gray);
                                    _listData.flag = true;
                                    _totalPoint += l_point;
                                }
                            }
                        }
                        _costumeIdList.Add(_listData);

                        //ロングタップを調べる
                        l_trans.GetComponent<LongTap>().SetActionHoldPress(() =>
                        {
                            //ドラッグストップ
                            _ScrollView.GetComponent<UIScrollView>().enabled = false;
                            // Unlike the weapon path, components are looked up again inside each
                            // callback, and _isDescriptionWindow is set so isDescriptionWindow
                            // reports the open window.
                            l_trans.GetComponent<UIButtonScale>().enabled = false;
                            _isDescriptionWindow = true;
                            present_item.isWindow = true;
                            OnHoldPress();

                            GameSystem.instance.android_backkey.Reset();
                            // The back key clears the open flag, runs in_description_end, plays
                            // the select sound and closes through OnClickEnd; the Show close
                            // callback does the same clean-up directly.
                            GameSystem.instance.android_backkey.SetEvent(() =>
                            {
                                _isDescriptionWindow = false;
                                if (in_description_end != null)
                                {
                                    in_description_end();
                                }
                                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                                _Window.GetComponent<DiscriptionWindow>().OnClickEnd(() =>
                                {
                                    present_item.isWindow = false;
                                    _ScrollView.GetComponent<UIScrollView>().enabled = true;
                                    l_trans.GetComponent<UIButtonScale>().enabled = true;
                                    GameSystem.instance.android_backkey.Reset();
                                    GameSystem.instance.android_backkey.SetEvent(_descriptionCloseAction);
                                    UnityEngine.GameObject.Destroy(_Window);
                                });
                            });

                            // Costume data is assigned before Show so the window opens with it.
                            _Window.GetComponent<DiscriptionWindow>().CostumeData = _listData.costumeData;
                            _Window.GetComponent<DiscriptionWindow>().Show(ItemCategory.Costume,
                                 //閉じる時の処理
                                 () =>
                                 {
                                     _ScrollView.GetComponent<UIScrollView>().enabled = true;
                                     l_trans.GetComponent<UIButtonScale>().enabled = true;
                                     _isDescriptionWindow = false;
                                     present_item.isWindow = false;
                                     if (in_description_end != null)
                                     {
                                         in_description_end();
                                     }
                                     GameSystem.instance.android_backkey.Reset();
                                     GameSystem.instance.android_backkey.SetEvent(_descriptionCloseAction);
                                     UnityEngine.GameObject.Destroy(_Window);
                                 },
                                 true, true, false, true);
                        });

                        // Tapping toggles the entry's flag and check icon and moves _totalPoint by
                        // the same computed point in either direction.
                        EventDelegate.Set(l_trans.GetComponent<UIButton>().onClick, () =>
                        {
                            MasterCharacterCostumes _master = GameSystem.instance.master_data_service.masterCharacterCostumes;
                            _costumeIdList.ForEach(costume =>
                            {
                                if (costume.Id == l_data.Id)
                                {
                                    // The point is looked up through l_data, which holds the same
                                    // costume id as the entry matched by Id.
                                    var reforcePoint = _master[l_data.costumeData.costumeId].addReforcePoint;
                                    if (costume.costumeData.costumeId == TargetItemId || TargetItemId < 0)
                                    {
                                        reforcePoint = GetCampaingData(_master[l_data.costumeData.costumeId].characterId, reforcePoint,
                                            in_magnicationData);
                                    }
                                    if (costume.flag)
                                    {
                                        costume.flag = false;
                                        present_item.SetCheckIconEnable(false);
                                        _totalPoint -= reforcePoint;
                                    }
                                    else
                                    {
                                        costume.flag = true;
                                        present_item.SetCheckIconEnable(true);
                                        _totalPoint += reforcePoint;
                                    }
                                }
                            }
                            );

                        }
                        );

                        if (in_presentItem)
                        {
                            // Drop records Costume as the pending state, flags the matching entry
                            // and adds its point; the loop stops at the first Id match.
                            l_trans.GetComponent<PresentItem>().setDropAction(() =>
                            {
                                _DropState = PresentDrop.Costume;
                                MasterCharacterCostumes _master = GameSystem.instance.master_data_service.masterCharacterCostumes;
                                foreach (var costume in _costumeIdList)
                                {
                                    if (costume.Id.Equals(_listData.Id))
                                    {
                                        var reforcePoint = _master[costume.costumeData.costumeId].addReforcePoint;
                                        if (costume.costumeData.costumeId == TargetItemId || TargetItemId < 0)
                                        {
                                            reforcePoint = GetCampaingData(_master[costume.costumeData.costumeId].characterId, reforcePoint,
                                            in_magnicationData);
                                        }
                                        _totalPoint += reforcePoint;
                                        costume.flag = true;
                                        break;
                                    }
                                }
                            });
                        }
                    }
                }
            }
            // The pending rarity is consumed by this build, so a later build starts with no
            // select-all.
            _costumeRarity = -1;

            var tmp_grid = _Grid.GetComponent<UIGrid>();
            int tmp_num = tmp_grid.GetChildList().Count;
            if (tmp_num > 5)
            {
                tmp_grid.GetChildList().ForEach(p => p.GetComponent<UIDragScrollView>().enabled = true);
            }


            InitializeScroll();
            _Grid.GetComponent<UIGrid>().enabled = true;
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            // The count shown is the number of grid children measured against the user's costume
            // stock limit.
            _WindowRoot.GetComponent<BaseWindowMgr>().Initialize("衣装所持数", tmp_num, GameSystem.instance.user_parameter_.user_data_.userMaxCostumeStock);
            _Label.SetActive(false);
        }

        /// <summary>
        /// プールの削除
        /// これを呼び出した時に_partnerIdListとIDの引き渡し
        /// </summary>
        public void DestoryPoolData()
        {
            // The grid is cleared first, then the pool registered under the stored name is
            // removed.
            Reset();
            if (spawn_pool_ != null)
            {
                PathologicalGames.PoolManager.Pools.Destroy(_poolName);
            }

        }

        /// <summary>
        /// Sort key for one input weapon; useCount holds the server newFlg value that the none_get
        /// order filters on.
        /// </summary>
        class WeaponSortData
        {
            public int weaponId;
            public int rare;
            public int useCount;
            public int charaID;
            public string CreateTime;
        }

        /// <summary>
        /// 武装ソートシステム
        /// </summary>
        /// <returns>The sort.</returns>
        /// <param name="_data">入力したデータ</param>
        /// <param name="sort1">ソートの種類</param>
        /// <param name="sort2">ソートの設定値</param>
        public List<WebClient.API.presentListRespons.PresentWeaponData> WeaponSort(List<WebClient.API.presentListRespons.PresentWeaponData> _data, PresentState.SortData_Order sort1, int sort2 = 0)
        {
            // Null or empty input returns null rather than an empty list; WeaponDataCreate treats
            // null the same as an empty list.
            if (_data == null || _data.Count <= 0)
            {
                return null;
            }
            else
            {
                List<WeaponSortData> sortList = new List<WeaponSortData>();
                foreach (var data in _data)
                {
                    WeaponSortData tmp = new WeaponSortData();
                    tmp.weaponId = data.weaponId;
                    tmp.rare = _weaponMaster[data.weaponId].rarity;
                    tmp.charaID = _weaponMaster[data.weaponId].characterId;
                    tmp.useCount = data.newFlg;
                    tmp.CreateTime = data.created;
                    sortList.Add(tmp);
                }
                // A nonzero sort2 keeps only weapons of that character id, ordered by weapon id; 0
                // keeps all of them.
                if (sort2 != 0)
                {
                    sortList = sortList.Where(p => p.charaID == sort2).OrderBy(p => p.weaponId).ToList();
                }
                //ここからソート
                switch (sort1)
                {
                    // Any sort1 value without a case here leaves the order from the filter step or
                    // from the input.
                    case PresentState.SortData_Order.gettime:
                        // gettime puts the newest first by comparing created as strings, with
                        // weapon id breaking ties.
                        sortList = sortList.OrderByDescending(p => p.CreateTime).ThenBy(p => p.weaponId).ToList();
                        break;
                    case PresentState.SortData_Order.rare_down:
                        // rare_down orders rarity ascending and rare_up orders it descending, both
                        // with weapon id breaking ties.
                        sortList = sortList.OrderBy(p => p.rare).ThenBy(p => p.weaponId).ToList();
                        break;
                    case PresentState.SortData_Order.rare_up:
                        sortList = sortList.OrderByDescending(p => p.rare).ThenBy(p => p.weaponId).ToList();
                        break;
                    case PresentState.SortData_Order.none_get:
                        // none_get keeps only entries whose newFlg is 1, ordered by weapon id.
                        sortList = sortList.Where(p => p.useCount == 1).OrderBy(p => p.weaponId).ToList();
                        break;
                }

                //ここからwebデータをソートしたリストに合わせたデータに変換
                List<WebClient.API.presentListRespons.PresentWeaponData> retList = new List<WebClient.API.presentListRespons.PresentWeaponData>();
                // Each sorted key maps back to the first input entry with that weapon id, so two
                // inputs sharing an id both come out as that first entry.
                foreach (var sData in sortList)
                {
                    foreach (var data in _data)
                    {
                        if (data.weaponId == sData.weaponId)
                        {
                            retList.Add(data);
                            break;
                        }
                    }
                }
                return retList;
            }
        }
        /// <summary>
        /// Sort key for one input costume, with the same fields and roles as WeaponSortData.
        /// </summary>
        class CostumeSortData
        {
            public int costumeId;
            public int rare;
            public int useCount;
            public int charaID;
            public string CreateTime;
        }
        /// <summary>
        /// 衣装ソートシステム
        /// </summary>
        /// <returns>The sort.</returns>
        /// <param name="_data">入力したデータ.</param>
        /// <param name="sort1">ソートの種類</param>
        /// <param name="sort2">ソートの設定値</param>
        public List<WebClient.API.presentListRespons.PresentCostumeData> CostumeSort(List<WebClient.API.presentListRespons.PresentCostumeData> _data, PresentState.SortData_Order sort1, int sort2 = 0)
        {
            // Mirrors WeaponSort using the costume master, with the same null result, character
            // filter, orders and mapping back to input entries.
            if (_data == null || _data.Count <= 0)
            {
                return null;
            }
            else
            {
                List<CostumeSortData> sortList = new List<CostumeSortData>();
                foreach (var data in _data)
                {
                    CostumeSortData tmp = new CostumeSortData();
                    tmp.costumeId = data.costumeId;
                    tmp.rare = _costumeMaster[data.costumeId].rarity;
                    tmp.charaID = _costumeMaster[data.costumeId].characterId;
                    tmp.useCount = data.newFlg;
                    tmp.CreateTime = data.created;
                    sortList.Add(tmp);
                }
                // A nonzero sort2 keeps only costumes of that character id, ordered by costume id.
                if (sort2 != 0)
                {
                    sortList = sortList.Where(p => p.charaID == sort2).OrderBy(p => p.costumeId).ToList();
                }
                //ここからソート
                switch (sort1)
                {
                    case PresentState.SortData_Order.gettime:
                        sortList = sortList.OrderByDescending(p => p.CreateTime).ThenBy(p => p.costumeId).ToList();
                        break;
                    case PresentState.SortData_Order.rare_down:
                        sortList = sortList.OrderBy(p => p.rare).ThenBy(p => p.costumeId).ToList();
                        break;
                    case PresentState.SortData_Order.rare_up:
                        sortList = sortList.OrderByDescending(p => p.rare).ThenBy(p => p.costumeId).ToList();
                        break;
                    case PresentState.SortData_Order.none_get:
                        sortList = sortList.Where(p => p.useCount == 1).OrderBy(p => p.costumeId).ToList();
                        break;
                }

                //ここからwebデータをソートしたリストに合わせたデータに変換
                List<WebClient.API.presentListRespons.PresentCostumeData> retList = new List<WebClient.API.presentListRespons.PresentCostumeData>();
                // Each sorted key maps back to the first input entry with that costume id.
                foreach (var sData in sortList)
                {
                    foreach (var data in _data)
                    {
                        if (data.costumeId == sData.costumeId)
                        {
                            retList.Add(data);
                            break;
                        }
                    }
                }
                return retList;
            }
        }

        /// <summary>
        /// キャンペーンチェックを踏んだ後プレゼント経験値を返す＋キャラ特攻処理
        /// </summary>
        /// <returns>キャラ特攻処理後の武装or衣装プレゼント経験値</returns>
        /// <param name="in_dataCharacterId">武装or衣装が有効のキャラID</param>
        /// <param name="in_point">純粋なプレゼント経験値</param>
        /// <param name="in_magnicationData">増加補正値等</param>
        public int GetCampaingData(int in_dataCharacterId, int in_point, MagnicationData in_magnicationData)
        {
            // Without multiplier data the point is returned unchanged.
            if (in_magnicationData == null)
            {
                return in_point;
            }
            // l_flag records that a rule for the selected character has already been handled, so
            // the later blocks apply no second multiplier.
            bool l_flag = false;

            //キャンペーンチェックから入ります。
            if (in_magnicationData.campaignInfo != null && in_magnicationData.campaignInfo.Count > 0)
            {
                // Only an entry for both the selected character and the item's character counts,
                // and the first such entry ends the loop after exactly one multiplier.
                foreach (var data in in_magnicationData.campaignInfo)
                {
                    if (in_magnicationData.characterId == data.characterId)
                    {
                        if (data.characterId == in_dataCharacterId)
                        {
                            l_flag = true;
                            // The campaign applies when its type equals the selected mode's
                            // integer or All (4) and its param equals the selected type's integer
                            // or All (3); campaignUpExp 150 on 40 points gives (int)(1.5 * 40) =
                            // 60.
                            if (data.campaignType == ((int)in_magnicationData.selectedMode) || data.campaignType == ((int)SelectedMode.All))
                            {
                                if (data.campaignParam == ((int)in_magnicationData.selectedType) || data.campaignParam == ((int)SelectedType.All))
                                {
                                    // The percentage is applied in float and truncated toward
                                    // zero, e.g. 125 percent of 33 is 41.25, which becomes 41.
                                    in_point = (int)(((float)data.campaignUpExp) / 100 * in_point);
                                    break;
                                }
                            }

                            // When the campaign rule does not match, the all-up multiplier is
                            // tried with the same mode and type rule, and failing that normalMag
                            // applies.
                            if (in_magnicationData.allPowUpId == ((int)in_magnicationData.selectedMode) || in_magnicationData.allPowUpId == ((int)SelectedMode.All))
                            {
                                if (in_magnicationData.allPowUpParam == ((int)in_magnicationData.selectedType) || in_magnicationData.allPowUpParam == ((int)SelectedType.All))
                                {
                                    in_point = (int)(((float)in_magnicationData.allSpecialMag) / 100 * in_point);
                                    break;
                                }
                            }

                            in_point = (int)(((float)in_magnicationData.normalMag) / 100 * in_point);
                            break;
                        }
                    }
                }
            }

            //キャンペーンチェックで反応がなかった時の処理です
            if (in_magnicationData.allPowUpId != 0 && !l_flag)
            {
                // Reached only with no campaign match and a nonzero allPowUpId: the selected
                // character's items get allSpecialMag on a mode and type match and normalMag
                // otherwise.
                if (in_magnicationData.characterId == in_dataCharacterId)
                {
                    l_flag = true;
                    if (in_magnicationData.allPowUpId == ((int)in_magnicationData.selectedMode) || in_magnicationData.allPowUpId == ((int)SelectedMode.All))
                    {
                        if (in_magnicationData.allPowUpParam == ((int)in_magnicationData.selectedType) || in_magnicationData.allPowUpParam == ((int)SelectedType.All))
                        {
                            in_point = (int)(((float)in_magnicationData.allSpecialMag) / 100 * in_point);
                        }
                        else
                        {
                            in_point = (int)(((float)in_magnicationData.normalMag) / 100 * in_point);
                        }
                    }
                    else
                    {
                        in_point = (int)(((float)in_magnicationData.normalMag) / 100 * in_point);
                    }

                }
            }
            //キャラ特攻のみ
            if (in_magnicationData.characterId == in_dataCharacterId)
            {
                // Last case: the item belongs to the selected character but no earlier block ran,
                // e.g. allPowUpId 0 with no campaigns, so normalMag applies; items of other
                // characters keep their base point.
                if (!l_flag)
                {
                    in_point = (int)(((float)in_magnicationData.normalMag) / 100 * in_point);
                }
            }

            return in_point;
        }

        /// <summary>
        /// 5つ以上あるときはスクロールバーを操作する
        /// </summary>
        private void InitializeScroll()
        {
            // The scrollbar shows only with more than five children, the threshold the builders
            // use to enable dragging, and Reposition then lays out the grid.
            List<Transform> tListChildList = _Grid.GetComponent<UIGrid>().GetChildList();

            _ScrollBar.SetActive(tListChildList.Count > 5);
            _Grid.GetComponent<UIGrid>().Reposition();
        }
    }
}
