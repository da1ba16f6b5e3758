/*
 * Converts server reaction rows into records keyed by a composite string built from character,
 * type and emotion.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterCharacterReactions : MasterDataBase<MasterCharacterReactionData, CharacterReactionData, string>
{
	public override string file_name
	{
		get
		{
			return "CyLUSHDuVM26";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterCharacterReaction";
		}
	}
	
	protected override void ConvertData(CharacterReactionData[] in_data)
	{
		// Null input returns before Clear.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (CharacterReactionData tmp in in_data)
		{
			MasterCharacterReactionData data = new MasterCharacterReactionData();
			int.TryParse(tmp.characterId, out data.characterId);
			int.TryParse(tmp.type, out data.type);
			int.TryParse(tmp.emotionId, out data.emotionId);
			data.message_script = tmp.message_script;
			data.body_state = tmp.body_state;
			data.face_state = tmp.face_state;
			data.created = tmp.created;
			data.modified = tmp.modified;
			// The key is built from the parsed values; for example, characterId 12, type 3 and
			// emotionId 5 give "12_3_5". A field that fails to parse contributes 0, and lookups
			// must build the key in the same form.
			string index = data.characterId.ToString() + "_" + data.type.ToString() + "_" + data.emotionId.ToString();
			data_.Add(index, data);
		}
	}
}
