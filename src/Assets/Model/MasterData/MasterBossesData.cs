/*
 * Parsed boss row: linked character, costume and weapon ids, stat values, and timestamps kept as
 * strings.
 */
using System;

[Serializable]
public class MasterBossData
{
	public int bossId;
	public int characterId;
	public int costumeId;
	public int weaponId;
	public int attack;
	public int endurance;
	public int agility;
	public int fortitude;
	public int perception;
	public int prana;
	public string message;
	public string registerDatetime;
	public string modifiedDatetime;
}
