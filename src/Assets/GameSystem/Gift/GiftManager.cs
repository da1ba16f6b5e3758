/*
 * Runs the gift (present) inbox screen. Start fetches the list through control, and SetItemData
 * either shows an empty-inbox popup or builds one GiftItemCell per gift, up to MAX_DRAW, under
 * giftGrid. Each cell gets GiftSort and GiftTimeUp as callbacks. GiftSort and GiftAllGet send a
 * receive request, and the result handlers show a popup and rebuild the list from the refreshed
 * gift data the server returns. getFlg marks a request in flight and isBackKey marks that the
 * scene is being left. Both block new requests until SetBackButon, which the popup is given in
 * Start, clears getFlg.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using WebClient.Struct;
using PathologicalGames;

public partial class GiftManager : MonoBehaviour
{
    /// <summary>
    /// Cap on how many gift cells exist under giftGrid at once; extra gifts are added later by
    /// GiftCreate as cells expire.
    /// </summary>
    private const int MAX_DRAW = 200;

    /// <summary>
    /// Used only as the denominator of the bulk-receive count label.
    /// </summary>
    private const int MAX_GET_GIFT = 20;

    [SerializeField]
    GameObject giftGrid;

    [SerializeField]
    GameObject giftScroll;

    [SerializeField]
    UIPanel giftAllScroll;

    [SerializeField]
    GameObject giftCell;

    [SerializeField]
    UIButton backButton;

    [SerializeField]
    GiftPopUp popup;

    [SerializeField]
    GameObject getItemAllGrid;

    [SerializeField]
    GameObject getItemAllCell;

    [SerializeField]
    GameObject getItemCell;

    [SerializeField]
    UILabel giftItemNumLabel;

    [SerializeField]
    Common.MenuUIBase topUI;

    [SerializeField]
    UIScrollBar bar;

    [SerializeField]
    GiftStateControl control;

    [SerializeField]
    GameObject reward_cell_obj;

    [SerializeField]
    UILabel getItemCount;

    [SerializeField]
    AssistanceScrollView pool_scroll_view;

    private string itemTitleStr = string.Empty;

    /// <summary>
    /// Number of cells meant to be shown, which is the gift count capped at MAX_DRAW.
    /// </summary>
    private int itemCount;

    /// <summary>
    /// Uncapped gift count from the last list.
    /// </summary>
    private int maxItem;

    /// <summary>
    /// Cells created by the last GiftDataSet plus any GiftCreate added; GiftCreate also uses it as
    /// the next index into gift.
    /// </summary>
    private int createItemCount;

    /// <summary>
    /// True from sending a receive request until SetBackButon runs.
    /// </summary>
    private bool getFlg;

    private bool firstLoad;

    private bool isHistorySet;

    private Action<int, string> sort;

    private Action timeup;

    private List<GiftItem> gift;

    private Vector3 defortGiftPos = new Vector3(515, -11, 0);

    private Vector2 defortGiftOffset = new Vector2(0, 156);

    List<GiftItemCell> giftItemCells = new List<GiftItemCell>();

    private bool isBackKey = false;

    /// <summary>
    /// Only the very first list load may take the empty-inbox path; after that an empty list still
    /// goes through GiftCommunication.
    /// </summary>
    private bool isFirst = true;

    private SpawnPool reward_spawn_pool = null;

    /// <summary>
    /// The back button stays disabled until the first list has been handled.
    /// </summary>
    void Start()
    {
        reward_spawn_pool = PoolManager.Pools.Create(reward_cell_obj.name);
        reward_spawn_pool.CreatePrefabPool(new PrefabPool(reward_cell_obj.transform));

        GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
        GameSystem.instance.android_backkey.Reset();
        popup.ActionSet(SetBackButon);
        backButton.enabled = false;
        control.GetData(SetItemData);
    }

    private void SetItemData(List<GiftItem> items)
    {
        // Example: a first load with zero gifts shows the go-home popup and binds the back key. A
        // later empty list, such as after the last gift is taken, just rebuilds the grid.
        if (items.Count == 0 && isFirst)
        {
            backButton.enabled = true;
            topUI.showUI(null);
            GameSystem.instance.scene_manager.StartScene();
            popup.ShowBackHome();
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(() =>
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                BackScene();
            });
        }
        else
        {
            StartCoroutine(GiftCommunication(items));
        }

        isFirst = false;
    }

    /// <summary>
    /// Order matters: sort and timeup must be set before GiftDataSet, because each new cell
    /// captures them.
    /// </summary>
    private IEnumerator GiftCommunication(List<GiftItem> items)
    {
        GritPositionReset();
        sort = GiftSort;
        timeup = GiftTimeUp;
        yield return StartCoroutine(GiftDataSet(items));
        topUI.showUI(null);
        GameSystem.instance.scene_manager.StartScene();

        // Waits one frame after the scene starts before binding the back key and enabling input.
        yield return null;

        if (!firstLoad)
        {
            firstLoad = true;
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(() =>
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                BackScene();
            });
        }
        backButton.enabled = true;
        bar.enabled = true;

        yield break;
    }

    /// <summary>
    /// プレゼントデータ登録
    /// </summary>
    /// <param name="items">所持プレゼントデータ</param>
    /// <returns></returns>
    private IEnumerator GiftDataSet(List<GiftItem> items)
    {
        gift = items;
        createItemCount = 0;
        // Example: 250 gifts give maxItem 250, itemCount 200 and the label "200/200"; the other 50
        // wait for GiftCreate.
        itemCount = items.Count;
        maxItem = items.Count;

        if (itemCount > MAX_DRAW)
        {
            itemCount = MAX_DRAW;
        }
        giftItemNumLabel.text = itemCount.ToString() + "/" + MAX_DRAW.ToString();

        for (int i = 0; i < itemCount; i++)
        {
            // Gifts that already have a cell with the same id are skipped, so a refresh only adds
            // new ones and createItemCount counts only those.
            if (giftItemCells.Find(x => x.id == items[i].giftId) == null)
            {
                GiftItemCell cell = ParentSet(giftGrid, giftCell).GetComponent<GiftItemCell>();
                cell.GiftSetting(sort, timeup, items[i]);
                giftItemCells.Add(cell);
                createItemCount++;
            }
        }

        DestroyCellObject(items);

        yield break;
    }

    /// <summary>
    /// プレゼント受け取り申請
    /// </summary>
    /// <param name="id"></param>
    /// <param name="title"></param>
    public void GiftSort(int id, string title)
    {
        // Ignores taps while a request is pending or after leaving has begun.
        if (getFlg)
        {
            return;
        }

        if (isBackKey)
        {
            return;
        }

        getFlg = true;
        itemTitleStr = title;
        GameSystem.instance.android_backkey.Reset();
        backButton.enabled = false;
        // The back key and button stay off until SetBackButon runs.
        control.ItemAcquisition(GiftAcceptanceEnd, GiftTimeUp, id);
    }

    /// <summary>
    /// 戻るボタン復元
    /// </summary>
    private void SetBackButon()
    {
        backButton.enabled = true;
        getFlg = false;
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.android_backkey.SetEvent(BackScene);
    }

    /// <summary>
    /// 受け取り申請成功
    /// </summary>
    public void GiftAcceptanceEnd(GiftReceiveData receiveItemDatas)
    {

        // The single-receive result is judged by its first entry only; notReceive 1 means it could
        // not be received.
        if (receiveItemDatas.receiveDatas.FindAll(x => x.notReceive == 0) == null ||
            receiveItemDatas.receiveDatas[0].notReceive == 1)
        {
            popup.ShowItemOver();
        }
        else
        {
            ReceiveGiftItem receiveData = receiveItemDatas.receiveDatas[0];

            //受け取りポップアップのセル生成
            GameObject getObj = Instantiate(getItemCell);
            getObj.transform.localScale = Vector3.one;
            GetGiftCell getSet = getObj.GetComponent<GetGiftCell>();

            string getName = string.Empty;

            //アイテムの種類から名前を引く
            if (receiveData.type == 1)
            {
                MasterCharacterWeaponsData weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[receiveData.id];
                getName = weapon.weaponName;
            }
            else if (receiveData.type == 2)
            {
                MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[receiveData.id];
                getName = costume.costumeName;
            }
            else
            {
                MasterItemData items = GameSystem.instance.master_data_service.masterItems[receiveData.id.ToString() + "_" + receiveData.type.ToString()];
                getName = items.itemName;
            }

            getSet.GetGiftSet(itemTitleStr
                         , getName
                         , "×" + receiveData.cnt.ToString()
                         , receiveItemDatas.receiveDatas[0]);

            popup.ShowGetItem(getSet.gameObject);

            // Rebuilds the grid from the gift list sent back with the result; the failure path
            // leaves the grid as it is.
            SetItemData(receiveItemDatas.giftItemDatas);
        }
    }

    public void GiftAllAcceptanceEnd(GiftReceiveData receiveItemDatas)
    {
        // Only entries with notReceive 0 get a result cell, and getCount counts them. For example,
        // 3 of 5 entries give "3/20".
        bool isGetItem = false;
        if (receiveItemDatas.receiveDatas.FindAll(x => x.notReceive == 0) == null ||
            receiveItemDatas.receiveDatas.FindAll(x => x.notReceive == 0).Count == 0)
        {
            popup.ShowItemOver();
        }
        else
        {
            int getCount = 0;
            for (int i = 0; i < receiveItemDatas.receiveDatas.Count; i++)
            {
                if (receiveItemDatas.receiveDatas[i].notReceive == 0)
                {
                    getCount++;

                    isGetItem = true;
                    //受け取りポップアップのセル生成
                    GameObject getObj = ParentSet(getItemAllGrid, getItemAllCell);
                    GetGiftCell getSet = getObj.GetComponent<GetGiftCell>();
                    getSet.AllGetGiftSet(receiveItemDatas.receiveDatas[i].type, receiveItemDatas.receiveDatas[i].id, "×" + receiveItemDatas.receiveDatas[i].cnt.ToString());
                }
            }
            getItemCount.text = getCount.ToString() + "/" + MAX_GET_GIFT.ToString();
        }
        if (isGetItem)
        {
            SetItemData(receiveItemDatas.giftItemDatas);
            popup.ShowAllGetItem();
            // Overwrites the count label set inside SetItemData with the size of the returned
            // list.
            giftItemNumLabel.text = receiveItemDatas.giftItemDatas.Count.ToString() + "/" + MAX_DRAW.ToString();
        }

    }

    /// <summary>
    /// スクロールの位置をずれないように変更
    /// </summary>
    public void GritPositionReset()
    {
        // Both components are disabled while moving the panel, and the spring target is set to the
        // same spot, so neither pulls it back to its old offset.
        giftScroll.GetComponent<UIScrollView>().enabled = false;
        var pos = giftScroll.GetComponent<SpringPanel>();
        if (pos != null)
        {
            pos.enabled = false;
            pos.target = defortGiftPos;
        }
        giftScroll.transform.localPosition = defortGiftPos;
        giftScroll.GetComponent<UIPanel>().clipOffset = defortGiftOffset;
        giftScroll.GetComponent<UIScrollView>().enabled = true;
        if (pos != null)
        {
            pos.enabled = true;
        }
    }

    /// <summary>
    /// ギフトUI再描画
    /// </summary>
    private void GiftCreate()
    {
        // Only refills when the full list was larger than MAX_DRAW. Example: 250 gifts, 200 cells,
        // 10 expire, so childCount is 190 and remainder 50 is capped to 10. gift[200] to gift[209]
        // get cells.
        if (maxItem > MAX_DRAW)
        {
            itemCount = giftGrid.transform.childCount;
            if (createItemCount < maxItem)
            {
                int remainder = maxItem - createItemCount;
                if (remainder > MAX_DRAW - itemCount)
                {
                    remainder = MAX_DRAW - itemCount;
                }

                for (int i = 0; i < remainder; i++)
                {
                    GiftItemCell cell = ParentSet(giftGrid, giftCell).GetComponent<GiftItemCell>();
                    cell.GiftSetting(sort, timeup, gift[createItemCount]);
                    giftItemCells.Add(cell);
                    createItemCount++;
                }
            }
        }
    }

    /// <summary>
    /// プレゼント受け取りボタン
    /// </summary>
    public void GiftHistory()
    {
        if (getFlg)
        {
            return;
        }
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        GameSystem.instance.android_backkey.Reset();
        // History is fetched on every tap, and SetHistoryItemData shows it when the data arrives.
        control.GetHistoryData(SetHistoryItemData);

    }

    private void SetHistoryItemData(List<GiftItem> items)
    {
        // The pooled scroll view is initialized with the history cell prefab once; later opens
        // only swap in the new data.
        if (!isHistorySet)
        {
            isHistorySet = true;
            GiftHistoryCell giftPrefab = reward_cell_obj.GetComponent<GiftHistoryCell>();
            pool_scroll_view.Initialize(giftPrefab, items.ToArray());
        }
        else
        {
            pool_scroll_view.ReGenerationData(items.ToArray());
        }

        popup.ShowHistory();
    }

    /// <summary>
    /// プレゼントの期限切れ処理
    /// </summary>
    public void GiftTimeUp()
    {
        // Expiry is checked against local device time.
        DateTime dt = DateTime.Now;
        giftScroll.GetComponent<UIScrollView>().enabled = false;
        // Walks backwards because removing children shifts the indices of later ones.
        // DestroyImmediate removes them at once, so the childCount that GiftCreate and the label
        // read is already reduced.
        for (int i = giftGrid.transform.childCount - 1; i >= 0; i--)
        {
            Transform gift = giftGrid.transform.GetChild(i);
            GiftItemCell gifCell = gift.GetComponent<GiftItemCell>();
            if (gifCell.isLimit)
            {
                if (gifCell.limit < dt)
                {
                    DestroyImmediate(gift.gameObject);
                }
            }
        }
        GiftCreate();
        GritPositionReset();
        popup.ShowTimeUp();
        giftScroll.GetComponent<UIScrollView>().enabled = true;
        giftItemNumLabel.text = giftGrid.transform.childCount.ToString() + "/" + MAX_DRAW.ToString();
    }

    /// <summary>
    /// プレゼント受け取り失敗
    /// </summary>
    public void ReceivesFailure()
    {
        popup.ShowItemOver();
    }

    /// <summary>
    /// プレゼント一括受け取り
    /// </summary>
    public void GiftAllGet()
    {
        // Same guards as GiftSort; a bulk request also needs SetBackButon before another one can
        // start.
        if (getFlg)
        {
            return;
        }

        if (isBackKey)
        {
            return;
        }

        getFlg = true;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        // Clears result cells from the previous bulk receive before new ones are added.
        for (int i = 0; i < getItemAllGrid.transform.childCount; i++)
        {
            Destroy(getItemAllGrid.transform.GetChild(i).gameObject);
        }
        giftAllScroll.GetComponent<UIScrollView>().enabled = false;
        giftAllScroll.clipOffset = new Vector2(0, 0);
        giftAllScroll.transform.localPosition = Vector3.one;
        giftAllScroll.GetComponent<UIScrollView>().enabled = true;
        GameSystem.instance.android_backkey.Reset();
        backButton.enabled = false;
        // Id 0 is passed together with the bulk-result callback.
        control.ItemAcquisition(GiftAllAcceptanceEnd, GiftTimeUp, 0);
    }

    /// <summary>
    /// Creates a copy of chald under parent. The copy's local scale is reset to one, because
    /// SetParent keeps the world scale and would otherwise give it the parent's inverse scale.
    /// </summary>
    private GameObject ParentSet(GameObject parent, GameObject chald)
    {
        GameObject obj = Instantiate(chald);
        obj.transform.SetParent(parent.transform);
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    public void BackScene()
    {
        // Leaving is refused while a receive request is pending.
        if (getFlg)
        {
            return;
        }
        backButton.enabled = false;
        // isBackKey is never cleared here, so it stops new GiftSort and GiftAllGet requests during
        // the scene change.
        isBackKey = true;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
    }
}
