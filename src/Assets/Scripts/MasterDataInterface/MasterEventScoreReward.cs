/*
 * Converts event score-reward rows into lists grouped by scoreRewardId, so one key maps to every
 * rank and threshold row that shares that id. Rows are first collected into
 * EventScoreRewardDataContainer groups, then each group is added to the store in the order its id
 * first appeared.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MasterEventScoreReward : MasterDataBase<List<MasterEventScoreRewardData>, WebClient.Struct.MasterEventScoreRewards, int>
{
	public override string file_name { get { return "WsTuTGRYHgLG"; } }
	public override string master_name { get { return "masterEventScoreReward"; } }

	protected override void ConvertData(WebClient.Struct.MasterEventScoreRewards[] in_data)
	{
		if (null == in_data) return;

		// Grouping happens in this temporary list, and data_ receives each key only once, with its
		// complete list, after all rows are read.
		List<EventScoreRewardDataContainer> container = new List<EventScoreRewardDataContainer>();
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterEventScoreRewardData new_data = new MasterEventScoreRewardData();
			int.TryParse(t_data.scoreRewardId, out new_data.scoreRewardId);
			int.TryParse(t_data.classRank, out new_data.classRank); // 対象ランク
			int.TryParse(t_data.limitValue, out new_data.limitValue);
			int.TryParse(t_data.rewardId, out new_data.rewardId);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			bool isAdded = false;
			// Searches for an existing group with the same id; a group is only created when none
			// matches, so at most one matches and rows join it in input order. Example: ids 3, 5,
			// 3 give group 3 holding rows one and three and group 5 holding row two.
			for (int i = 0; i < container.Count; i++)
			{
				if (container[i].key == new_data.scoreRewardId)
				{
					container[i].value.Add(new_data);
					isAdded = true;
				}
			}

			if (isAdded == false)
			{
				container.Add(_convertToRewardDataContainer(new_data));
			}	
		}

		foreach (var item in container)
		{
			// Keys are unique after grouping, so this Add never meets a duplicate.
			data_.Add(item.key, item.value);
		}
	}

	/// <summary>
	/// Starts a new group keyed by the row's scoreRewardId and holding just that row.
	/// </summary>
	private EventScoreRewardDataContainer _convertToRewardDataContainer(MasterEventScoreRewardData in_data)
	{
		EventScoreRewardDataContainer container = new EventScoreRewardDataContainer();
		container.key = in_data.scoreRewardId;
		container.value = new List<MasterEventScoreRewardData>();
		container.value.Add(in_data);

		return container;
	}

}

[System.Serializable]
public class EventScoreRewardDataContainer
{
	public int key;
	public List<MasterEventScoreRewardData> value;
}

[System.Serializable]
public class MasterEventScoreRewardData
{
	public int scoreRewardId; 		// 報酬ID
	public int classRank; 			// 対象ランク 
	public int limitValue; 				// 条件値
	public int rewardId;				// 報酬ID

	public string created;
	public string modified;
}
