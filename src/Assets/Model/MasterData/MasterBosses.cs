/*
 * Converts server boss rows into MasterBossData records and declares the names that the
 * MasterDataBase base uses for this table.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterBosses : MasterDataBase<MasterBossData, BossData, int>
{
	public override string file_name
	{
		get
		{
			return "NzYgQ6XkZehW";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterBoss";
		}
	}
	
	protected override void ConvertData(BossData[] in_data)
	{
		// Null input returns before Clear, keeping earlier data.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (BossData tmp in in_data)
		{
			MasterBossData data = new MasterBossData();
			int.TryParse(tmp.bossId, out data.bossId);
			int.TryParse(tmp.characterId, out data.characterId);
			int.TryParse(tmp.costumeId, out data.costumeId);
			int.TryParse(tmp.weaponId, out data.weaponId);
			int.TryParse(tmp.attack, out data.attack);
			int.TryParse(tmp.endurance, out data.endurance);
			int.TryParse(tmp.agility, out data.agility);
			int.TryParse(tmp.fortitude, out data.fortitude);
			int.TryParse(tmp.perception, out data.perception);
			int.TryParse(tmp.prana, out data.prana);
			// The source registerDateTime and modifiedDateTime are copied as strings into the
			// differently cased fields.
			data.registerDatetime = tmp.registerDateTime;
			data.modifiedDatetime = tmp.modifiedDateTime;

			// Keyed by characterId, not bossId, so lookups go by the boss's character.
			data_.Add(data.characterId, data);
		}
	}
}
