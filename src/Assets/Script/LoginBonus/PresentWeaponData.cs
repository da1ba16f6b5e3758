/*
 * Holds one present weapon's stats and up to two skills. DataLoad builds a fixed table of seven
 * such records from literals written here. DataLoad reads none of the fields of the instance it is
 * called on, so that instance serves only to reach the method. Every record has cnt 50 and max_lv
 * 30, and rarity runs from 1 to 4 across the table.
 */
using UnityEngine;

public class PresentWeaponData
{
	public int weaponId;
	public int cnt;
	public int favorite;
	public int lv;
	/// <summary>
	/// No entry in DataLoad assigns this, so it is 0 in all seven records.
	/// </summary>
	public int get;
	public int characterId;		//所属キャラ
	public int weaponLevelupId;	//限界突破用ID
	public string weaponName;
	public int rarity;
	public int weaponType;
	public int addReforcePoint;
	public int strength;
	public int max_lv;
	/// <summary>
	/// Each instance gets a two-slot array whose slots start null. DataLoad fills both slots only
	/// for entry 0 and only slot 0 for entry 1, so readers must null-check each slot.
	/// </summary>
	public SkillData[] skill_data = new SkillData[2];
	
	public class SkillData
	{
		public string name;
		public string sentence;
		public int lv;
		public int max_lv;
	}

	public PresentWeaponData[] DataLoad()
	{
		PresentWeaponData[] j_datas = new PresentWeaponData[7];

		for (int i = 0; i < j_datas.Length; i++)
		{
			// Every entry is allocated first so that the field assignments below never hit a null
			// element.
			j_datas[i] = new PresentWeaponData();
		}

		// Entry 0 is the only record with both skill slots filled, and its lv equals its max_lv of
		// 30.
		j_datas[0].weaponId = 0;
		j_datas[0].cnt = 50;
		j_datas[0].characterId = 2;
		j_datas[0].weaponLevelupId = 2;
		j_datas[0].weaponName = "ヘルネクラウム";
		j_datas[0].rarity = 1;
		j_datas[0].weaponType = 1;
		j_datas[0].addReforcePoint = 1000;
		j_datas[0].favorite = 0;
		j_datas[0].strength = 100;
		j_datas[0].skill_data[0] = new SkillData();
		j_datas[0].skill_data[0].name = "攻撃力アップ";
		j_datas[0].skill_data[0].sentence = "攻撃";
		j_datas[0].skill_data[0].lv = 1;
		j_datas[0].skill_data[0].max_lv = 10;
		j_datas[0].skill_data[1] = new SkillData();
		j_datas[0].skill_data[1].name = "耐久力アップ";
		j_datas[0].skill_data[1].sentence = "耐久";
		j_datas[0].skill_data[1].lv = 1;
		j_datas[0].skill_data[1].lv = 30;
		j_datas[0].lv = 30;
		j_datas[0].max_lv = 30;

		// Entry 1 gets only skill slot 0, leaving skill_data[1] null, and its lv of 2 sits well
		// below max_lv.
		j_datas[1].weaponId = 1;
		j_datas[1].cnt = 50;
		j_datas[1].characterId = 3;
		j_datas[1].weaponLevelupId = 3;
		j_datas[1].weaponName = "パン＝ドラ";
		j_datas[1].rarity = 2;
		j_datas[1].weaponType = 0;
		j_datas[1].addReforcePoint = 10000;
		j_datas[1].favorite = 0;
		j_datas[1].strength = 200;
		j_datas[1].skill_data[0] = new SkillData();
		j_datas[1].skill_data[0].name = "攻撃力アップ";
		j_datas[1].skill_data[0].sentence = "攻撃";
		j_datas[1].skill_data[0].lv = 1;
		j_datas[1].skill_data[0].lv = 30;
		j_datas[1].lv = 2;
		j_datas[1].max_lv = 30;

		// Entries 2 to 6 set no skills, so both of their slots stay null, and each of them has
		// favorite 1, unlike entries 0 and 1.
		j_datas[2].weaponId = 2;
		j_datas[2].cnt = 50;
		j_datas[2].characterId = 1;
		j_datas[2].weaponLevelupId = 4;
		j_datas[2].weaponName = "４番武器";
		j_datas[2].rarity = 3;
		j_datas[2].weaponType = 0;
		j_datas[2].addReforcePoint = 45000;
		j_datas[2].favorite = 1;
		j_datas[2].strength = 300;
		j_datas[2].lv = 10;
		j_datas[2].max_lv = 30;

		j_datas[3].weaponId = 3;
		j_datas[3].cnt = 50;
		j_datas[3].characterId = 1;
		j_datas[3].weaponLevelupId = 5;
		j_datas[3].weaponName = "５番武器";
		j_datas[3].rarity = 4;
		j_datas[3].weaponType = 0;
		j_datas[3].addReforcePoint = 49150;
		j_datas[3].favorite = 1;
		j_datas[3].strength = 400;
		j_datas[3].lv = 10;
		j_datas[3].max_lv = 30;

		j_datas[4].weaponId = 4;
		j_datas[4].cnt = 50;
		j_datas[4].characterId = 1;
		j_datas[4].weaponLevelupId = 7;
		j_datas[4].weaponName = "７番武器";
		j_datas[4].rarity = 1;
		j_datas[4].weaponType = 0;
		j_datas[4].addReforcePoint = 1500;
		j_datas[4].favorite = 1;
		j_datas[4].strength = 100;
		j_datas[4].lv = 10;
		j_datas[4].max_lv = 30;

		// From here, weaponId no longer equals the array index: entry 5 has id 8 and entry 6 has
		// id 9, so the position cannot stand in for weaponId.
		j_datas[5].weaponId = 8;
		j_datas[5].cnt = 50;
		j_datas[5].characterId = 1;
		j_datas[5].weaponLevelupId = 8;
		j_datas[5].weaponName = "８番武器";
		j_datas[5].rarity = 2;
		j_datas[5].weaponType = 0;
		j_datas[5].addReforcePoint = 15000;
		j_datas[5].favorite = 1;
		j_datas[5].strength = 200;
		j_datas[5].lv = 10;
		j_datas[5].max_lv = 30;

		j_datas[6].weaponId = 9;
		j_datas[6].cnt = 50;
		j_datas[6].characterId = 1;
		j_datas[6].weaponLevelupId = 9;
		j_datas[6].weaponName = "９番武器";
		j_datas[6].rarity = 3;
		j_datas[6].weaponType = 0;
		j_datas[6].addReforcePoint = 45000;
		j_datas[6].favorite = 1;
		j_datas[6].strength = 300;
		j_datas[6].lv = 10;
		j_datas[6].max_lv = 30;

		// The caller receives a new array on every call, so changes to one result do not affect
		// the next.
		return j_datas;
	}
}
