/*
 * Parsed costume row: owning character, two skills, display text, rarity, combination attributes,
 * model names, a special period kept as strings, and base and growth values for endurance and
 * agility.
 */
using System;

[Serializable]
public class MasterCharacterCostumeData
{
	public int costumeId;
	public int characterId;
	public int skillId1;
	public int skillId2;
	public string costumeName;
	public string costumeText;
	public int rarity;
	public int addReforcePoint;
	public int combinationAttributeA;
	public int combinationAttributeB;
	public int combinationAttributeC;
	public string modelBody;
	public string modelHead;
	public int specialMultiplePoint;
	public string specialStart;
	public string specialEnd;
	public int baseEndurancePoint;
	public int baseAgilityPoint;
	public int upEndurancePoint;
	public int upAgilityPoint;
    public int type;
	public int evolution;
}
