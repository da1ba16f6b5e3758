/*
 * Runs the login bonus screen. SheetSetting builds a stamp sheet for a normal or total login
 * bonus, fills the reward popup with the current reward and remembers the next one. ActionStart
 * moves the sheet, stamps the current day's slot and pops up the reward, and PushOK then either
 * shows the next reward or ends. Movement, scaling and colour changes go through LeanTween delayed
 * calls, and the caller learns through the end callback whether a follow-up reward was shown.
 */
using UnityEngine;
using static WebClient.API.titleHomeRespons.Loginbonus;
using System;
using Common; 

public class AdventureLogin : MonoBehaviour
{
    /// <summary>
    /// Values start at 1, so Total is 3; SheetSetting compares bonusData.type against Total to pick
    /// the total sheet.
    /// </summary>
    public enum campaign_type
    {
        Normal = 1, Campaign, Total, Comeback, Month
    }

    //仮定数の宣言
    private const int MAX_SHEET_ITEM = 14;

    //シート
    [SerializeField]
    private AdventureLoginData currentSheet;

    //ログインシートの生成元
    [SerializeField]
    private GameObject sheetObject;

    //トータルログインシートの生成元
    [SerializeField]
    private GameObject totalLoginSheetObject;

    //スタンプを押す位置指定用
    [SerializeField]
    private Transform stanpPosition;

    //ログインボーナスを出した際に初期位置に戻る用のポジションデータ
    [SerializeField]
    private Transform defaultPosition;   

    //ボーナスをもらった時にポップアップする用の場所
    [SerializeField]
    private GameObject popUpWindow;

    //バーに格納されているアイテム用のプレファブ
    [SerializeField]
    private GameObject itemPrefab;

    [SerializeField]
    private GameObject itemBase;

    //title
    [SerializeField]
    private UILabel getItemLabel;

    private ItemIcon itemObject;
    private LoginBonusData nextItemData;

    private UISprite targetSprite;

    private LoginBonusDatas bonusData;

    //デフォルトの報酬日
    private int totalLoginDay;

    //トータルログインかどうか
    private bool isTotalLogin;


    /// <summary>
    /// Set by ActionStart and called by EndMove, so ActionStart must run before the OK button is
    /// used; true means the next reward popup was opened.
    /// </summary>
    System.Action<bool> endAction;

    #region パブリック関数

    //ログイン関係の情報を取得して、シートのアイテムセット・タイプ別のページ名変更などをする
    public void SheetSetting(LoginBonusDatas _data)
    {
        //アイコン初期化
        itemObject = Instantiate(itemPrefab).GetComponent<ItemIcon>();
        itemObject.transform.SetParent(itemBase.transform);
        itemObject.transform.localPosition = new Vector3(0, 100, 0);
        itemObject.transform.localScale = new Vector3(1, 1, 1);
        itemObject.setShadow(false);
        bonusData = _data;

        // A count of 0 is treated as day 1 for normal sheets.
        totalLoginDay = bonusData.count;
        if (totalLoginDay == 0)
        {
            totalLoginDay = 1;
        }
        //報酬の数
        var rewardData = bonusData.data.Count;
        //トータルかどうか判定
        isTotalLogin = bonusData.type == (int)campaign_type.Total;

        if (isTotalLogin)
        {
            //シートの生成
            var totalSheet = Instantiate(totalLoginSheetObject);
            currentSheet = totalSheet.GetComponent<AdventureLoginData>();
            // The total branch takes the count as it is again, so a count of 0 stays 0 here.
            totalLoginDay = bonusData.count;            
            //シートの設定
            currentSheet.SheetSet(totalLoginDay, rewardData, false, isTotalLogin, bonusData.data);
        }
        else
        {
            //シートの生成
            var sheet = Instantiate(sheetObject);
            currentSheet = sheet.GetComponent<AdventureLoginData>();
            //シートの設定
            currentSheet.SheetSet(totalLoginDay, rewardData, false, isTotalLogin, bonusData.data);
        }

        //シートの親子関係などＵＩの設定
        ParentSet(currentSheet.gameObject, gameObject, defaultPosition.localPosition, Vector3.one);
           
        Debug.Log(totalLoginDay);
        Debug.Log(bonusData.data.Count);
        //一つ目のポップアップの情報追加
        if (isTotalLogin)
        {
            //スプライト取得
            var list = GameSystem.instance.master_data_service.masterRewards[bonusData.data.Find(x => x.day == totalLoginDay).rewardId];
            PopUpDrawSetting(list[0].type, list[0].itemId, list[0].cnt);
        }
        else
        {
            //スプライト取得
            var list = GameSystem.instance.master_data_service.masterRewards[bonusData.data[totalLoginDay - 1].rewardId];
            PopUpDrawSetting(list[0].type, list[0].itemId, list[0].cnt);
        }

        //翌日の報酬がある場合は次のポップアップ用に登録しておく（総ログインの場合は除く）
        if (bonusData.data.Count > totalLoginDay && !isTotalLogin)
        {
            // Normal sheets queue the following day's entry: on day 3 with seven entries that is
            // data[3].
            nextItemData = bonusData.data[totalLoginDay];
        }

        //次の報酬が指定されている場合はそちらを登録する
        if (bonusData.nextRewardId != 0)
        {
            // A non-zero nextRewardId replaces that with a built entry whose only meaningful value
            // is the reward id, and this applies to total sheets too.
            nextItemData = new LoginBonusData();
            nextItemData.day = 1;
            nextItemData.pickUp = 0;
            nextItemData.posX = 0d;
            nextItemData.posY = 0d;
            nextItemData.scriptFile = string.Empty;
            nextItemData.scale = 1d;
            nextItemData.rewardId = bonusData.nextRewardId;
        }


        currentSheet.SetLoginTitle(bonusData.name);
    }
    #endregion

