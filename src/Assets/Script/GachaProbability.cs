/*
 * Fills three NGUI labels with the drop list of one gacha lineup: a header line, a column of
 * character names, and the weapon or costume names beside them. AppearanceItemsSetting looks up
 * each lineup entry in the master data and splits the entries into weapons and costumes. It then
 * writes rarity groups from SSR down to N, with all weapons before all costumes. The name labels
 * are only ever appended to, so ResetLabel has to run before the object is reused for another
 * lineup. DrawListSize reads the resulting label height to give the list's bottom offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaProbability : MonoBehaviour
{
	/// <summary>
	/// Extra gap, in label units, added below the name label when DrawListSize computes the bottom
	/// offset.
	/// </summary>
	private const int DISTANCE = 60;

	[SerializeField]
	private UILabel ProbabilityTableCell = null;
	[SerializeField]
	private UILabel charaNameLabel = null;
	[SerializeField]
	private UILabel weaponeNameLabel = null;

	public void ResetLabel()
	{
		ProbabilityTableCell.text = string.Empty;
		charaNameLabel.text = string.Empty;
		weaponeNameLabel.text = string.Empty;
	}

	/// <summary>
	/// ガシャで排出される中身の確率
	/// </summary>
	public void AppearanceItemsSetting(string GachaName,GachaAPIData.GashaLineup_Data lineup)
	{
		// The header replaces any earlier text, while the name labels below are appended to; the
		// bracketed hex value opens an NGUI color tag.
		ProbabilityTableCell.text = "\n\n[6CE8F4FF]【" + GachaName + "】排出内容" + "\n";
		//武器とコスチュームの個別の場合
		List<MasterCharacterWeaponsData> weapon = new List<MasterCharacterWeaponsData>();
		// Entries whose type is neither weapon nor costume match neither branch and are left out
		// of the table.
		List<MasterCharacterCostumeData> costume = new List<MasterCharacterCostumeData>();
		//リストにキャラの種類を入れる
		//リストに入れるとき武器とコスチュームを別々に入れる
		for (int i = 0; i < lineup.objects.Count; i++)
		{
			 //only weapon
			if (lineup.objects[i].type == (int)GachaAPIData.ObjectType.Weapon)
			{
				MasterCharacterWeaponsData w =
					GameSystem.instance.master_data_service.masterCharacterWeapons[lineup.objects[i].id];
				weapon.Add(w);
			}
			//only costume
			else if (lineup.objects[i].type == (int)GachaAPIData.ObjectType.Costume)
			{
				MasterCharacterCostumeData c = 
					GameSystem.instance.master_data_service.masterCharacterCostumes[lineup.objects[i].id];
				costume.Add(c);
			}
		}

        //武器キャラ
        if (weapon.Count != 0)
        {
            //SSR
			SetWeaponRarity("SSR",
							weapon.FindAll(x => (int)x.rarity == (int)Rarity.SSR),
							lineup.ssrRate);//SSR
			//SR
			SetWeaponRarity("SR",
							weapon.FindAll(x => (int)x.rarity == (int)Rarity.SR),
							lineup.srRate);
			//HR
			SetWeaponRarity("HR",
							weapon.FindAll(x => (int)x.rarity == (int)Rarity.HR),
							lineup.hrRate);
			//R
			SetWeaponRarity("R",
							weapon.FindAll(x => (int)x.rarity == (int)Rarity.R),
							lineup.rRate);
            //N
			SetWeaponRarity("N",
		                    weapon.FindAll(x => (int)x.rarity == (int)Rarity.N),
			                lineup.nRate);
            
        }

        //コスチュームキャラ
        if (costume.Count != 0)
        {
            //SSR
            SetCostumeRarity("SSR",
							 costume.FindAll(x => (int)x.rarity == (int)Rarity.SSR),
							 lineup.ssrRate);
            //SR
            SetCostumeRarity("SR",
							 costume.FindAll(x => (int)x.rarity == (int)Rarity.SR),
							 lineup.srRate);
            //HR
            SetCostumeRarity("HR",
							 costume.FindAll(x => (int)x.rarity == (int)Rarity.HR),
							 lineup.hrRate);
            //R
            SetCostumeRarity("R",
							 costume.FindAll(x => (int)x.rarity == (int)Rarity.R),
							 lineup.rRate);
            //N
            SetCostumeRarity("N",
			                 costume.FindAll(x => (int)x.rarity == (int)Rarity.N),
			                 lineup.nRate);
        }
    }

	/// <summary>
	/// 武器レアリティ
	/// </summary>
    private void SetWeaponRarity(string rarity, List<MasterCharacterWeaponsData> weapon, double rata)
    {
        // Empty rarity groups are skipped, so no header appears for a rarity that has no items.
        if (weapon != null && weapon.Count != 0)
        {
            // Adds a header and a blank line to the name column and two newlines to the item
            // column, so both columns stay on the same row. The rate is shown as given with two
            // decimals, for example SSR and 3 give ■SSR … 3.00%.
            charaNameLabel.text += "[b][FFFF80FF]■" + rarity + " … " + rata.ToString("F2") + "%[-][/b]" + "\n\n";
            weaponeNameLabel.text += "\n\n";
            for (int i = 0; i < weapon.Count; i++)
            {
                //character名
                MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[weapon[i].characterId];;
                charaNameLabel.text += "[6CE8F4FF]" + chara.characterFirstName + ":[-]\n";
                //武器名
                weaponeNameLabel.text += weapon[i].weaponName +  "\n";
            }
        }
    }

	/// <summary>
	/// 衣装レアリティ
	/// </summary>
	private void SetCostumeRarity(string rarity, List<MasterCharacterCostumeData> costume, double rata)
    {
        // Same layout and alignment as SetWeaponRarity, with costumeName in the right column.
        if (costume != null && costume.Count != 0)
        {
            charaNameLabel.text += "[b][FFFF80FF]■" + rarity + " … " + rata.ToString("F2") + "%[-][/b]" + "\n\n";
            weaponeNameLabel.text += "\n\n";
            for (int i = 0; i < costume.Count; i++)
            {
                //character名
                MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[costume[i].characterId];;
                charaNameLabel.text += "[6CE8F4FF]" + chara.characterFirstName + ":[-]\n";
                //衣装名
                weaponeNameLabel.text += costume[i].costumeName + "\n";
            }
        }
    }

	/// <summary>
	/// リストの大きさ
	/// </summary>
	/// <returns>The list size.</returns>
	public int DrawListSize()
    {
		//一番下の座標
		//サイズ変更で調整
		int cellHeight = 0;
		// The bottom lies below the origin, so the result is negative; for example a label height
		// of 500 gives -560.
		cellHeight -= (charaNameLabel.height + DISTANCE);
		return cellHeight;
    }

	/// <summary>
	/// Compared by int cast against each item's rarity, so the order N=0 up to SSR=4 has to match
	/// the numbers used in the master data.
	/// </summary>
	private enum Rarity
	{
		N,
		R,
		HR,
		SR,
		SSR,
	}
}
