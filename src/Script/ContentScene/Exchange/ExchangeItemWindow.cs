/*
 * Fills one exchange-shop cell from a market item. It looks up the target item's name and
 * description in master data by category, shows the counts and remaining exchanges, and wires the
 * button to a select sound plus the caller's callback. SetData must run before SetBaseIconSprite,
 * which reads the stored item. The icon is built once per cell and reused on later SetData calls.
 */
using UnityEngine;
using WebClient.API;

namespace Exchange
{
public class ExchangeItemCell : ShopCell<ExchangeItemCell , marketListRespons.MarketItem>
{
	[SerializeField] private Common.ItemIcon itemIcon_prefab_;								//アイテムアイコンPrefab
	[SerializeField] private GameObject limit_bg_;											//制限アイテム表示BG用
	[SerializeField] private UILabel item_text_;									        //アイテム名
	[SerializeField] private UILabel use_text_;
	[SerializeField] private UILabel remaining_text_;										//表示：残りx回
	[SerializeField] private UILabel item_detail_text_;										//アイテム詳細文
    [SerializeField] private UILabel dayl_text_;

    [SerializeField] private UISprite item_image;

    private Common.ItemIcon item_icon_;
    private marketListRespons.MarketItem data_;

    // データ更新
	public override void SetData(marketListRespons.MarketItem in_data, System.Action<ExchangeItemCell, marketListRespons.MarketItem> callback)
    {
        data_ = in_data;
        CreateIcon();

		item_icon_.chanageIcon ((Common.ItemIcon.ItemCategory)in_data.targetItemType, in_data.targetItemId);

		string itemName = string.Empty;
		string itemDetail = string.Empty;

        // Weapons and costumes are keyed by id alone; every other type uses a combined id_type
        // key.
        if (in_data.targetItemType == (int)PrizeType.Weapon)
        {
            var master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[in_data.targetItemId];
            itemName = master_weapon.weaponName;
            itemDetail = master_weapon.weaponText;
        }
        else if (in_data.targetItemType == (int)PrizeType.Costume)
        {
            var master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[in_data.targetItemId];
            itemName = master_costume.costumeName;
            itemDetail = master_costume.costumeText;
        }
        else
        {
            // For example, id 5 of type 3 gives the key "5_3".
            var master_item = GameSystem.instance.master_data_service.masterItems[in_data.targetItemId.ToString() + "_" + in_data.targetItemType.ToString()];
            itemName = master_item.itemName;
            itemDetail = master_item.description;
        }

		item_text_.text = itemName;

        // Only counts above 1 append "×n", so a count of 1 shows the bare name.
        if (1 < in_data.targetItemCnt)
        {
            item_text_.text += "×" + in_data.targetItemCnt;
        }

		item_detail_text_.text = itemDetail;
        use_text_.text = in_data.baseItemCnt.ToString() + "個";
        // A limitCount of zero or less is treated as having no limit, so the label is cleared.
        if (in_data.limitCount > 0)
        {
            // Clamped at zero: limit 3 with 1 exchanged shows "残り2回", and limit 3 with 5 exchanged
            // shows "残り0回".
            int nCount = (in_data.limitCount - in_data.exchangeCount <= 0) ? 0 : in_data.limitCount - in_data.exchangeCount;
            remaining_text_.text = "残り" + nCount.ToString() + "回";
        }
        else
        {
            remaining_text_.text = string.Empty;
        }

        dayl_text_.text = string.Empty;
        //制限アイテムBG
        limit_bg_.SetActive(false);


        // ボタンイベント
		EventDelegate ev = new EventDelegate(() =>
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			if (callback != null)
			{
				// Passes this cell and the data captured by this SetData call.
				callback(this, in_data);
			}
		});
        button_.onClick.Add(ev);
    }

    public void SetBaseIconSprite(UIAtlasListData atlas) {

        // Uses the same id_type key scheme, but for the base item, whose count use_text_ shows.
        var key = data_.baseItemId.ToString() + "_" + data_.baseItemType.ToString();
        var item_data = GameSystem.instance.master_data_service.masterItems[key];
        // The image name picks the atlas and is also the sprite name inside it.
        item_image.atlas = atlas[item_data.img];
        item_image.spriteName = item_data.img;
        item_image.MakePixelPerfect();

    }

    // アイテム用アイコン生成
	private void CreateIcon()
    {
        if (null != item_icon_)
        {
            return;
        }

        item_icon_ = Instantiate(itemIcon_prefab_) as Common.ItemIcon;
        var natTrans = item_icon_.transform;
        natTrans.SetParent(content_, false);
        natTrans.localPosition = new Vector3(-320f, 0f, 0f);
        natTrans.localScale = new Vector3(0.8f , 0.8f, 0.0f);

        // Parenting the BG under the icon makes it follow the icon's offset and scale.
        limit_bg_.transform.SetParent(natTrans);
    }
}

}
