/*
 * Fills one gift list cell from a GiftItem record and wires the cell's button to claim the gift or
 * report that it has expired. GiftSetting creates the item icon on first use and looks up the
 * item's display name in one of three master tables, chosen by item.type. It then fills the labels
 * and public fields and parses the receive deadline. The click delegate it adds plays a select
 * sound, then calls sortAction with the gift id and title, or calls timeupAction when a deadline
 * exists and the current local time is past it.
 */
using UnityEngine;
using System;
using WebClient.Struct;

public class GiftItemCell : MonoBehaviour
{
    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    UILabel itemLabel;
    [SerializeField]
    UILabel giftNumLabel;
    [SerializeField]
    UISprite giftItemSprite;
    [SerializeField]
    UILabel remainingPeriod;
    [SerializeField]
    Common.ItemIcon itemImagePrefab;

    /// <summary>
    /// Created from itemImagePrefab on the first GiftSetting call and null until then, which is how
    /// GiftSetting knows to build the icon only once per cell.
    /// </summary>
    Common.ItemIcon itemImage;

    /// <summary>
    /// ギフトID
    /// </summary>
    public int id;
    //期限
    public DateTime limit;
    //制限
    public bool isLimit;
    //受け取り用画像
    public string spriteName = string.Empty;
    //アイテム名
    public string itemName = string.Empty;
    //タイトル
    public string titleName = string.Empty;
    //アイテム数
    public string itemNum = string.Empty;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="sortAction">選択アイテム送信用Action</param>
    public void GiftSetting(Action<int, string> sortAction, Action timeupAction, GiftItem item)
    {
        if (null == itemImage)
        {
            itemImage = Instantiate(itemImagePrefab);
            var itemImageTransform = itemImage.transform;
            itemImageTransform.SetParent(transform, false);
            // The icon is parented without keeping its world position, then placed at a fixed
            // offset inside the cell and scaled to 80%.
            itemImageTransform.localPosition = new Vector3(-281, 27, 0f);
            itemImageTransform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }

        // Types 1 and 2 are looked up by id alone in the weapon and costume tables; any other type
        // uses masterItems with a composite key of id and type joined by an underscore, so id 5
        // with type 3 gives the key "5_3".
        if (item.type == 1)
        {
            MasterCharacterWeaponsData weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[item.id];
            ItemDataSet(weapon.weaponName);
        }
        else if (item.type == 2)
        {
            MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[item.id];
            ItemDataSet(costume.costumeName);
        }
        else
        {
            MasterItemData items = GameSystem.instance.master_data_service.masterItems[item.id.ToString() + "_" + item.type.ToString()];
            ItemDataSet(items.itemName);
        }
        // The raw type number is cast straight to ItemCategory, so the icon category depends on
        // the enum's numeric values matching item.type.
        itemImage.chanageIcon((Common.ItemIcon.ItemCategory)item.type, item.id);
        itemImage.setItemTag(true);
        itemImage.setShadow(false);


        id = item.giftId;
        titleLabel.text = item.title;
        giftNumLabel.text = "×" + item.cnt.ToString(); ;

        //受け取り期限
        bool isTime = false;
        // This all-zero datetime string is treated as "no receive deadline". Only other values are
        // parsed, and for those gifts limit keeps whatever value it held before.
        if (item.limitDatetime != "0000-00-00 00:00:00")
        {
            isTime = true;
            limit = DateTime.Parse(item.limitDatetime);
            // Outside the format specifiers the text is copied literally, so the label shows the
            // deadline's date and its time to the minute.
            remainingPeriod.text = limit.ToString("受け取り期間　yyyy/MM/dd HH:mmまで");

        }
        else
        {
            remainingPeriod.text = string.Empty;
        }

        isLimit = isTime;
        // Records the sprite name currently shown on giftItemSprite; GiftSetting never changes
        // that sprite.
        spriteName = giftItemSprite.spriteName;
        titleName = item.title;
        itemNum = "×" + item.cnt.ToString();

        // The closure captures the local isTime and item but reads the limit field when clicked.
        // It compares local DateTime.Now against the parsed deadline, so a click after the
        // deadline goes to timeupAction instead of sortAction.
        EventDelegate ed = new EventDelegate(() =>
        {
            DateTime dt = DateTime.Now;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            if (!isTime)
            {
                sortAction(item.giftId, item.title);
            }
            else
            {
                if (dt > limit)
                {
                    timeupAction();
                }
                else
                {
                    sortAction(item.giftId, item.title);
                }
            }
        });
        var button = this.gameObject.GetComponent<UIButton>();
        button.onClick.Add(ed);
    }

    /// <summary>
    /// アイテム情報設定
    /// </summary>
    /// <param name="name">名前</param>
    private void ItemDataSet(string name)
    {
        itemLabel.text = name;
        itemName = name;
    }

    /// <summary>
    /// アイテムの種類取得
    /// </summary>
    /// <param name="typeID">種類</param>
    /// <returns>種類</returns>
    private Common.ItemIcon.ItemCategory ItemTypeAcquisition(int typeID)
    {
        // Starts as Item, so any typeID outside 1 to 4 maps to Item; note that 4 maps to Mana.
        Common.ItemIcon.ItemCategory ret = Common.ItemIcon.ItemCategory.Item;

        switch (typeID)
        {
            //武器
            case 1:
                ret = Common.ItemIcon.ItemCategory.Weapon;
                break;
            //衣装
            case 2:
                ret = Common.ItemIcon.ItemCategory.Costume;
                break;
            //アイテム
            case 3:
                ret = Common.ItemIcon.ItemCategory.Item;
                break;
            //チケット
            case 4:
                ret = Common.ItemIcon.ItemCategory.Mana;
                break;
        }
        return ret;
    }
}
