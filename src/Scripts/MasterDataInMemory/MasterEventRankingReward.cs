/*
 * Turns raw event ranking reward records into typed rows and groups them by rankingRewardId, so
 * each key maps to a list of rows. Numeric fields are parsed from strings with Int32.TryParse,
 * which gives 0 for bad text. Grouping happens in a temporary list of EventRewardDataContainer
 * pairs. A pair is created by _convertToRewardDataContainer when an id first appears. All pairs
 * are copied into data_ after the input has been read.
 */
using System;
using System.Collections.Generic;

using WebClient.Struct;

[Serializable]
public class MasterEventRankingReward : MasterDataBase<List<MasterEventRankingRewardData>, MasterEventRankingRewards ,int> {

    public override string file_name { get { return "GsSuTGWRHWLP"; } }
    public override string master_name { get { return "masterEventRankingReward"; } }

    protected override void ConvertData(MasterEventRankingRewards[] in_data)
    {

		// A null array returns before Clear, so a previously loaded table is left intact.
		if (in_data == null)
			return;
		
		List<EventRewardDataContainer> data_container = new List<EventRewardDataContainer> ();
		
		data_.Clear();
		
		foreach(var data in in_data) {
			
			MasterEventRankingRewardData result = new MasterEventRankingRewardData();
			Int32.TryParse(data.rankingRewardId, out result.rankingRewardId);
			Int32.TryParse(data.classRank, out result.classRank);
			Int32.TryParse(data.limitValue, out result.limitValue);
			Int32.TryParse(data.rewardId, out result.rewardId);
			result.created = data.created;
			result.modified = data.modified;

			bool is_exist = false;
			
			// A container is only added when no key matches, so at most one can match. Example:
			// rankingRewardIds 7, 7, 9 give 7 -> [first, second] and 9 -> [third], with rows kept
			// in input order.
			for (int i = 0; i < data_container.Count; i++) {
				
				if(data_container[i].key == result.rankingRewardId){
					
					data_container[i].value.Add(result);
					is_exist = true;
				}
			}
			
			if (!is_exist) {
				
				data_container.Add(_convertToRewardDataContainer(result));
			}

		}
		
		// Copying only after grouping adds each rankingRewardId to data_ once, with its full list.
		foreach (var data in data_container)
		{
			data_.Add(data.key, data.value);
		}
    }

	/// <summary>
	/// Opens a group keyed by the row's rankingRewardId, with a list holding only this row.
	/// </summary>
	private EventRewardDataContainer _convertToRewardDataContainer(MasterEventRankingRewardData in_data){

		EventRewardDataContainer container = new EventRewardDataContainer();
		container.key = in_data.rankingRewardId;
		container.value = new List<MasterEventRankingRewardData>();
		container.value.Add(in_data);
		
		return container;
	}
}

/// <summary>
/// A key and list pair used only while ConvertData groups rows. Its key and list are what end up in
/// data_.
/// </summary>
[Serializable]
public class EventRewardDataContainer
{
	public int key;
	public List<MasterEventRankingRewardData> value;
}

[Serializable]
public class MasterEventRankingRewardData{
	public int rankingRewardId;
	public int classRank;
	public int limitValue;
	public int rewardId;
	public string created;
	public string modified;
}
