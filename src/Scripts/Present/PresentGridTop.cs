/*
 * Fills an NGUI scrolling grid with pooled icons for bond levels, weapons, costumes or costume
 * changes, and records which icon the user drops. Each *DataCreate method calls Reset to clear the
 * grid, spawns icons from the SpawnPool that CreatePoolData builds, and attaches a drop callback
 * that stores the chosen data and sets _DropState. Callers then read GetDropState and the matching
 * GetDrop* getter, which sets the state back to Max. WeaponSort and CostumeSort filter and order
 * server lists using master rarity and character data before those lists reach the create methods.
 * Long-pressing a weapon or costume icon opens a description window under _Root.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using static Common.ItemIcon;
using WebClient.API;
using WebClient.Struct;
using PathologicalGames;


public class PresentGridTop : MonoBehaviour
{
    /// <summary>
    /// Names the kind of icon that the last drop callback recorded. Max means nothing is selected,
    /// and it is the value Reset and every GetDrop* getter leave behind.
    /// </summary>
    public enum PresentDrop
    {
        Weapon,
        Costume,
        CostumeChange,
        Bonds,
        Max,
    }

    public enum PresentData
    {
        Weapon,
        Costume,
        Bonds,

        Max
    }

    /// <summary>
    /// The prefab spawned for every icon. Its name also names the SpawnPool, so CreatePoolData and
    /// DestoryPoolData both find the pool by it.
    /// </summary>
    [SerializeField]
    private GameObject _IconData = null;

    //文字表示
    [SerializeField]
    private GameObject _Label = null;

    /// <summary>
    /// The UIGrid parent. Its child count decides whether the scroll bar and drag scrolling are
    /// enabled.
    /// </summary>
    [SerializeField]
    private GameObject _Grid = null;

    //Window
    [SerializeField]
    private GameObject _WindowRoot = null;

    /// <summary>
    /// Shown only when the grid holds more than six icons (see InitializeScroll).
    /// </summary>
    [SerializeField]
    private GameObject _ScrollBar = null;

    /// <summary>
    /// The prefab that OnHoldPress instantiates once per long press.
    /// </summary>
    [SerializeField]
    private GameObject _DiscriptionWindow = null;
    [SerializeField]
    private GameObject _ScrollView = null;
    [SerializeField]
    private Transform _Root = null;

    //ドロップ関係
    private int _LvUpNum = 0;
    /// <summary>
    /// Set by drop callbacks and cleared to Max by Reset and by each getter, so it only reflects a
    /// drop that no caller has read yet.
    /// </summary>
    private PresentDrop _DropState = PresentDrop.Max;
    /// <summary>
    /// Created once. Later CreatePoolData calls reuse it while it is non-null.
    /// </summary>
    private SpawnPool spawn_pool_ = null;
    /// <summary>
    /// The last selection of each kind. Reset does not clear these, so they only have meaning
    /// together with the matching _DropState.
    /// </summary>
    private presentListRespons.AfterLvInfo _BondsData;
    private WeaponData _WeaponData;
    private CostumeData _CostumeData;
    private CostumeChangeData _CostumeChangeData;
    /// <summary>
    /// The most recent description window. Each long press overwrites this field.
    /// </summary>
    private GameObject _Window;

    /// <summary>
    /// データをセット
    /// </summary>
    public void CreatePoolData()
    {

        // When no prefab is assigned, nothing runs, not even Reset.
        if (this._IconData != null)
        {
            this.Reset();
            //プールがまだないなら
            if (this.spawn_pool_ == null)
            {
                //プールを作成して
                this.spawn_pool_ = PoolManager.Pools.Create(this._IconData.name);
                // Registers the icon prefab so the create methods can spawn it with
                // Spawn(_IconData.transform).
                this.spawn_pool_.CreatePrefabPool(new PrefabPool(this._IconData.transform));
            }
        }
    }

    /// <summary>
    /// いったんリストを整理
    /// </summary>
    public void Reset()
    {
        // Reset clears any pending selection first, so a drop made on the old list cannot be read
        // after the list is rebuilt.
        _DropState = PresentDrop.Max;

        //位置を一番上に
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();

        var grid = _Grid.GetComponent<UIGrid>();
        // Children are unregistered from the UIGrid one by one and then destroyed with
        // NGUITools.DestroyChildren, not despawned back into the SpawnPool.
        if (grid.GetChildList().Count > 0)
        {
            grid.GetChildList().ForEach(c =>
            {
                grid.RemoveChild(c);
            });

            //子供すべて削除
            NGUITools.DestroyChildren(_Grid.transform);
        }
        //位置を一番上に
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 選択されているアイコンのタイプ取得
    /// </summary>
    /// <returns></returns>
    public PresentDrop GetDropState()
    {
        return this._DropState;
    }

    /// <summary>
    /// 選択した絆のデータ
    /// </summary>
    /// <returns></returns>
    public presentListRespons.AfterLvInfo GetDropBondsData()
    {
        // Reading the selection consumes it: the state returns to Max, while _BondsData itself
        // keeps its value.
        _DropState = PresentDrop.Max;
        return this._BondsData;
    }

    //選択したレベルアップ数を取得
    public int GetLvUpNum()
    {

        // Only the bonds drop callback writes this value, so it is meaningful only after a Bonds
        // drop.
        return this._LvUpNum;
    }

    /// <summary>
    /// 選択した武器のデータ
    /// </summary>
    /// <returns></returns>
    public WeaponData GetDropWeaponData()
    {
        _DropState = PresentDrop.Max;
        return this._WeaponData;
    }

    /// <summary>
    /// 選択した衣装のデータ
    /// </summary>
    /// <returns></returns>
    public CostumeData GetDropCostumeData()
    {
        _DropState = PresentDrop.Max;
        return this._CostumeData;
    }

    /// <summary>
    ///選択した衣装のデータ 
    /// </summary>
    /// <returns></returns>
    public CostumeChangeData GetDropCostumeChangeData()
    {
        _DropState = PresentDrop.Max;
        return this._CostumeChangeData;
    }
    /// <summary>
    /// 子供の数を取得
    /// </summary>
    /// <returns></returns>
    public int GetChildNum()
    {
        return _Grid.GetComponent<UIGrid>().GetChildList().Count();
    }

    /// <summary>
    /// ベースのデータを変える
    /// </summary>
    /// <param name="title"></param>
    /// <param name="num"></param>
    /// <param name="maxNum"></param>
    public void ChangeBaseWindowParam(string title, int num, int maxNum)
    {
        // Forwards the title and the count pair to the BaseWindowMgr on _WindowRoot.
        _WindowRoot.GetComponent<BaseWindowMgr>().Initialize(title, num, maxNum);
    }

    /// <summary>
    /// 表示する絆データを作成
    /// </summary>
    public void BondsDataCreate(List<presentListRespons.AfterLvInfo> _data, int userBondsPoint,int NowLv)
    {
        //一旦絆リストを整理
        Reset();

        //絆データの数だけ作成する
        Transform[] nData = new Transform[_data.Count];

        // One icon per entry. The loop index i is passed as the id to SetData under
        // ItemCategory.BonusPoint. An empty list shows no icons and hides the label, with no
        // message.
        for (int i = 0; i < nData.Length; ++i)
        {
            //アイコンを作成
            nData[i] = spawn_pool_.Spawn(_IconData.transform);
            nData[i].transform.SetParent(_Grid.transform);
            // Drag scrolling and the scale effect are switched off for bond icons, and this method
            // never turns them back on.
            nData[i].GetComponent<UIDragScrollView>().enabled = false;
            nData[i].GetComponent<UIButtonScale>().enabled = false;

            var item = nData[i].GetComponent<PresentItem>();
            //更新
            item.SetData(ItemCategory.BonusPoint, i, 0, 0);

            //絆をAlive状態に
            var bond = nData[i].FindChild("BondsBase").gameObject;
            bond.SetActive(true);

            // Above level 100, every row shows 0 points and 100. Otherwise a row shows its cost
            // and the level gain: for NowLv 40, afterDearLevel 45 and mustBondsPoint 300, it shows
            // 300 and 5.
            if (NowLv > 100)
            {
                //レベルは先読みするので
                bond.GetComponent<PresentBondsParam>().Initialize(0, 100);
            }
            else
            {
                //レベルは先読みするので
                bond.GetComponent<PresentBondsParam>().Initialize(_data[i].mustBondsPoint, _data[i].afterDearLevel - NowLv);
            }

            nData[i].transform.localScale = Vector3.one;
            nData[i].transform.localPosition = Vector3.zero;

            //レベルアップ数を取得しておく
            var UpNum = _data[i].afterDearLevel - NowLv;

            //自分の親密度よりも大きい場合は
            if (_data[i].mustBondsPoint > userBondsPoint || _data[i].afterDearLevel>100)
            {
                //グレーにして
                item.SetColor(Color.gray);
                //選択できなくする
                nData[i].GetComponent<UIButton>().isEnabled = false;
            }

            // Copied into a local because the for variable i is shared by all iterations. A
            // closure that read _data[i] would see the final index, not this row.
            var action_data = _data[i];
            //ドロップの選択を絆に変える
            item.setDropAction(() => 
            {
                this._LvUpNum = UpNum;
                this._DropState = PresentDrop.Bonds;
                this._BondsData = action_data;
            });
        }

        // Shows or hides the scroll bar and lays out the grid before the grid is enabled.
        InitializeScroll();

        _Grid.GetComponent<UIGrid>().enabled = true;

        _Label.SetActive(false);
    }

    /// <summary>
    /// 表示する武器データを作成
    /// </summary>
    public void WeaponDataCreate(List<presentListRespons.PresentWeaponData> _data)
    {

        //武器データがなかったら
        if (_data == null || _data.Count <= 0)
        {
            //一旦リストを整理
            Reset();
            // With no weapons, the label shows a message that no weapons can be selected.
            // InitializeScroll then runs on the empty grid, which hides the scroll bar.
            _Label.SetActive(true);
            _Label.GetComponent<UILabel>().text = "選択できる武器がありません";

            InitializeScroll();
            return;
        }

        //一旦リストを整理
        Reset();

        _Label.SetActive(false);

        //DragScroll格納用
        List<UIDragScrollView> dragScrollViewList = new List<UIDragScrollView>();

        //武器データの数だけ作成する
        foreach (var p in _data)
        {
            // p.cnt controls how many copies appear. A weapon with cnt 3 yields three identical
            // icons, each with its own WeaponData.
            for (int i = 0; i < p.cnt; ++i)
            {
                //アイコンを作成
                var n = spawn_pool_.Spawn(_IconData.transform);
                n.transform.SetParent(_Grid.transform);

                // The drag component is pointed at this list's scroll view but is not disabled
                // here. Until the more-than-six check below, it keeps the prefab's enabled state.
                n.GetComponent<UIDragScrollView>().scrollView = this._ScrollView.GetComponent<UIScrollView>();
                n.GetComponent<UIButtonScale>().enabled = false;

                dragScrollViewList.Add(n.GetComponent<UIDragScrollView>());

                n.FindChild("BondsBase").gameObject.SetActive(false);

                // The master table is indexed by weaponId and supplies the rarity used as
                // evolutionMax.
                var masterWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons;

                var item = n.GetComponent<PresentItem>();
                //更新
                item.SetData(ItemCategory.Weapon, p.weaponId, 1, 0);

                n.transform.localScale = Vector3.one;
                n.transform.localPosition = Vector3.zero;

                //longTapがあったら
                if (n.GetComponent<LongTap>())
                {
                    // Describes a fresh weapon: evolution 0 up to its master rarity, level 1 of a
                    // maximum of 20, and both skill ids set to -100.
                    var data = new WeaponData();
                    data.weaponId = p.weaponId;
                    data.evolution = 0;
                    data.evolutionMax = masterWeapon[p.weaponId].rarity;
                    data.weaponLevel = 1;
                    data.weaponMaxLv = 20;
                    data.skillLvUpId1 = -100;
                    data.skillLvUpId2 = -100;

                    // Both closures below share this one WeaponData instance.
                    var action_data = data;

                    // OnHoldPress creates the window and stores it in _Window, then this closure
                    // fills in the data and shows it. The close callback destroys whatever _Window
                    // holds at the moment it closes.
                    n.GetComponent<LongTap>().SetActionHoldPress(() => 
                    {
                        OnHoldPress();
                        _Window.GetComponent<DiscriptionWindow>().WeaponData = action_data;
                        _Window.GetComponent<DiscriptionWindow>().Show(ItemCategory.Weapon,() => 
                        {
                            Destroy(_Window);
                        });
                    });

                    n.GetComponent<PresentItem>().setDropAction(() => 
                    {
                        _DropState = PresentDrop.Weapon;
                        _WeaponData = action_data;
                    });
                }
            }
        }

        // With more than six icons, drag scrolling is enabled on every child. This matches the
        // threshold InitializeScroll uses for the scroll bar.
        if (_Grid.GetComponent<UIGrid>().GetChildList().Count > 6)
        {
            _Grid.GetComponent<UIGrid>().GetChildList().ForEach(p =>  
            {
                p.GetComponent<UIDragScrollView>().enabled = true;
            });
        }

        //位置調整
        InitializeScroll();
        _Grid.GetComponent<UIGrid>().enabled = true;
        // Reset again after Reposition so the rebuilt list starts at the top.
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();
        _Label.SetActive(false);
    }

    /// <summary>
    /// Raises the scroll panel to depth 2, then instantiates a description window under _Root at
    /// the origin with unit scale. Callers rely on _Window being set when this returns.
    /// </summary>
    public void OnHoldPress()
    {
        _ScrollView.GetComponent<UIPanel>().depth = 2;

        _Window = Instantiate(_DiscriptionWindow) as GameObject;

        _Window.transform.SetParent(_Root);
        _Window.transform.localPosition = Vector3.zero;
        _Window.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 表示する衣装データを作成
    /// </summary>
    public void CostumeDataCreate(List<presentListRespons.PresentCostumeData> _data)
    {
        //衣装データがなかったら
        if (_data == null || _data.Count <= 0)
        {
            //一旦リストを整理
            Reset();
            _Label.SetActive(true);
            _Label.GetComponent<UILabel>().text = "選択できる衣装がありません";
            InitializeScroll();
            return;
        }


        //一旦リストを整理
        Reset();



        //衣装データの数だけ作成する
        foreach (var p in _data)
        {
            // Works like the weapon loop, but drag scrolling is disabled on spawn (see the next
            // lines) and re-enabled only when there are more than six icons.
            for (int i = 0; i < p.cnt; ++i)
            {
                //アイコンを作成
                var n = spawn_pool_.Spawn(_IconData.transform);
                n.transform.SetParent(_Grid.transform);
                n.GetComponent<UIDragScrollView>().scrollView = this._ScrollView.GetComponent<UIScrollView>();
                n.GetComponent<UIDragScrollView>().enabled = false;
                n.GetComponent<UIButtonScale>().enabled = false;
                n.FindChild("BondsBase").gameObject.SetActive(false);
                var item = n.GetComponent<PresentItem>();
                //更新
                item.SetData(ItemCategory.Costume, p.costumeId, 1, 0);
                n.transform.localScale = Vector3.one;
                n.transform.localPosition = Vector3.zero;

                //longTapがあったら
                if (n.GetComponent<LongTap>())
                {
                    // Builds a level-1 costume out of 20 with both skill ids -100. Unlike
                    // WeaponData, it sets no evolution fields.
                    var data = new CostumeData();
                    data.costumeId = p.costumeId;
                    data.costumeLevel = 1;
                    data.costumeMaxLv = 20;
                    data.skillLvUpId1 = -100;
                    data.skillLvUpId2 = -100;
                    var action_data = data;

                    n.GetComponent<LongTap>().SetActionHoldPress(() =>
                    {
                        OnHoldPress();
                        _Window.GetComponent<DiscriptionWindow>().CostumeData = action_data;
                        _Window.GetComponent<DiscriptionWindow>().Show(ItemCategory.Costume, () =>
                        {
                            Destroy(_Window);
                        });
                    });

                    n.GetComponent<PresentItem>().setDropAction(() =>
                    {
                        _DropState = PresentDrop.Costume;
                        _CostumeData = action_data;
                    });
                }
            }
        }

        // The same more-than-six rule as the weapon list enables dragging on every icon.
        if (_Grid.GetComponent<UIGrid>().GetChildList().Count > 6)
        {
            _Grid.GetComponent<UIGrid>().GetChildList().ForEach(p =>
            {
                p.GetComponent<UIDragScrollView>().enabled = true;
            });
        }

        //位置調整
        InitializeScroll();
        _Grid.GetComponent<UIGrid>().enabled = true;
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();
        _Label.SetActive(false);
    }


    /// <summary>
    /// 表示する衣装データを作成
    /// </summary>
    public void CostumeChangeDataCreate(List<CostumeChangeData> _data, int equipId)
    {
        //衣装データがなかったら
        if (_data == null || _data.Count <= 0)
        {
            //一旦リストを整理
            Reset();
            _Label.SetActive(true);
            _Label.GetComponent<UILabel>().text = "選択できる衣装がありません";
            // This empty path hides the scroll bar directly rather than calling InitializeScroll,
            // so the grid is not repositioned.
            _ScrollBar.SetActive(false);
            return;
        }


        //一旦リストを整理
        Reset();

        // One icon is made per entry with no cnt expansion, so the data count equals the icon
        // count. The more-than-six rule can therefore be decided before spawning.
        bool scrollEnable = (_data.Count > 6);


        //衣装データの数だけ作成する
        foreach (var p in _data)
        {
            //アイコンを作成
            var n = spawn_pool_.Spawn(_IconData.transform);
            n.transform.SetParent(_Grid.transform);
            n.GetComponent<UIDragScrollView>().scrollView = this._ScrollView.GetComponent<UIScrollView>();
            n.GetComponent<UIDragScrollView>().enabled = scrollEnable;
            n.GetComponent<UIButtonScale>().enabled = false;
            n.FindChild("BondsBase").gameObject.SetActive(false);
            var item = n.GetComponent<PresentItem>();
            //更新
            item.SetData(ItemCategory.Costume, p.costumeId, 1, 0);

            //装着中の場合
            if (p.costumeId == equipId)
            {
                //選択不能にする
                item.enabled = false;
                item.SetShadow(false);
                item.SetColor(Color.gray);
            }

            n.transform.localScale = Vector3.one;
            n.transform.localPosition = Vector3.zero;
            // Long-press is turned off here, so costume-change icons never open a description
            // window. Unlike the other lists, this reads LongTap without a presence check.
            n.GetComponent<LongTap>().enabled = false;

            var action_data = p;
            n.GetComponent<PresentItem>().setDropAction(() =>
            {
                _DropState = PresentDrop.CostumeChange;
                _CostumeChangeData = action_data;
            });
        }

        //位置調整
        InitializeScroll();
        _Grid.GetComponent<UIGrid>().enabled = true;
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();
        _Label.SetActive(false);
    }


    /// <summary>
    /// スポーンプール含め Poolから削除
    /// </summary>
    public void DestoryPoolData()
    {
        // The grid is cleared before the pool is destroyed, so no icons remain parented under
        // _Grid.
        this.Reset();
        if (this.spawn_pool_ != null)
        {
            PoolManager.Pools.Destroy(this._IconData.name);
        }
    }

    /// <summary>
    /// Holds sort keys for one weapon. useCount carries the server's newFlg value, and CreateTime
    /// carries its created string.
    /// </summary>
    private class WeaponListData
    {
        public int weaponId;
        public int rare;
        public int useCount;
        public int charaID;

        public string CreateTime;
    }
    private class CostumeListData
    {
        public int costumeId;
        public int rare;
        public int useCount;
        public int charaID;
        public string CreateTime;
    }

    /// <summary>
    /// ソート機能
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="sort1"></param>
    /// <returns></returns>
    public List<presentListRespons.PresentWeaponData> WeaponSort(List<presentListRespons.PresentWeaponData> _data, Present.PresentState.SortData_Order sort1, int sort2 = 0)
    {
        //武器データがなかったら
        if (_data == null || _data.Count <= 0)
        {
            // Empty or null input yields null, not an empty list.
            return null;
        }

        List<WeaponListData> sortList = new List<WeaponListData>();
        var master = GameSystem.instance.master_data_service.masterCharacterWeapons;
        foreach (var x in _data)
        {
            WeaponListData add = new WeaponListData();
            add.weaponId = x.weaponId;
            add.rare = master[x.weaponId].rarity;
            add.charaID = master[x.weaponId].characterId;
            add.useCount = x.newFlg;
            add.CreateTime = x.created;
            sortList.Add(add);
        }

        // A nonzero sort2 keeps only weapons of that character id, while 0 keeps all. The ordering
        // applied here is replaced by the switch below.
        if (sort2 != 0)
        {
            sortList = sortList.Where(p => p.charaID == sort2).OrderBy(p => p.weaponId).ToList();
        }
        //ソート一つ目
        switch (sort1)
        {
            // The default order: CreateTime descending, compared as strings, with ties broken by
            // ascending weaponId.
            case Present.PresentState.SortData_Order.gettime:
            default:
                sortList = sortList.OrderByDescending(p => p.CreateTime).ThenBy(p => p.weaponId).ToList();
                break;
            // rare_down orders rarity ascending, and rare_up orders it descending. Both break ties
            // by weaponId.
            case Present.PresentState.SortData_Order.rare_down:
                sortList = sortList.OrderBy(p => p.rare).ThenBy(p => p.weaponId).ToList();
                break;
            case Present.PresentState.SortData_Order.rare_up:
                sortList = sortList.OrderByDescending(p => p.rare).ThenBy(p => p.weaponId).ToList();
                break;
            // none_get keeps only entries whose newFlg is 1, in ascending weaponId order.
            case Present.PresentState.SortData_Order.none_get:
                sortList = sortList.Where(p => p.useCount == 1).OrderBy(p => p.weaponId).ToList();
                break; //未取得

        }
        //計算したほうでソート
        List<presentListRespons.PresentWeaponData> sortData = new List<presentListRespons.PresentWeaponData>();
        // Each sorted key is mapped back to the first input entry with the same weaponId. If two
        // entries share id 7, both keys map to the first one, and the second entry's cnt and
        // created values drop out of the result.
        foreach (var x in sortList)
        {
            //データと同じIDのをソート
            foreach (var data in _data)
            {
                if (data.weaponId == x.weaponId)
                {
                    sortData.Add(data);
                    break;
                }
            }
        }
        return sortData;
    }

    /// <summary>
    /// Mirrors WeaponSort, using the costume master table and costumeId as both the key and the
    /// tie-breaker.
    /// </summary>
    public List<presentListRespons.PresentCostumeData> CostumeSort(List<presentListRespons.PresentCostumeData> _data, Present.PresentState.SortData_Order sort1, int sort2 = 0)
    {
        //衣装データがなかったら
        if (_data == null || _data.Count <= 0)
        {
            return null;
        }

        List<CostumeListData> sortList = new List<CostumeListData>();
        var master = GameSystem.instance.master_data_service.masterCharacterCostumes;

        foreach (var x in _data)
        {
            CostumeListData add = new CostumeListData();
            add.costumeId = x.costumeId;
            add.rare = master[x.costumeId].rarity;
            add.charaID = master[x.costumeId].characterId;
            add.useCount = x.newFlg;
            add.CreateTime = x.created;
            sortList.Add(add);
        }

        // A nonzero sort2 keeps only costumes of that character, and the switch then sets the
        // final order.
        if (sort2 != 0)
        {
            sortList = sortList.Where(p => p.charaID == sort2).OrderBy(p => p.costumeId).ToList();
        }
        //ソート一つ目
        switch (sort1)
        {
            case Present.PresentState.SortData_Order.gettime:
            default:
                sortList = sortList.OrderByDescending(p => p.CreateTime).ThenBy(p => p.costumeId).ToList();
                break;
            case Present.PresentState.SortData_Order.rare_down:
                sortList = sortList.OrderBy(p => p.rare).ThenBy(p => p.costumeId).ToList();
                break;
            case Present.PresentState.SortData_Order.rare_up:
                sortList = sortList.OrderByDescending(p => p.rare).ThenBy(p => p.costumeId).ToList();
                break;
            // none_get keeps entries whose newFlg equals 1, ordered by costumeId.
            case Present.PresentState.SortData_Order.none_get:
                sortList = sortList.Where(p => p.useCount == 1).OrderBy(p => p.costumeId).ToList();
                break; //未取得

        }
        //計算したほうでソート
        List<presentListRespons.PresentCostumeData> sortData = new List<presentListRespons.PresentCostumeData>();
        // Maps keys back to the first input entry with a matching costumeId, so duplicate ids
        // repeat that first entry.
        foreach (var x in sortList)
        {
            //データと同じIDのをソート
            foreach (var data in _data)
            {
                if (data.costumeId == x.costumeId)
                {
                    sortData.Add(data);
                    break;
                }
            }
        }
        return sortData;
    }

    /// <summary>
    /// Shows the scroll bar only when the grid has more than six children (seven icons show it, six
    /// hide it), then lays the children out with Reposition.
    /// </summary>
    void InitializeScroll()
    {

        var list = _Grid.GetComponent<UIGrid>().GetChildList();
        _ScrollBar.SetActive(list.Count>6);
        //ポジションを調整
        _Grid.GetComponent<UIGrid>().Reposition();
    }
}
