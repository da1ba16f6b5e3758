/*
 * Computes character and party stats from master data. Each value is the character's base plus its
 * per-level gain times (level − 1), plus the same for the weapon (attack) or the costume (defence
 * and agility). The party totals walk the five slots and skip empty ones. They take levels from
 * the owned-character list, falling back to the player level and to equipment level 1.
 */
using System.Collections.Generic;
using WebClient.Struct;

/// <summary>
/// キャラクターとパーティーの能力値
/// キャラの基本値と装備(武器は攻撃、制服は防御と素早さ)の基本値に、レベルごとの上昇値を足す
/// </summary>
public static class PartyCalculation
{
	public static int CharacterAttack(int in_chara_id, int in_lv, int in_weapon_id, int in_weapon_lv)
	{
		int value = 0;
		// When the lookup yields null, that part adds nothing to the value.
		MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[in_chara_id];
		if (chara != null)
		{
			// Base 100 and gain 5 at level 10 give 100 + 5 × 9 = 145; at level 1 only the base
			// counts.
			value += chara.baseAttackPoint + chara.upAttackPoint * (in_lv - 1);
		}
		MasterCharacterWeaponsData weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_id];
		if (weapon != null)
		{
			// Base 50 and gain 4 at weapon level 3 give 50 + 4 × 2 = 58.
			value += weapon.baseAttackPoint + weapon.upAttackPoint * (in_weapon_lv - 1);
		}
		return value;
	}

	public static int CharacterDefence(int in_chara_id, int in_lv, int in_costume_id, int in_costume_lv)
	{
		int value = 0;
		MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[in_chara_id];
		if (chara != null)
		{
			value += chara.baseEndurancePoint + chara.upEndurancePoint * (in_lv - 1);
		}
		MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
		if (costume != null)
		{
			value += costume.baseEndurancePoint + costume.upEndurancePoint * (in_costume_lv - 1);
		}
		return value;
	}

	public static int CharacterAgility(int in_chara_id, int in_lv, int in_costume_id, int in_costume_lv)
	{
		int value = 0;
		MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[in_chara_id];
		if (chara != null)
		{
			value += chara.baseAgilityPoint + chara.upAgilityPoint * (in_lv - 1);
		}
		MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
		if (costume != null)
		{
			value += costume.baseAgilityPoint + costume.upAgilityPoint * (in_costume_lv - 1);
		}
		return value;
	}

	/// <summary>
	/// パーティー5人の攻撃力の合計(レベルは所持キャラ一覧から)
	/// </summary>
	public static int TotalAttack(Party in_party, List<Character> in_chara_list)
	{
		int total = 0;
		foreach (int[] member in Members(in_party))
		{
			Character chara = Find(in_chara_list, member[0]);
			// member[1] is the weapon id; defence and agility use member[2], the costume id.
			total += CharacterAttack(member[0], Level(chara), member[1], WeaponLevel(chara, member[1]));
		}
		return total;
	}

	public static int TotalDefence(Party in_party, List<Character> in_chara_list)
	{
		int total = 0;
		foreach (int[] member in Members(in_party))
		{
			Character chara = Find(in_chara_list, member[0]);
			total += CharacterDefence(member[0], Level(chara), member[2], CostumeLevel(chara, member[2]));
		}
		return total;
	}

	public static int TotalAgility(Party in_party, List<Character> in_chara_list)
	{
		int total = 0;
		foreach (int[] member in Members(in_party))
		{
			Character chara = Find(in_chara_list, member[0]);
			total += CharacterAgility(member[0], Level(chara), member[2], CostumeLevel(chara, member[2]));
		}
		return total;
	}

	/// <summary>
	/// 枠ごとの { キャラID, 武器ID, 制服ID }、空き枠は除く
	/// </summary>
	private static List<int[]> Members(Party in_party)
	{
		List<int[]> list = new List<int[]>();
		int[][] slots =
		{
			new int[] { in_party.characterId1, in_party.weaponId1, in_party.costumeId1 },
			new int[] { in_party.characterId2, in_party.weaponId2, in_party.costumeId2 },
			new int[] { in_party.characterId3, in_party.weaponId3, in_party.costumeId3 },
			new int[] { in_party.characterId4, in_party.weaponId4, in_party.costumeId4 },
			new int[] { in_party.characterId5, in_party.weaponId5, in_party.costumeId5 },
		};
		foreach (int[] slot in slots)
		{
			// A character id of 0 marks an empty slot, so a party with two members sums only two.
			if (slot[0] != 0)
			{
				list.Add(slot);
			}
		}
		return list;
	}

	private static Character Find(List<Character> in_chara_list, int in_chara_id)
	{
		// A null list finds nothing, so every member then uses the fallback levels.
		return in_chara_list == null ? null : in_chara_list.Find(c => c.characterId == in_chara_id);
	}

	/// <summary>
	/// 所持キャラにいなければ主人公、プレイヤーのレベル
	/// </summary>
	private static int Level(Character in_chara)
	{
		// A member who is not in the owned list takes the player's level.
		return in_chara != null ? in_chara.level : GameSystem.instance.user_parameter_.user_data_.userLevel;
	}

	private static int WeaponLevel(Character in_chara, int in_weapon_id)
	{
		if (in_chara == null || in_chara.weaponList == null)
		{
			return 1;
		}
		// An unowned weapon counts as level 1, so only its base value is added.
		WeaponInfo info = System.Array.Find(in_chara.weaponList, w => w.id == in_weapon_id);
		return info != null ? info.level : 1;
	}

	private static int CostumeLevel(Character in_chara, int in_costume_id)
	{
		if (in_chara == null || in_chara.costumeList == null)
		{
			return 1;
		}
		CostumeInfo info = System.Array.Find(in_chara.costumeList, c => c.id == in_costume_id);
		return info != null ? info.level : 1;
	}
}
