/*
 * Converts server character message rows into MasterCharacterMessageData records keyed by
 * messageId.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterCharacterMessages : MasterDataBase<MasterCharacterMessageData, CharacterMessageData, int>
{
	public override string file_name
	{
		get
		{
			return "HakUUshp9qdD";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterCharacterMessage";
		}
	}
	
	protected override void ConvertData(CharacterMessageData[] in_data)
	{
		// Null input keeps existing entries.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (CharacterMessageData tmp in in_data)
		{
			MasterCharacterMessageData data = new MasterCharacterMessageData();
			int.TryParse(tmp.messageId, out data.messageId);
			int.TryParse(tmp.characterId, out data.characterId);
			// Like the ids, msgType becomes 0 if its text is not an integer.
			int.TryParse(tmp.msgType, out data.msgType);
			data.message = tmp.message;
			// The source registerDateTime and modifiedDateTime go into fields spelled with a
			// lowercase t.
			data.registerDatetime = tmp.registerDateTime;
			data.modifiedDatetime = tmp.modifiedDateTime;

			data_.Add(data.messageId, data);
		}
	}
}
