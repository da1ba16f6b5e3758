/*
 * Renders one gift history row in a fixed-size list cell. It builds the item name from master data
 * and the receipt state from data.flg, and shows the title, date and count.
 */
using UnityEngine;
using Common;
using WebClient.Struct;

public class GiftHistoryCell : BaseItem
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel itemLabel;
	[SerializeField]
	private UILabel giftNumLabel;

	[SerializeField]
	private UILabel stateLabel;
	[SerializeField]
	private UILabel getDayLabel;

	[SerializeField]
	Color getColor = Color.black;
	[SerializeField]
	Color batColor = Color.black;

	/// <summary>
	/// Fixed cell size used by the list to lay out rows: 750 wide, 210 high.
	/// </summary>
	public override int GetWidth(){
		return 750;
	}

	public override int GetHeight(){
		return 210;
	}

	/// <summary>
	/// Any object that is not a GiftItem is logged and the cell is left as it was.
	/// </summary>
	public override void ShowItem( object in_item ){
		//指定したクラス以外は受け取らない
		if (!(in_item is GiftItem)) {
			Debug.LogError ("in_item not GiftItem type : " + in_item.GetType ());
            return;
        }

		GiftItem data = in_item as GiftItem;

		// Resets scale and rotation before filling, so a reused cell shows upright at normal size.
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;

		//アイテム
		string item_name = string.Empty;

		//キャラクターアイテム
		if (data.type == 1) {

			// Weapons and costumes go through their characterId to prefix the character's first
			// name, giving "FirstName:WeaponName".
			MasterCharacterWeaponsData weapons_data = GameSystem.instance.master_data_service.masterCharacterWeapons[ data.id ];
			MasterCharacterData character_data = GameSystem.instance.master_data_service.masterCharacters [weapons_data.characterId];

			item_name = character_data.characterFirstName + ":" + weapons_data.weaponName;


		} else if (data.type == 2) {

			MasterCharacterCostumeData costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes [data.id];
			MasterCharacterData character_data = GameSystem.instance.master_data_service.masterCharacters [costume_data.characterId];

			item_name = character_data.characterFirstName + ":" + costume_data.costumeName;

		}else{

			// Other types use the "id_type" key; for example, id 12 with type 4 reads "12_4".
			MasterItemData item_data = GameSystem.instance.master_data_service.masterItems[ data.id.ToString() + "_" + data.type.ToString () ];
			item_name = item_data.itemName;

		}

		//受け取り状況
		if (data.flg == 1) {
			stateLabel.text = "受け取り済み";
			stateLabel.color = getColor;
		} else if (data.flg == 2) {
			stateLabel.text = "期限切れの為消去";
			stateLabel.color = batColor;
		} else if (data.flg == 3) {
			stateLabel.text = "ギフトボックスの\n最大量を超えた為消去";
			stateLabel.color = batColor;
		} 

		//受け取り日
		getDayLabel.text = data.datetime;

		titleLabel.text = data.title;
		itemLabel.text = item_name;
		// A count of 3 shows as "×3".
		giftNumLabel.text = "×" + data.cnt.ToString();
	}
}
