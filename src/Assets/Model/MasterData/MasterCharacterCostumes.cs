/*
 * Converts server costume rows into MasterCharacterCostumeData records keyed by costumeId. Besides
 * the empty constructor, a second constructor converts a given row array during construction, so
 * an instance can be filled directly from rows.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterCharacterCostumes : MasterDataBase<MasterCharacterCostumeData, CharacterCostumeData, int>
{
	public MasterCharacterCostumes() { }
	/// <summary>
	/// Calls ConvertData from the constructor; a null array skips conversion.
	/// </summary>
	public MasterCharacterCostumes(CharacterCostumeData[] in_data)
	{
		ConvertData(in_data);
	}

	public override string file_name
	{
		get
		{
			return "SPJJ9DmwYia3";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterCharacterCostume";
		}
	}
	
	protected override void ConvertData(CharacterCostumeData[] in_data)
	{
		// Null input returns before Clear.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (CharacterCostumeData tmp in in_data)
		{
			MasterCharacterCostumeData data = new MasterCharacterCostumeData();
			// Each integer field falls back to 0 when its text does not parse.
			int.TryParse(tmp.costumeId, out data.costumeId);
			int.TryParse(tmp.characterId, out data.characterId);
			int.TryParse(tmp.skillId1, out data.skillId1);
			int.TryParse(tmp.skillId2, out data.skillId2);
			data.costumeName = tmp.costumeName;
			data.costumeText = tmp.costumeText;
			int.TryParse(tmp.rarity, out data.rarity);
			int.TryParse(tmp.addReforcePoint, out data.addReforcePoint);
			int.TryParse(tmp.combinationAttributeA, out data.combinationAttributeA);
			int.TryParse(tmp.combinationAttributeB, out data.combinationAttributeB);
			int.TryParse(tmp.combinationAttributeC, out data.combinationAttributeC);
			data.modelBody = tmp.modelBody;
			data.modelHead = tmp.modelHead;
			int.TryParse(tmp.specialMultiplePoint, out data.specialMultiplePoint);
			// Special start and end stay raw strings; nothing here parses them as dates.
			data.specialStart = tmp.specialStart;
			data.specialEnd = tmp.specialEnd;
			int.TryParse(tmp.baseEndurancePoint, out data.baseEndurancePoint);
			int.TryParse(tmp.baseAgilityPoint, out data.baseAgilityPoint);
			int.TryParse(tmp.upEndurancePoint, out data.upEndurancePoint);
			int.TryParse(tmp.upAgilityPoint, out data.upAgilityPoint);
			int.TryParse(tmp.evolution, out data.evolution);

			data_.Add(data.costumeId, data);
		}
	}
}
