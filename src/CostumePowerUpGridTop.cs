/*
 * Fills an NGUI grid with costume icons spawned from a PoolManager pool, and lets the player pick
 * one costume by tapping it or inspect it with a long press. CreatePoolData must run before
 * ItemDataCreate, because icons are spawned from the pool it creates, and DestoryPoolData removes
 * that pool again. Sort does not touch the grid: it filters and orders a list for costume or skill
 * level-ups and returns it, updating only the no-item label and the scroll bar. A tap stores the
 * costume and raises a flag, which the owner polls with GetDropState before reading the costume
 * through GetDropCostumeData, which lowers the flag.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.Struct;

public class CostumePowerUpGridTop : MonoBehaviour 
{
    /// <summary>
    /// Chooses the filter in WeaponLevelSort: Level keeps costumes below their max level, and
    /// SkillLevel keeps costumes whose skill level-up entry is below level 10.
    /// </summary>
    public enum PowerupData
    {
        Level,
        SkillLevel,
        Max
    }

    [SerializeField]
    private GameObject _IconData;

    [SerializeField]
    private GameObject _Grid;

    [SerializeField]
    private GameObject _ScrollBar;

    [SerializeField]
    private GameObject _NoItem;

    [SerializeField]
    private GameObject _ScrollView;

    [SerializeField]
    private GameObject _DiscriptionWindow;    //長押し時の情報用倉庫

    [SerializeField]
    private Transform _Root;

    /// <summary>
    /// Pool named "CostumeButton". It stays null until CreatePoolData runs with a prefab assigned,
    /// and ItemDataCreate with non-empty data needs it.
    /// </summary>
    private SpawnPool spawn_pool_;

    /// <summary>
    /// Set on each long press and destroyed by the window's close callback.
    /// </summary>
    private GameObject _Window;     //説明情報ウィンドウインスタンス用変数

    /// <summary>
    /// Raised by an icon tap and lowered by Reset and GetDropCostumeData, so each tap is collected
    /// once.
    /// </summary>
    private bool _DropState;        //初期引数ありのUIDragDropItem部分でtrue

    /// <summary>
    /// Costume from the last tapped icon. It keeps its value after the flag is lowered.
    /// </summary>
    private CostumeListData _CostumeData;

    /// <summary>
    /// データプールを生成する
    /// </summary>
    public void CreatePoolData()
    {
        // Without a prefab nothing happens and spawn_pool_ stays unset.
        if(_IconData != null)
        {
            // Clears any spawned icons before the pool is created.
            Reset();

            spawn_pool_ = PoolManager.Pools.Create("CostumeButton");
            spawn_pool_.CreatePrefabPool(new PrefabPool(_IconData.transform));
        }
    }

    public void ItemDataCreate(List<CostumeListData> _data)
    {
            // Null or empty input empties the grid and shows the no-item label instead of icons.
            // Otherwise the grid is rebuilt from the list.
            if (_data == null || _data.Count<=0)
            {
                Reset();

                //キャラクターがいないので、ないことをしらせる
                _NoItem.SetActive(true);
                _NoItem.GetComponent<UILabel>().text = "選択できる衣装がありません";
                _ScrollBar.SetActive(false);
                return;
            }

            DataCreate(_data);
    }

    /// <summary>
    /// アイテムリストの子供数返す
    /// </summary>
    /// <returns></returns>
    public int GetChildCount()
    {
        // Counts the icons currently in the grid, so it is 0 after Reset or after empty input.
        return _Grid.GetComponent<UIGrid>().GetChildList().Count;
    }

    public bool GetDropState()
    {
        return _DropState;
    }

    public CostumeListData GetDropCostumeData()
    {
        // Reading the costume lowers the flag, so a second call without a new tap returns the same
        // costume while GetDropState reports false.
        _DropState = false;
        return _CostumeData;
    }

    /// <summary>
    /// データプールをディストロイする
    /// </summary>
    public void DestoryPoolData()
    {
        // Reset runs first so the grid holds no icons when the pool is destroyed.
        Reset();
        PoolManager.Pools.Destroy("CostumeButton");
    }

    public List<CostumeListData> Sort(List<CostumeListData> _data, PowerupData _type, PowerUp.CostumePowerUpState.SortDisp sort)
    {
        // Empty input returns null, not an empty list, so callers must handle null.
        if (_data == null || _data.Count<=0)
        {
            Reset();

            //キャラクターがいないので、ないことをしらせる
            _NoItem.SetActive(true);
            _ScrollBar.SetActive(false);
            return null;
        }
        _NoItem.SetActive(false);
        // The result may be empty even when the input was not, for example when every costume is
        // already at max level.
        var ret = WeaponLevelSort(_data, sort, _type).ToList();

        // The bar is shown only for more than 6 results: 7 shows it and 6 hides it.
        _ScrollBar.SetActive(ret.Count > 6);

        return ret;
    }

    private List<CostumeListData> WeaponLevelSort(List<CostumeListData> _data, PowerUp.CostumePowerUpState.SortDisp sort,PowerupData _type)
    {

        //現在レベルがマックスでないコスチュームのみを対象
        var ret = from p in _data where p.costumeData.costumeLevel < p.costumeData.costumeMaxLv select p;

        // The master tables are fetched once and indexed inside the queries: skill level-up
        // entries by skillLvUpId1 and costumes by costumeId.
        MasterSkillLevelUps l_Master = GameSystem.instance.master_data_service.masterSkillLevelUps;
        MasterCharacterCostumes l_MasterCostume = GameSystem.instance.master_data_service.masterCharacterCostumes;

        // The SkillLevel filter does not check costume level, so a costume at max level whose
        // skill entry is at level 9 still passes. A skillLvUpId1 of 0 or less drops the costume
        // before the master lookup is made.
        if (_type == PowerupData.SkillLevel)
        {
            //スキルレベルUPの時、スキルを持ち、スキルレベルが10未満のもののみ対象
            ret = from p in _data where p.costumeData.skillLvUpId1 > 0 &&
                                        l_Master[p.costumeData.skillLvUpId1].level < 10
                  select p;
        }
        else
        {
            //コスチュームレベルUPなら、レベルがマックスでないことのみ判定
            ret = from p in _data where p.costumeData.costumeLevel < p.costumeData.costumeMaxLv select p;
        }

        // Each case orders by one key and breaks ties by ascending costumeId. For example,
        // LevelUpper on levels 3 (id 20), 5 (id 7) and 3 (id 4) gives ids 7, 4, 20. A sort value
        // without a case keeps the filter's order.
        switch (sort)
        {
            //上記ソート条件に合致したもののみを、ソートする
            case PowerUp.CostumePowerUpState.SortDisp.LevelUpper:
                ret = ret.OrderByDescending(p => p.costumeData.costumeLevel).ThenBy(p => p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.LevelDowner:
                ret = ret.OrderBy(p => p.costumeData.costumeLevel).ThenBy(p => p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.RareUpper:
                ret = ret.OrderByDescending(p=>l_MasterCostume[p.costumeData.costumeId].rarity).ThenBy(p => p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.RareDowner:
                ret = ret.OrderBy(p=> l_MasterCostume[p.costumeData.costumeId].rarity).ThenBy(p => p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.GardUpper:
                // Guard and speed keys are computed from costume id and current level through
                // CharaParamUtility, once for each element when the query runs.
                ret = ret.OrderByDescending(p=>Common.CharaParamUtility.EnduranceParam(p.costumeData.costumeId,p.costumeData.costumeLevel)).ThenBy(p=>p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.GardDowner:
                ret = ret.OrderBy(p => Common.CharaParamUtility.EnduranceParam(p.costumeData.costumeId, p.costumeData.costumeLevel)).ThenBy(p => p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.SpeedUpper:
                ret = ret.OrderByDescending(p=>Common.CharaParamUtility.AgilityParam(p.costumeData.costumeId,p.costumeData.costumeLevel)).ThenBy(p=>p.costumeData.costumeId);
                break;
            case PowerUp.CostumePowerUpState.SortDisp.SpeedDowner:
                ret = ret.OrderBy(p => Common.CharaParamUtility.AgilityParam(p.costumeData.costumeId, p.costumeData.costumeLevel)).ThenBy(p => p.costumeData.costumeId);
                break;
        }
        // ToList runs the deferred query, so the master lookups and parameter calculations happen
        // here.
        return ret.ToList();
    }

    /// <summary>
    /// データ生成処理
    /// </summary>
    private void DataCreate(List<CostumeListData> _data)
    {
        // Clears the previous icons so a rebuild never stacks old and new ones.
        Reset();

        _NoItem.SetActive(false);

        //スクロールバー用
        bool scroll = false;
        // More than 6 items turns on drag-scrolling for every icon. InitializeScroll separately
        // hides the bar when there are fewer than 6.
        if (_data.Count > 6) scroll = true;

        foreach (var a in _data)
        {
            //呼び出しアイテム生成
            Transform trans = spawn_pool_.Spawn(_IconData.transform);
            // Parenting under the grid lets UIGrid lay the icon out once the grid is enabled at
            // the end.
            trans.transform.SetParent(_Grid.transform);
            trans.GetComponent<UIDragScrollView>().scrollView = _ScrollView.GetComponent<UIScrollView>();
            trans.GetComponent<UIDragScrollView>().enabled = scroll;
            trans.GetComponent<PresentItem>().enabled = false;  //半透明用のアイテム情報取得プログラム切り
            //絆ランクのparentを無効にしておく
            trans.FindChild("BondsBase").gameObject.SetActive(false);

            //アイテムデータ設定
            trans.GetComponent<PresentItem>().SetData(Common.ItemIcon.ItemCategory.Costume, a.costumeData.costumeId, 1, 0);
            // Scale and position are reset after parenting so the pooled icon starts from a
            // neutral transform before the grid places it.
            trans.transform.localScale = Vector3.one;
            trans.transform.localPosition = Vector3.zero;

            // Only icons with a LongTap component get the long-press window and the tap handler.
            // Other icons are shown but cannot be picked.
            if (trans.GetComponent<LongTap>())
            {
                //押下時の通常処理
                var t = new CostumeData();
                // The costume data goes into a local captured by the closure, so each icon's
                // window shows its own costume.
                t = a.costumeData;
                var wk_costumedata = t;

                trans.GetComponent<LongTap>().SetActionHoldPress(() =>
                {
                    // The window must exist before its data is set, so OnHoldPress runs first.
                    OnHoldPress();

                    _Window.GetComponent<DiscriptionWindow>().CostumeData = wk_costumedata;

                    _Window.GetComponent<DiscriptionWindow>().Show(Common.ItemIcon.ItemCategory.Costume, () =>
                    {
                        // Closing destroys the instance created by OnHoldPress.
                        Destroy(_Window);
                    });
                });

                // Each icon gets its own copy, so each tap handler stores its own list entry.
                var action_data = a;

                //通常押下時の処理
                EventDelegate.Set(trans.GetComponent<UIButton>().onClick, () =>
                {
                    GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");     //タップ時のSE処理

                    // The flag and the costume are set in the same handler, so a poller that sees
                    // the flag also finds the matching costume.
                    _DropState = true;

                    _CostumeData = action_data;
                });
            }
        }

        //スクロールの初期化
        InitializeScroll();

        //ソートを有効にする
        _Grid.GetComponent<UIGrid>().enabled = true;

        _NoItem.SetActive(false);
    }

    /// <summary>
    /// 長押ししたときのために、現在の深度を変更する処理
    /// </summary>
    private void OnHoldPress()
    {
        _ScrollView.GetComponent<UIPanel>().depth = 2;

        // A new window is instantiated from the stored prefab on each long press and placed under
        // _Root at the origin with unit scale.
        _Window = Instantiate(_DiscriptionWindow) as GameObject;
        _Window.transform.SetParent(_Root);
        _Window.transform.localPosition = Vector3.zero;
        _Window.transform.localScale = Vector3.one;
    }


    private void InitializeScroll()
    {
        var list = _Grid.GetComponent<UIGrid>().GetChildList();

        // Fewer than 6 children hides the bar. With 6 or more the bar is left as it is, so this
        // method never shows it.
        if (list.Count < 6)
        {
            _ScrollBar.SetActive(false);
        }
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    private void Reset()
    {
        _DropState = false;
        // The scroll position is reset both before and after the children are removed, so the view
        // is realigned to the emptied content.
        _ScrollView.GetComponent<UIScrollView>().ResetPosition();

        var childs = _Grid.GetComponent<UIGrid>();
        if (childs.GetChildList().Count > 0)
        {
            // Children are removed from UIGrid's list first and then destroyed, so the grid keeps
            // no references to destroyed icons.
            childs.GetChildList().ForEach(p =>
            {
                childs.RemoveChild(p);
            });
            //リストから削除してるけど、特殊なケースのため、後にも先にもこことGridの子供文削除を行っているTutorialBossの2以外は削除しないこと
            NGUITools.DestroyChildren(_Grid.transform);
        }

        _ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }
}
