/*
 * Fills one row of a gift-received list with labels and an item icon. The second method resolves
 * the item name from master data by the item type.
 */
using UnityEngine;
using Common;
using WebClient.Struct;

public class GetGiftCell : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel itemLabel;
	[SerializeField]
	private UILabel giftNumLabel;

	[SerializeField]
	private ItemIcon itemIconPrefab;
	private ItemIcon itemIcon;

	/// <summary>
	/// Creates the icon only on the first call and reuses it afterwards; data.type is cast straight
	/// to ItemIcon.ItemCategory.
	/// </summary>
	public void GetGiftSet(string title, string item, string num,ReceiveGiftItem data)
	{
		titleLabel.text = title;
		itemLabel.text = item;
		giftNumLabel.text = num;

		// アイテム表示
		if( null == itemIcon ) {
			itemIcon = Instantiate( itemIconPrefab );
			var trans = itemIcon.transform;
			trans.SetParent( transform, false );
			// Places the icon at the row's left side at 80% scale.
			trans.localPosition = new Vector3( -297, 0);
			trans.localScale = new Vector3( 0.8f, 0.8f, 1f);
		}

		itemIcon.setShadow(false);
		itemIcon.chanageIcon((ItemIcon.ItemCategory)data.type, data.id);
	}


	/// <summary>
	/// Does not touch titleLabel or the icon. Type 1 reads a weapon name, type 2 a costume name,
	/// and any other type reads from masterItems.
	/// </summary>
	public void AllGetGiftSet(int type, int id , string num)
	{
		//アイテム
		string item_name = string.Empty;
		//キャラクターアイテム
		if (type == 1){

			MasterCharacterWeaponsData weapons_data = GameSystem.instance.master_data_service.masterCharacterWeapons[ id ];
			item_name = weapons_data.weaponName;


		}else if (type == 2){

			MasterCharacterCostumeData costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes [id];
			item_name = costume_data.costumeName;

		}else{

			// The item key joins id and type with an underscore; for example, id 5 with type 3
			// reads "5_3".
			MasterItemData item_data = GameSystem.instance.master_data_service.masterItems[ id.ToString() + "_" + type.ToString () ];
			item_name = item_data.itemName;

		}

		itemLabel.text = item_name;
		giftNumLabel.text = num;

	}
}