    #region プライベート関数

    private void ParentSet(GameObject obj, GameObject parent, Vector3 pos, Vector3 scale)
    {
        obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = pos;
        obj.transform.localScale = scale;
    }

    #endregion

    #region ゲット関数

    public void ActionStart(Action<bool> end)
    {
        //終了処理
        endAction = end;

        //スタンプを押すまでの動かす処理 -（目標位置、動かす予定のオブジェクト、（動かす未来予定のオブジェクト）、動かす時間、待ち時間）
        MoveSheet(stanpPosition.localPosition, currentSheet.gameObject, null, 0.5f, 0f);
        //スタンプを押す
        LeanTween.delayedCall(0.7f, () =>
        { currentSheet.StanpAction(totalLoginDay - 1, 0.5f, PopUpDraw, isTotalLogin); });
    }

    //スタンプを押した後、ポップアップを出す
    private void PopUpDraw()
    {
        // Scaling from zero to one over 0.2 s makes the popup grow in.
        popUpWindow.transform.localScale = Vector3.zero;
        LeanTween.scale(popUpWindow, Vector3.one, 0.2f);
    }

    #endregion

    #region UIのボタンで実行する関数

    public void PushOK()
    {
        EndMove();
    }
    #endregion


    /// <summary>
    /// Type 1 reads the weapon table and type 2 the costume table, each giving the character and
    /// rarity for the icon. Any other type is found in the item table by a key such as "5_3" for
    /// item 5 of type 3, and the type is cast to an icon category.
    /// </summary>
    private void PopUpDrawSetting(int itemType, int itemID, int count)
    {

        //ここでポップアップの表示内容の設定
        //装備（キャラ表示） 
        if (itemType == 1)
        {
            var charData = GameSystem.instance.master_data_service.masterCharacterWeapons[itemID];
            getItemLabel.text = charData.weaponName + "×" + count;
            itemObject.chanageIcon(ItemIcon.ItemCategory.Weapon, itemID, 0, 0, charData.characterId, charData.rarity);                
        }
        //服（キャラ表示）
        else if (itemType == 2)
        {
            var charData = GameSystem.instance.master_data_service.masterCharacterCostumes[itemID];
            itemObject.chanageIcon(ItemIcon.ItemCategory.Costume, itemID, 0, 0, charData.characterId, charData.rarity);
            getItemLabel.text = charData.costumeName + "×" + count;
        }
        else
        {
            //それ以外は報酬テーブルから
            var itemData = GameSystem.instance.master_data_service.masterItems[itemID + "_" + itemType];
            itemObject.chanageIcon((ItemIcon.ItemCategory)itemType, itemID);
            getItemLabel.text = itemData.itemName + "×" + count;                
        }
    }

    private void EndMove()
    {
        //次の報酬データがあるなら表示
        if (nextItemData != null)
        {
            // Hides the popup before refilling it with the next reward; only normal sheets scale
            // it back in, so on total sheets it stays hidden and the callback gets false.
            popUpWindow.transform.localScale = Vector3.zero;
            
            //報酬取得
            var list = GameSystem.instance.master_data_service.masterRewards[nextItemData.rewardId];
            PopUpDrawSetting(list[0].type, list[0].itemId, list[0].cnt);

            //格納する
            if (!isTotalLogin)
            {
                LeanTween.scale(popUpWindow, Vector3.one, 0.2f);
                nextItemData = null;
                endAction(true);
            }
            else
            {
                endAction(false);
                nextItemData = null;
            }
        }
        else
        {
            endAction(false);
        }
    }

    //LeanTweenを使った移動用関数
    //目標座標、動かす予定のオブジェクト、（未来予定の動かすオブジェクト）、アニメーションタイム、　ディレイタイム を指定
    public void MoveSheet(Vector3 movePos, GameObject obj = null, GameObject nextObject = null, float time = 0.5f, float wait = 0f)
    {
        // Only obj is tweened; nextObject counts only toward this check, and the delayed call is
        // still scheduled when both are null.
        if (obj == null && nextObject == null)
        {
            Debug.LogError("Not Move ObjectError");
        }
       
        LeanTween.delayedCall(wait, () =>
        {
            if (obj != null)
            {
                LeanTween.moveLocal(obj, movePos, time).setEase(LeanTweenType.easeInCirc);
            }
        });
    }

    public void DrawSetting(GameObject obj, bool active)
    {
        obj.SetActive(active);
    }

    /// <summary>
    /// The sprite is kept in a field that ColorChenge writes to, so a later call redirects the
    /// colour of any tween still running.
    /// </summary>
    public void TargetObjectColorChenge(UISprite sprite, Color col, float time = 0.5f, float wait = 0f)
    {
        //LeanTweenでチェンジする
        targetSprite = sprite;

        LeanTween.delayedCall(wait, () =>
        {
            LeanTween.value(sprite.gameObject, ColorChenge, sprite.color, col, time);
        });
    }

    private void ColorChenge(Color col)
    {
        targetSprite.color = col;
    }

    public void DepthChenge(UISprite sprite, int depth)
    {
        sprite.depth = depth;
    }

}
