/*
 * Parsed pairing of two characters, each with a required level.
 */
using System;

[Serializable]
public class MasterCharacterCombinationData
{
	public int characterId;
	public int needLevel;
	public int characterIdCombi;
	public int needLevelCombi;
	public string registerDatetime;
	public string modifiedDatetime;
}
