/*
 * Converts server rows, each pairing a character and its level requirement with a partner
 * character and that partner's level requirement, into records keyed by characterId.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterCharacterCombinations : MasterDataBase<MasterCharacterCombinationData, CharacterCombinationData, int>
{
	public override string file_name
	{
		get
		{
			return "D8DcFahVqcfG";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterCharacterCombination";
		}
	}
	
	protected override void ConvertData(CharacterCombinationData[] in_data)
	{
		// Null input leaves existing entries as they are.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (CharacterCombinationData tmp in in_data)
		{
			MasterCharacterCombinationData data = new MasterCharacterCombinationData();
			// A failed parse stores 0.
			int.TryParse(tmp.characterId, out data.characterId);
			int.TryParse(tmp.needLevel, out data.needLevel);
			int.TryParse(tmp.characterIdCombi, out data.characterIdCombi);
			int.TryParse(tmp.needLevelCombi, out data.needLevelCombi);
			data.registerDatetime = tmp.registerDatetime;
			data.modifiedDatetime = tmp.modifiedDatetime;

			// The key is the first character only, so a partner is found by looking up that first
			// character.
			data_.Add(data.characterId, data);
		}
	}
}
