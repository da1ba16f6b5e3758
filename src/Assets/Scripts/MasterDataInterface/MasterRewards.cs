/*
 * Reward master that groups its rows into one list per reward id, so the indexer returns every row
 * for that id, or null when there are none.
 */
using UnityEngine;
using System.Collections.Generic;
using Master;

/// <summary>
/// 報酬マスター、報酬IDごとに報酬のリストを返す
/// </summary>
[System.Serializable]
public class MasterRewards : MasterDataBase<List<MasterRewardData>, WebClient.Struct.RewardData, int>
{
	public override string file_name { get { return "Wr8cXn3TbQ6a"; } }
	public override string master_name { get { return "masterReward"; } }

	protected override void ConvertData(WebClient.Struct.RewardData[] in_data)
	{
		// A null array leaves the previous data in place; any other array rebuilds data_ from
		// scratch.
		if (null == in_data) return;

		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterRewardData new_data = new MasterRewardData();
			// Each TryParse writes 0 into its field when the text is not a valid integer.
			int.TryParse(t_data.rewardId, out new_data.rewardId);
			int.TryParse(t_data.rewardNo, out new_data.rewardNo);
			int.TryParse(t_data.messageId, out new_data.messageId);
			int.TryParse(t_data.type, out new_data.type);
			int.TryParse(t_data.itemId, out new_data.itemId);
			int.TryParse(t_data.cnt, out new_data.cnt);
			new_data.limitDatetime = t_data.limitDatetime;
			int.TryParse(t_data.periodTime, out new_data.periodTime);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			// Rows keep their input order within a group. For example, two rows with rewardId "3"
			// give key 3 with a list of two. Rows whose id does not parse all go under key 0.
			List<MasterRewardData> list;
			if (data_.TryGetValue(new_data.rewardId, out list) == false)
			{
				list = new List<MasterRewardData>();
				data_.Add(new_data.rewardId, list);
			}
			list.Add(new_data);
		}
	}
}

namespace Master
{
	[System.Serializable]
	public class MasterRewardData
	{
		public int rewardId;
		public int rewardNo;
		public int messageId;
		public int type;
		public int itemId;
		public int cnt;
		public string limitDatetime;
		public int periodTime;
		public string created;
		public string modified;
	}
}
