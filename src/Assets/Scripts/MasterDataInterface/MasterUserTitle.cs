/*
 * User title master keyed by userTitleId; the title text and both datetime strings are copied
 * without any parsing.
 */
using UnityEngine;

[System.Serializable]
public class MasterUserTitle : MasterDataBase<MasterUserTitleData, WebClient.Struct.UserTitleData, int>
{
	public override string file_name { get { return "Hq7fLw2NxJ5d"; } }
	public override string master_name { get { return "masterUserTitle"; } }

	protected override void ConvertData(WebClient.Struct.UserTitleData[] in_data)
	{
		// A null array keeps the previous data; otherwise data_ is rebuilt from scratch.
		if (null == in_data) return;

		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterUserTitleData new_data = new MasterUserTitleData();
			int.TryParse(t_data.userTitleId, out new_data.userTitleId);
			new_data.userTitleBody = t_data.userTitleBody;
			new_data.registerDatetime = t_data.registerDatetime;
			new_data.modifiedDatetime = t_data.modifiedDatetime;

			// Add throws if two rows share a userTitleId, including ids that both failed to parse
			// and became 0.
			data_.Add(new_data.userTitleId, new_data);
		}
	}
}

[System.Serializable]
public class MasterUserTitleData
{
	public int userTitleId;
	public string userTitleBody;
	public string registerDatetime;
	public string modifiedDatetime;
}
