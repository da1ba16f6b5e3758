/*
 * Fills and opens a detail window naming a weapon, costume or item from master data, and hides it
 * when its close button is pressed. Show reads the WeaponData or CostumeData property that must be
 * assigned first, while ShowById takes a master id and also handles items with a count; both bind
 * the close button to OnClickEnd with the caller's action.
 */
using System;
using UnityEngine;
using Common;
using WebClient.Struct;

namespace TrainingSelect_Common
{
	/// <summary>
	/// 武装・衣装の詳細ウィンドウ(アイテムを長押しすると開く)
	/// </summary>
	public class DiscriptionWindow : MonoBehaviour
	{
		[SerializeField] private UILabel _Name;
		[SerializeField] private UILabel _Text;
		[SerializeField] private UIButton _CloseButton;
		[SerializeField] private UILabel _Rarity;
		[SerializeField] private GameObject _New;

		public WeaponData WeaponData { get; set; }
		public CostumeData CostumeData { get; set; }

		/// <summary>
		/// 設定されたデータで表示する(閉じるボタンで in_close_env)
		/// </summary>
		public void Show( ItemIcon.ItemCategory in_category, Action in_close_env, bool in_level, bool in_skill, bool in_special, bool in_awake )
		{
			MasterDataService master = GameSystem.instance.master_data_service;
			// Any category other than Weapon is read as a costume here, so CostumeData must be set
			// for it.
			if( in_category == ItemIcon.ItemCategory.Weapon )
			{
				MasterCharacterWeaponsData data = master.masterCharacterWeapons[WeaponData.weaponId];
				_Name.text = data.weaponName;
				_Text.text = data.weaponText;
			}
			else
			{
				MasterCharacterCostumeData data = master.masterCharacterCostumes[CostumeData.costumeId];
				_Name.text = data.costumeName;
				_Text.text = data.costumeText;
			}
			gameObject.SetActive( true );
			EventDelegate.Set( _CloseButton.onClick, () => OnClickEnd( in_close_env ) );
		}

		/// <summary>
		/// マスターのIDで表示する(ガシャの結果: 武装・衣装・アイテム、アイテムは個数付き)
		/// </summary>
		public void ShowById( ItemIcon.ItemCategory in_category, int in_id, Action in_close_env, bool in_level, bool in_skill, bool in_special, int in_count )
		{
			MasterDataService master = GameSystem.instance.master_data_service;
			if( in_category == ItemIcon.ItemCategory.Weapon )
			{
				MasterCharacterWeaponsData data = master.masterCharacterWeapons[in_id];
				_Name.text = data.weaponName;
				_Text.text = data.weaponText;
			}
			else if( in_category == ItemIcon.ItemCategory.Costume )
			{
				MasterCharacterCostumeData data = master.masterCharacterCostumes[in_id];
				_Name.text = data.costumeName;
				_Text.text = data.costumeText;
			}
			else
			{
				// Items are keyed by id and category number joined with an underscore, so id 5 in
				// the Item category (3) looks up "5_3".
				MasterItemData data = master.masterItems[in_id + "_" + (int)in_category];
				// A count of 3 shows the name followed by ×3; a count of 1 or less shows the plain
				// name.
				_Name.text = in_count > 1 ? data.itemName + "×" + in_count : data.itemName;
				_Text.text = data.description;
			}
			gameObject.SetActive( true );
			EventDelegate.Set( _CloseButton.onClick, () => OnClickEnd( in_close_env ) );
		}

		/// <summary>
		/// レアリティの星の数(0 で無し)
		/// </summary>
		public void RareSetting( int in_rare )
		{
			// For example 3 gives three stars and 0 an empty label; a negative count makes the
			// string constructor throw.
			_Rarity.text = new string( '★', in_rare );
		}

		/// <summary>
		/// 初めて手に入れた印を出す
		/// </summary>
		public void NewDraw()
		{
			_New.SetActive( true );
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void OnClickEnd( Action in_end_env )
		{
			// The window is hidden before the action runs, so the action may open it again.
			gameObject.SetActive( false );
			if( in_end_env != null ) in_end_env();
		}
	}
}
