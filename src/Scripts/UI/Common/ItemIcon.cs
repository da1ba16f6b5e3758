/*
 * An icon view whose sprite, level label and overlay objects (shadow, item tag, special mark) are
 * switched by the caller.
 */
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 武器・衣装・アイテム等のアイコン
	/// </summary>
	public class ItemIcon : MonoBehaviour
	{
		/// <summary>
		/// アイコンの種類
		/// </summary>
		public enum ItemCategory
		{
			/// <summary>
			/// The values are explicit because callers use them as numbers, such as the category
			/// part of an item's master key.
			/// </summary>
			Weapon = 1,
			Costume = 2,
			Item = 3,			// マスターのアイテム種別と同じ
			Mana = 4,
			EventPoint = 5,
			Emblem = 6,
			CharacterBond = 7,
			BonusPoint = 8,
			PiecePayment = 9,
		}

		/// <summary>
		/// マスターのアイテム種別
		/// </summary>
		public enum ItemKind
		{
			AwakeItem = 12,
		}

		[SerializeField]
		private UISprite icon_;
		[SerializeField]
		private UILabel level_label_;
		[SerializeField]
		private GameObject shadow_;
		[SerializeField]
		private GameObject item_tag_;
		[SerializeField]
		private GameObject special_;

		/// <summary>
		/// アイコンの切り替え
		/// </summary>
		public void chanageIcon( ItemCategory category, int id, int level = 0, int evolution = 0, int chara_id = 0, int rarity = 0 )
		{
			// The sprite name is the lower-case category, an underscore and the id padded to three
			// digits: Weapon with id 7 gives weapon_007, while id 1234 keeps all four digits.
			icon_.spriteName = string.Format( "{0}_{1:D3}", category.ToString().ToLower(), id );
			// A level of 5 shows Lv.5; 0 or less empties and hides the label.
			level_label_.text = level > 0 ? "Lv." + level : string.Empty;
			level_label_.gameObject.SetActive( level > 0 );
		}

		public void setShadow( bool is_show )
		{
			shadow_.SetActive( is_show );
		}

		public void setItemTag( bool is_show )
		{
			item_tag_.SetActive( is_show );
		}

		public void setSpecialItem( bool is_show )
		{
			special_.SetActive( is_show );
		}

		public void setAlpha( float alpha )
		{
			icon_.alpha = alpha;
		}

		public void setColor( Color color )
		{
			icon_.color = color;
		}
	}
}
