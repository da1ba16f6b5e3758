/*
 * Builds MasterBattleMessageData records keyed by msgId from the server's string rows, and exposes
 * all of them for iteration.
 */
using System.Collections;
using System.Collections.Generic;
using WebClient.Struct;
using System;

[Serializable]
public class MasterBattleMessages : MasterDataBase<MasterBattleMessageData, BattleMessageData, int>
{
	public override string file_name
	{
		get
		{
			return "4ziAExPuBjBX";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterBattleMessage";
		}
	}
	
	protected override void ConvertData(BattleMessageData[] in_data)
	{
		// Null input leaves existing entries untouched.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (BattleMessageData tmp in in_data)
		{
			MasterBattleMessageData data = new MasterBattleMessageData();
			// Unparseable numbers become 0; time is parsed as a float using the current culture's
			// number format.
			int.TryParse(tmp.msgId, out data.msgId);
			data.message = tmp.message;
			int.TryParse(tmp.characterId, out data.characterId);
			int.TryParse(tmp.action, out data.action);
			int.TryParse(tmp.value, out data.value);
			data.file = tmp.file;
			float.TryParse(tmp.time, out data.time);
			int.TryParse(tmp.deleted, out data.deleted);
			data.created = tmp.created;
			data.modified = tmp.modified;

			data_.Add(data.msgId, data);
		}
	}

	/// <summary>
	/// Lets callers scan every loaded message, since the store is otherwise reached only by msgId.
	/// </summary>
	public IEnumerable<MasterBattleMessageData> GetValues()
	{
		return data_.Values;
	}
}
