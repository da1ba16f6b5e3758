/*
 * Fills one shop cell for an item: an icon made once per cell, name and count, master-data
 * description, price, stock and deadline text, and a badge for limited offers. SetData stores the
 * data and binds a click that plays a sound and hands the cell and data to the caller.
 * SubLimitCount works on that stored data, so SetData must run first.
 */
using UnityEngine;
using Common;

public class ShopItemCell : ShopCell<ShopItemCell, ShopData.Shop_Item_Data>
{
	[SerializeField]
	ItemIcon itemIcon_prefab_;

    [SerializeField]
    GameObject limit_bg_;

    [SerializeField]
    UILabel item_text_ = null;

    [SerializeField]
    UILabel use_text_  = null;

    [SerializeField]
    UILabel remaining_text_  = null;

    [SerializeField]
    UILabel item_detail_text_  = null;

	[SerializeField]
	UILabel dayl_text_  = null;

	[SerializeField]
	UISprite item_image;

    /// <summary>
    /// Created on the first CreateIcon call and reused by later SetData calls on the same cell.
    /// </summary>
    ItemIcon        item_icon_;

    ShopData.Shop_Item_Data data_ = null;

    /// シーン上での位置指定してアイコンを作る
    void CreateIcon()
    {
        //すでに作ってあれば、作らない
        if (null != item_icon_)
            return;

        item_icon_ = GameObject.Instantiate<ItemIcon>(itemIcon_prefab_);
        var trans = item_icon_.transform;
        trans.SetParent(content_, false);

        //そのままだと、UIを押した時に影響をうけないので、ステータスの外に持っていく
        trans.localPosition = new Vector3(-320, 0, 0);
        trans.localScale = new Vector3(0.8f, 0.8f, 0f);

        // 期間限定系のマークを最前面に表示
        limit_bg_.transform.SetParent(trans);
    }

	public override void SetData(ShopData.Shop_Item_Data in_data, System.Action<ShopItemCell, ShopData.Shop_Item_Data> callback)
    {
        data_ = in_data;

        //アイコンをつくる
        CreateIcon();

        //アイテムアイコンのセット
        item_icon_.chanageIcon((ItemIcon.ItemCategory)in_data.itemType, in_data.itemId);

        //アイテムテキストのセット
        string key = in_data.itemId + "_" + in_data.itemType;

        // The key is itemId, an underscore, then itemType; for example, itemId 12 and itemType 3
        // look up "12_3".
        var mi = GameSystem.instance.master_data_service.masterItems[key];

        item_text_.text = mi.itemName;
        // The count suffix appears only above one, so a count of 3 reads name×3, while a count of
        // 1 shows the name alone.
        if (in_data.itemCount > 1)
        {
            item_text_.text += "×" + in_data.itemCount;
        }

        //アイテム詳細
        item_detail_text_.text = mi.description;

        //端末によって切れちゃうのでここにイベント用ポイントアイコンを設置
        if (in_data.eventId != 0)
        {
            item_image.spriteName = "gacha_icon_eventpoint";
            item_image.MakePixelPerfect();

            // This also stores the cell's eventPoint in the user parameters, so when several cells
            // have an event, the last one filled sets the value.
            GameSystem.instance.user_parameter_.setEventPoint(in_data.eventPoint);
        }

        //値段
        use_text_.text = in_data.reamanadites.ToString() + "個";

        //XX個
        bool flag = (1 == in_data.limitedSales);

        if (flag)
        {
            // Shows the remaining stock. For example, salesCount 2 and maxSalesCount 5 give あと2/5,
            // while a count of 0 or less leaves the label blank.
            if( in_data.salesCount > 0)
            {
                remaining_text_.text = "あと" + in_data.salesCount + "/" + in_data.maxSalesCount.ToString();    
            }
            else
            {
                remaining_text_.text = string.Empty;    
            }
        }
        else
        {
            remaining_text_.text = string.Empty; 
        }
        
        //XX日間
       flag = (1 == in_data.limitedTime);

       if (flag)
       {
           System.DateTime date;
           // A limitedDate that fails to parse blanks the label. Parsing uses the device's current
           // culture.
           if (System.DateTime.TryParse(in_data.limitedDate, out date))
           {
               dayl_text_.text = date.ToString("(MM月dd日 HH:mm)");
           }
           else
           {
               dayl_text_.text = string.Empty;
           }
       }
       else
       {
           dayl_text_.text = string.Empty;
       }

       //XX個 XX日間 両方ついてるので他の文字幅考えなくて済むlimit_bgをデフォにした
       if (( 1 == in_data.limitedSales ) || (1 == in_data.limitedTime))
        {
            limit_bg_.GetComponent<UISprite>().spriteName = GetLimitTypeName(in_data.limitedSales, in_data.limitedTime);
            
            limit_bg_.GetComponent<UISprite>().MakePixelPerfect();

            limit_bg_.SetActive(true);
        }
        else
        {
            limit_bg_.SetActive(false);
        }

        //クリックされたらコールバック
        var eventDg = new EventDelegate(() => {

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            if (callback != null) {
                callback(this, in_data);
            }
        });
        button_.onClick.Add(eventDg);
    }

    /// 購入の上限値が1の場合だけマイナスする
    public void SubLimitCount()
    {
        // Only limited-stock items change: one sale is subtracted and shown, the cell is hidden,
        // and the parent UIGrid is repositioned so the remaining cells close the gap. The parent
        // must carry a UIGrid.
        if (data_.limitedSales == 1)
        {
            data_.salesCount--;
            remaining_text_.text = "あと" + data_.salesCount + "/" + data_.maxSalesCount.ToString();

            this.gameObject.SetActive(false);

            transform.parent.GetComponent<UIGrid>().Reposition();
        }
    }

    /// 限定購入表示の種類を返す
    string GetLimitTypeName(int limitCount, int limitTime)
    {
        // Both flags at 1 pick the combined badge, then stock-only, then time-only. Any other pair
        // returns an empty name, though SetData calls this only when at least one flag is 1.
        string type = string.Empty;

        if ( limitCount == 1 && limitTime == 1 )
        {
            type = "shop_icon_02";
        }
        else if (limitCount == 1)
        {
            type = "shop_icon_01";
        }
        else if (limitTime == 1)
        {
            type = "shop_icon_00";
        }
        return type;
    }
}
