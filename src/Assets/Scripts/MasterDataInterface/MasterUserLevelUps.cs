/*
 * User level master keyed by userLevel, holding the experience, action point cap, reinforce point
 * and friend cap for each level as integers parsed from text.
 */
using UnityEngine;

[System.Serializable]
public class MasterUserLevelUps : MasterDataBase<MasterUserLevelUpData, WebClient.Struct.UserLevelUpData, int>
{
	public override string file_name { get { return "Yc4mRt9KpV3s"; } }
	public override string master_name { get { return "masterUserLevelUp"; } }

	protected override void ConvertData(WebClient.Struct.UserLevelUpData[] in_data)
	{
		// A null array keeps the previous data; otherwise data_ is cleared and rebuilt.
		if (null == in_data) return;

		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterUserLevelUpData new_data = new MasterUserLevelUpData();
			// A level that does not parse becomes 0, and Add below throws if two rows end up with
			// the same level.
			int.TryParse(t_data.userLevel, out new_data.userLevel);
			int.TryParse(t_data.userExperiencePoint, out new_data.userExperiencePoint);
			int.TryParse(t_data.userActionPointMax, out new_data.userActionPointMax);
			int.TryParse(t_data.needReinforcePoint, out new_data.needReinforcePoint);
			int.TryParse(t_data.userFriendMax, out new_data.userFriendMax);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			data_.Add(new_data.userLevel, new_data);
		}
	}
}

[System.Serializable]
public class MasterUserLevelUpData
{
	public int userLevel;
	public int userExperiencePoint;
	public int userActionPointMax;
	public int needReinforcePoint;
	public int userFriendMax;
	public string created;
	public string modified;
}
