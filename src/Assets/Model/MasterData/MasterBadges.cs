/*
 * Turns the server's string-typed badge rows into MasterBaseBadgeData records keyed by
 * masterBaseBadgeId, and declares the file and master names that the MasterDataBase base uses for
 * this table.
 */
using WebClient.Struct;
using System;

[Serializable]
public class MasterBaseBadges : MasterDataBase<MasterBaseBadgeData, BadgeData, int>
{
	public override string file_name
	{
		get
		{
			return "wn3rEWbRkzFW";
		}
	}

	public override string master_name
	{
		get
		{
			return "masterBaseBadge";
		}
	}
	protected override void ConvertData(BadgeData[] in_data)
	{
		// Null input returns before Clear, so entries loaded earlier stay in place.
		if (in_data == null) { return; }

		data_.Clear();
		foreach (BadgeData tmp in in_data)
		{
			MasterBaseBadgeData data = new MasterBaseBadgeData();
			// Each TryParse leaves 0 in the field when the text is not an integer, so a bad row is
			// kept with zeros rather than rejected.
			int.TryParse(tmp.masterBaseBadgeId, out data.masterBaseBadgeId);
			int.TryParse(tmp.characterSchoolId, out data.characterSchoolId);
			int.TryParse(tmp.rarity, out data.rarity);
			int.TryParse(tmp.pointLimit, out data.pointLimit);
			int.TryParse(tmp.struggleFlg, out data.struggleFlg);
			int.TryParse(tmp.enduranceFlg, out data.enduranceFlg);
			// The source field pranaFlg is stored in planaFlg.
			int.TryParse(tmp.pranaFlg, out data.planaFlg);
			int.TryParse(tmp.limitedFlg, out data.limitedFlg);
			data.createTime = tmp.createTime;
			data.updateTime = tmp.updateTime;
			int.TryParse(tmp.deleteFlg, out data.deleteFlg);
			
			data_.Add(data.masterBaseBadgeId, data);
		}
	}
}

/// <summary>
/// Parsed badge row; the times stay as the strings the server sent.
/// </summary>
[Serializable]
public class MasterBaseBadgeData
{
	public int masterBaseBadgeId;
	public int characterSchoolId;
	public int rarity;
	public int pointLimit;
	public int struggleFlg;
	public int enduranceFlg;
	public int planaFlg;
	public int limitedFlg;
	public string createTime;
	public string updateTime;
	public int deleteFlg;
}
