/*
 * Shows an item icon with its current and maximum level: Initialize creates the icon once from a
 * prefab, pulls character id and rarity from master data for weapons and costumes, and passes them
 * with the IconData values to the icon.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_Common
{
	public class DiscriptionIconData : MonoBehaviour {

		[SerializeField]
		private GameObject _IconDataPrefab;
		private GameObject _IconData;
		
		[SerializeField]
		private UILabel _NowNum;
		[SerializeField]
		private UILabel _MaxNum;
		
		[SerializeField]
		private GameObject _LvObject;
		
		public void Initialize(IconData _iconData, ItemIcon.ItemCategory category, bool isItem = false, bool isItemTag = false)
		{
			// Created only on the first call; later calls reuse the same icon.
			if(null == _IconData)
			{
				//アイコンオブジェクト作成
				_IconData = Instantiate(_IconDataPrefab) as GameObject;
				Transform trans_icon = _IconData.transform;
				trans_icon.SetParent(this.transform,false);
				trans_icon.localPosition = new Vector3(13f,-151f,0);
				trans_icon.localScale = new Vector3(1f,1f,1f);
				
			}
			ItemIcon itemIcon = _IconData.GetComponent<ItemIcon>();
			
			// Categories other than Weapon and Costume keep charaId and rare at 0.
			int charaId = 0;
			int rare = 0;
			if (category == ItemIcon.ItemCategory.Weapon) {
				MasterCharacterWeaponsData weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_iconData.id];
				charaId = weapon.characterId;
				rare = weapon.rarity;
			}
			else if (category == ItemIcon.ItemCategory.Costume) {
				MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_iconData.id];
				charaId = costume.characterId;
				rare = costume.rarity;
			}
			
			//アイコン更新
			_LvObject.SetActive(!isItem);
			itemIcon.chanageIcon((ItemIcon.ItemCategory)category, _iconData.id, _iconData.lv, _iconData.evol, charaId, rare);
			itemIcon.setSpecialItem(_iconData.specialEffectFlg);
			itemIcon.setItemTag(isItemTag);
			//シャドウフラグのOFF
			_IconData.GetComponent<ItemIcon>().setShadow(false);
			_NowNum.text = _iconData.lv.ToString();
			_MaxNum.text = _iconData.max_lv.ToString();
		}
		
		/// <summary>
		/// Holds the values Initialize reads for the icon and the level labels.
		/// </summary>
		public class IconData
		{
			public int lv;
			public int max_lv;
			public int id;
			public int evol;
			public int charaId;
			public int rare;
			public int range;
			public bool specialEffectFlg;
		}

	}

}
