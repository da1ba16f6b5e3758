/*
 * Builds the gacha drop-rate text by appending rows to three parallel NGUI labels: charaNameLabel
 * takes rarity headers and character names, weaponeNameLabel takes weapon, costume or item names,
 * and boxCountLabel takes per-item box counts. Rows stay aligned because each append adds the same
 * number of line breaks to every label in use. Both entry points fill the labels from a lineup,
 * either grouped by rarity with rates or, for box draws, item by item with counts. They then size
 * dummyLabel and the SkinnedMeshRenderer bounds from the final label height, so Unity's visibility
 * callbacks can toggle the labels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
	public class GachaProbability: MonoBehaviour
	{


		/// <summary>
		/// Padding added to charaNameLabel's height when sizing dummyLabel and the renderer bounds,
		/// and when computing the value DrawListSize returns.
		/// </summary>
		private const int DISTANCE = 60;

		[SerializeField]
		private UILabel ProbabilityTableCell = null;


		[SerializeField]
		private UILabel charaNameLabel = null;

		[SerializeField]
		private UILabel weaponeNameLabel = null;

		[SerializeField]
		private UILabel boxCountLabel = null;

		[SerializeField]
		private UILabel dummyLabel = null;

		/// <summary>
		/// 文字をリセットする
		/// </summary>
		public void ResetLabel()
		{
			// Only ProbabilityTableCell is later overwritten; the other labels are appended to
			// with +=, so without this call text from the previous lineup stays in front of the
			// new rows.
			ProbabilityTableCell.text = string.Empty;
			charaNameLabel.text = string.Empty;
            weaponeNameLabel.text = string.Empty;
            boxCountLabel.text = string.Empty;
		}

		/// <summary>
		/// Raises the became invisible event.
		/// </summary>
		void OnBecameInvisible()
		{
			// Unity calls this when the renderer on this object is no longer seen by any camera;
			// its bounds are set from the label height by the setting methods, so visibility
			// follows that area.
			ProbabilityTableCell.gameObject.SetActive(false);
			charaNameLabel.gameObject.SetActive(false);
			weaponeNameLabel.gameObject.SetActive(false);
			boxCountLabel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Raises the became visible event.
		/// </summary>
		void OnBecameVisible()
		{
			// Counterpart of OnBecameInvisible that reactivates the same four labels; dummyLabel
			// is left as it is in both.
			ProbabilityTableCell.gameObject.SetActive(true);
			charaNameLabel.gameObject.SetActive(true);
			weaponeNameLabel.gameObject.SetActive(true);
			boxCountLabel.gameObject.SetActive(true);
		}

		public void AppearanceItemsSetting(string GachaName, GachaAPIData.GashaLineup_Data lineup)
		{
			// The title row is assigned rather than appended, so it replaces any earlier title;
			// GachaName is placed in corner brackets after a color tag.
			ProbabilityTableCell.text = "\n\n[6CE8F4FF]" + "【" + GachaName + "】排出内容" + "\n";

			//キャラと武器を分ける
			var weaponList = new List<MasterCharacterWeaponsData>();
			var costumeList = new List<MasterCharacterCostumeData>();

			// Type 1 is resolved in the weapon master and type 2 in the costume master, both keyed
			// by id; any other type is left out of this listing.
			for (int i = 0; i < lineup.objects.Count; i++)
			{
				if (lineup.objects[i].type == 1)//武器
				{
					var weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[lineup.objects[i].id];
					weaponList.Add(weapon);
				}
				else if (lineup.objects[i].type == 2)//キャラ
				{
					var costume = GameSystem.instance.master_data_service.masterCharacterCostumes[lineup.objects[i].id];
					costumeList.Add(costume);
				}
			}

			// Each rarity value from 4 down to 0 is paired with its header and the lineup's rate
			// for that tier, and tiers without items print nothing. All weapon tiers are listed
			// before any costume tier.
			if(weaponList.Count != 0)
			{
				
				SetWeaponRarity("SSR",weaponList.FindAll (x => x.rarity == 4 ),lineup.ssrRate);
				SetWeaponRarity("SR",weaponList.FindAll (x => x.rarity == 3 ),lineup.srRate);
				SetWeaponRarity("HR",weaponList.FindAll (x => x.rarity == 2 ),lineup.hrRate);
				SetWeaponRarity("R",weaponList.FindAll (x => x.rarity == 1 ),lineup.rRate);
				SetWeaponRarity("N",weaponList.FindAll (x => x.rarity == 0 ),lineup.nRate);
			}
			if(costumeList.Count != 0)
			{
				SetCostumeRarity("SSR", costumeList.FindAll (x => x.rarity == 4 ),lineup.ssrRate);
				SetCostumeRarity("SR", costumeList.FindAll (x => x.rarity == 3 ),lineup.srRate);
				SetCostumeRarity("HR", costumeList.FindAll (x => x.rarity == 2 ),lineup.hrRate);
				SetCostumeRarity("R", costumeList.FindAll (x => x.rarity == 1 ),lineup.rRate);
				SetCostumeRarity("N", costumeList.FindAll (x => x.rarity == 0 ),lineup.nRate);
			}

			// The note comes after both lists, so it is counted in the charaNameLabel height used
			// just below.
			charaNameLabel.text += "※各レアリティ内の提供割合は同一となります。\n\n";
			
			dummyLabel.height = charaNameLabel.height + DISTANCE;
			// The renderer's world bounds are copied, their extents replaced, and the result
			// assigned as local bounds. Extents are half sizes, so a label height of 500 gives a y
			// extent of 560 and a box 1120 units tall with zero width and depth.
			var bound = gameObject.GetComponent<SkinnedMeshRenderer>().bounds;
			bound.extents=new Vector3(0,charaNameLabel.height + DISTANCE,0);
			gameObject.GetComponent<SkinnedMeshRenderer>().localBounds = bound;
		}

		/// <summary>
		/// ボックスガチャの排出内容を設定
		/// </summary>
		/// <param name="GachaName">ガチャ名.</param>
		/// <param name="lineup">Lineup.</param>
		public void AppearanceItemsSettingBox(string GachaName, GachaAPIData.GashaLineup_Data lineup)
		{
			// Only items with a positive boxCount take part in the rows below, including the
			// totals.
			var boxDraw = lineup.objects.FindAll(x => x.boxCount > 0); //Boxリスト

			ProbabilityTableCell.text = "\n\n[6CE8F4FF]" + "【" + GachaName + "】排出内容" + "\n";

			//ボックスガチャ総数と残りを取得
			var boxCount = 0;
			var userBoxCount = 0;
			// Totals are summed over those items: two items at 2/5 and 1/3 give a header of "3/8".
			for (int i = 0; i < boxDraw.Count; i++)
			{
				boxCount += boxDraw[i].boxCount;
				userBoxCount += boxDraw[i].userBoxCount;
			}

			// Three line breaks in each name column match the three after the totals, keeping all
			// columns level.
			charaNameLabel.text += "\n\n\n";
			weaponeNameLabel.text += "\n\n\n";
            boxCountLabel.text += userBoxCount + "/" + boxCount + "\n\n\n";

			//ハズレアイテムを先に描画する
			var num = 0;
			// Types 1 and 2 fall through the empty branch and are drawn later by rarity; every
			// other type is drawn now, in list order, and counted in num.
			for (int i = 0; i < boxDraw.Count; i++)
			{
				if (boxDraw[i].type == 1 || boxDraw[i].type == 2)
				{
					
				}
				else
				{
					SetBoxItem(boxDraw[i]);
                    num++;
				}
			}
			// The extra gap after those items is added only when at least one was drawn.
			if(num > 0){
				charaNameLabel.text += "\n\n";
				weaponeNameLabel.text += "\n\n";
				boxCountLabel.text += "\n\n";	
			}
            
			//各レアリティを描画
			SetRarityBox("SSR", 4, boxDraw);
			SetRarityBox("SR", 3, boxDraw);
			SetRarityBox("HR", 2, boxDraw);
			SetRarityBox("R", 1, boxDraw);
			SetRarityBox("N", 0, boxDraw);

			// Same sizing as the non-box path, taken from the final height of charaNameLabel.
			dummyLabel.height = charaNameLabel.height + DISTANCE;
			var bound = gameObject.GetComponent<SkinnedMeshRenderer>().bounds;
			bound.extents = new Vector3(0, charaNameLabel.height + DISTANCE, 0);
            gameObject.GetComponent<SkinnedMeshRenderer>().localBounds = bound;

		}

		/// <summary>
		/// weaponの提供割合設定
		/// </summary>
		/// <param name="weapon">Weapon.</param>
		/// <param name="rata">Rata.</param>
		private void SetWeaponRarity(string rarity,List<MasterCharacterWeaponsData> weapon,double rata )
		{
			// A null or empty list adds no header, so a tier without items leaves no trace in the
			// text.
			if(weapon != null && weapon.Count != 0)
			{
				// Rounded to two places and printed with exactly two decimals: 3.456 becomes
				// "3.46" and 5 becomes "5.00".
				rata = System.Math.Round(rata, 2);
				charaNameLabel.text += "[b][FFFF80FF]■" + rarity +" … " + rata.ToString("F2") + "%[-][/b]" + "\n\n";
				// Two line breaks in the name column keep it level with the two after the header.
				weaponeNameLabel.text += "\n\n";
				for(int i  = 0;  i < weapon.Count;  i++)
				{
					// Each row pairs the owning character's first name and a colon in the first
					// column with the weapon name in the second.
					var character = GameSystem.instance.master_data_service.masterCharacters [weapon [i].characterId];
					charaNameLabel.text += "[6CE8F4FF]" + character.characterFirstName + ":[-]" + "\n";
					weaponeNameLabel.text += weapon [i].weaponName + "\n";
				}
				charaNameLabel.text += "\n\n";
				weaponeNameLabel.text += "\n\n";
			}
		}

		/// <summary>
		/// costumeの提供割合設定
		/// </summary>
		/// <param name="costume">Costume.</param>
		/// <param name="rata">Rata.</param>
		private void SetCostumeRarity(string rarity,List<MasterCharacterCostumeData> costume,double rata )
		{
			// Same layout as SetWeaponRarity, with costume names in the second column.
			if(costume != null && costume.Count != 0)
			{
				rata = System.Math.Round(rata, 2);
				charaNameLabel.text += "[b][FFFF80FF]■" + rarity +" … " + rata.ToString("F2") + "%[-][/b]" + "\n\n";
				weaponeNameLabel.text += "\n\n";
				for(int i  = 0;  i < costume.Count;  i++)
				{
					var character = GameSystem.instance.master_data_service.masterCharacters [costume [i].characterId];
					charaNameLabel.text += "[6CE8F4FF]" + character.characterFirstName + ":[-]" + "\n";
					weaponeNameLabel.text += costume [i].costumeName + "\n";
				}
				charaNameLabel.text += "\n\n";
				weaponeNameLabel.text += "\n\n";
			}
		}

		/// <summary>
		/// レアリティのボックスアイテム設定
		/// </summary>
		/// <param name="rarityMessage">Rarity message.</param>
		/// <param name="rarity">Rarity.</param>
		/// <param name="objects">Objects.</param>
		private void SetRarityBox(string rarityMessage,int rarity,List<GachaAPIData.GachaItemData> objects)
		{
			var dataWeapon = new List<GachaAPIData.GachaItemData>();
			var dataCostume = new List<GachaAPIData.GachaItemData>();

			// Each type 1 or 2 object is looked up again in its master to read its rarity; other
			// types are skipped here because the box path drew them before the tiers.
			for(int i  = 0;  i < objects.Count;  i++)
			{
				if (objects[i].type == 1)
				{
					var weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[objects[i].id];
					if (weapon.rarity == rarity)
					{
						dataWeapon.Add(objects[i]);
					}
				}else if (objects[i].type == 2)
				{
					var costumeList = GameSystem.instance.master_data_service.masterCharacterCostumes[objects[i].id];
					if (costumeList.rarity == rarity)
					{
						dataCostume.Add(objects[i]);
					}
				}
			}

			// Returning before the header means a tier with no items prints nothing.
			if ((dataWeapon == null || dataWeapon.Count == 0) && (dataCostume == null || dataCostume.Count ==0))
			{
				return;
			}


			// The header adds two line breaks to each of the three columns so the item rows start
			// level.
			charaNameLabel.text += "[b][FFFF80FF]■" + rarityMessage + "[-][/b]" + "\n\n";
			weaponeNameLabel.text += "\n\n";
			boxCountLabel.text += "\n\n";
			// Within a tier, weapons are drawn before costumes, each group in list order.
			foreach (var objData in dataWeapon)
			{
				SetBoxItem (objData);
			}
			foreach (var objData in dataCostume)
			{
				SetBoxItem (objData);
			}
			charaNameLabel.text += "\n\n";
			weaponeNameLabel.text += "\n\n";
			boxCountLabel.text += "\n\n";

		}

		/// <summary>
		/// ボックス1アイテムごとの設定処理
		/// </summary>
		/// <param name="data">Data.</param>
		private void SetBoxItem(GachaAPIData.GachaItemData data)
		{
			// Types 1 and 2 show the owning character's name in the first column; other types get
			// a blank first-column row.
			if (data.type == 1)//武器
			{
	            var weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[data.id];
				var character = GameSystem.instance.master_data_service.masterCharacters[weapon.characterId];

	            charaNameLabel.text += "[6CE8F4FF]" + character.characterFirstName + ":[-]" + "\n";
                weaponeNameLabel.text += weapon.weaponName + "\n";
            }
			else if (data.type == 2)//キャラ
			{
	            var costume = GameSystem.instance.master_data_service.masterCharacterCostumes[data.id];
				var character = GameSystem.instance.master_data_service.masterCharacters[costume.characterId];

	            charaNameLabel.text += "[6CE8F4FF]" + character.characterFirstName  + ":[-]" + "\n";
	            weaponeNameLabel.text += costume.costumeName + "\n";
            }else{//ハズレ
                // Other types are looked up in the item master by a string key of id, underscore
                // and type: id 10 with type 3 gives "10_3".
                var item = GameSystem.instance.master_data_service.masterItems[data.id + "_" +data.type];

                charaNameLabel.text += "\n";
                // A count above 1 is appended right after the name with no separator, so an item
                // named X with cnt 5 shows "X5".
                if(data.cnt > 1){
                    weaponeNameLabel.text += item.itemName + data.cnt + "\n";  
				}else{   
                    weaponeNameLabel.text += item.itemName + "\n";  
	            }
			}

			// Every box item, whatever its type, adds one count row so the third column stays
			// level with the names.
			boxCountLabel.text += data.userBoxCount + "/" + data.boxCount + "\n";
		}



		/// <summary>
		/// 抽選のタイトルと説明をメッセージIDで受ける形（説明は lineup.messageId）
		/// </summary>
		public void AppearanceItemsSetting(int titleId, GachaAPIData.GashaLineup_Data lineup)
		{
			// The string overload fills the labels and sizes the bounds first; the message is
			// appended after that, so the sizing below is repeated to include its height.
			AppearanceItemsSetting(GetMessage(titleId), lineup);
			charaNameLabel.text += GetMessage(lineup.messageId);

			dummyLabel.height = charaNameLabel.height + DISTANCE;
			var bound = gameObject.GetComponent<SkinnedMeshRenderer>().bounds;
			bound.extents = new Vector3(0, charaNameLabel.height + DISTANCE, 0);
			gameObject.GetComponent<SkinnedMeshRenderer>().localBounds = bound;
		}

		public void AppearanceItemsSettingBox(int messageId, GachaAPIData.GashaLineup_Data lineup)
		{
			// Only the title comes from the message master here; no extra message is appended.
			AppearanceItemsSettingBox(GetMessage(messageId), lineup);
		}

		private string GetMessage(int messageId)
		{
			// A missing message gives an empty string instead of null.
			MasterMessageData data = GameSystem.instance.master_data_service.masterMessages[messageId];
			return data != null ? data.message : string.Empty;
		}

		public int DrawListSize()
		{
			// Returns the list height plus DISTANCE as a negative number: a label height of 500
			// gives -560.
			var x = 0;
			x -= charaNameLabel.height + DISTANCE;
			return x;
		}


	}
}
