/*
 * Fills one trade-shop row from a MarketItem. SetData stores the item and builds the reward icon
 * once. It looks up the name and text in master data by item type, writes the count, cost,
 * remaining and end-date labels, and adds a click handler. SetBaseIconSprite reads the stored item
 * to show the two cost materials, so it must run after SetData. button_ and content_ are inherited
 * from ShopCell.
 */
using UnityEngine;
using System;
using Common;

namespace Trade
{
	public class TradeItemCell : ShopCell<TradeItemCell, TradeAPIData.MarketItem>
	{

		[SerializeField]
		private ItemIcon itemIcon_prefab_;
		[SerializeField]
		private GameObject limit_bg_;
		[SerializeField]
		private UILabel item_text_;
		[SerializeField]
		private UILabel use_text_a_;
		[SerializeField]
		private UILabel use_text_b_;
		[SerializeField]
		private UILabel remaining_text_;
		[SerializeField]
		private UILabel item_detail_text_;
		[SerializeField]
		private UILabel dayl_text_;


		[SerializeField]
		private UISprite item_image_a_;
		[SerializeField]
		private UISprite item_image_b_;

		private ItemIcon item_icon_;
		TradeAPIData.MarketItem data_;


		public override void SetData(TradeAPIData.MarketItem in_data, System.Action<TradeItemCell, TradeAPIData.MarketItem> callback)
		{
			data_ = in_data;

			// CreateIcon must run first because the next line calls into item_icon_, which is null
			// on a fresh cell.
			CreateIcon();
			item_icon_.chanageIcon((ItemIcon.ItemCategory)in_data.targetItem.itemType, in_data.targetItem.itemId);


			//アイテム情報の取得
			string item_name = string.Empty;
			string item_detail = string.Empty;

			//ウェポン
			if( in_data.targetItem.itemType == (int)ItemIcon.ItemCategory.Weapon)
			{	
				MasterCharacterWeaponsData local_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[in_data.targetItem.itemId];
				item_name = local_weapon.weaponName;
				item_detail = local_weapon.weaponText;
			}
			//コスチューム
			else if( in_data.targetItem.itemType == (int)ItemIcon.ItemCategory.Costume)
			{
				MasterCharacterCostumeData local_costum = GameSystem.instance.master_data_service.masterCharacterCostumes[in_data.targetItem.itemId];
				item_name = local_costum.costumeName;
				item_detail = local_costum.costumeText;
			}
			else
			{
				// Items other than weapons and costumes are keyed by id and type joined with an
				// underscore, e.g. itemId 12 and itemType 3 give "12_3".
				MasterItemData local_item = GameSystem.instance.master_data_service.masterItems[in_data.targetItem.itemId+"_"+in_data.targetItem.itemType];
				item_name = local_item.itemName;
				item_detail = local_item.description;
			}

			item_text_.text = item_name;
			// A count of 1 or less shows just the name; a count of 3 appends ×3.
			if(in_data.targetItem.cnt > 1)
			{
				item_text_.text +="×"+in_data.targetItem.cnt;

			}
			item_detail_text_.text = item_detail;

			use_text_a_.text = in_data.baseItemA.cnt.ToString()+"個";
			use_text_b_.text = in_data.baseItemB.cnt.ToString()+"個";

			if(in_data.limitCount > 0)
			{
				// Clamped at zero: limitCount 5 with exchangeCount 2 shows 3, with exchangeCount 7
				// shows 0 rather than -2; limitCount 0 or less clears the label.
				int count = in_data.limitCount - in_data.exchangeCount <= 0? 0: in_data.limitCount - in_data.exchangeCount;
				remaining_text_.text = "残り"+count.ToString()+"回";
			}
			else
			{
				remaining_text_.text = string.Empty;
			}

			bool is_end_time = !string.IsNullOrEmpty(in_data.endTime);
			DateTime date_time;
			if( is_end_time )
			{
				// Non-specifier characters in the format string are copied as written; an
				// unparseable endTime leaves the label empty.
				if (DateTime.TryParse( in_data.endTime, out date_time )) {
					dayl_text_.text = date_time.ToString("交換期間 yyyy/MM/dd HH:mmまで");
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
			
			limit_bg_.SetActive( false );

			// タッチイベントを上書き
			EventDelegate onClick = new EventDelegate(() =>
			{
				GameSystem.instance.cri_manager.PlaySE ("common_se", "select",null,false,0);
				if(callback != null) callback( this, in_data );
			});

			button_.onClick.Add(onClick);
		}

		public void SetBaseIconSprite( UIAtlasListData atlas )
		{
			// Same id-underscore-type key as in SetData; the item's img name is both the atlas
			// lookup key and the sprite name.
			string key = data_.baseItemA.itemId.ToString()+"_"+data_.baseItemA.itemType.ToString();
			MasterItemData local_item = GameSystem.instance.master_data_service.masterItems[key];
			item_image_a_.atlas = atlas[local_item.img];
			item_image_a_.spriteName = local_item.img;
			item_image_a_.MakePixelPerfect();

			key = data_.baseItemB.itemId.ToString()+"_"+data_.baseItemB.itemType.ToString();
			local_item = GameSystem.instance.master_data_service.masterItems[key];
			item_image_b_.atlas = atlas[local_item.img];
			item_image_b_.spriteName = local_item.img;
			item_image_b_.MakePixelPerfect();
		}

		private void CreateIcon()
		{
			if( null != item_icon_ ) return;

			item_icon_ = Instantiate<ItemIcon>(itemIcon_prefab_);
			Transform this_T = item_icon_.transform;
			this_T.SetParent( content_, false);
			this_T.localPosition = new Vector3(-320f,0,0);
			this_T.localScale = new Vector3(0.8f,0.8f,0);
			// limit_bg_ is moved under the icon so it follows the icon's placement and scale.
			limit_bg_.transform.SetParent(this_T);
		}
	}

}
