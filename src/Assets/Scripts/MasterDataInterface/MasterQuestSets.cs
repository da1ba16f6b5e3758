/*
 * Converts quest-set rows into battle setup records keyed by questSetId. Each record holds the AP
 * cost, experience, turn count, boss and reward ids, and the background, banner and BGM strings.
 * FindSetData retrieves one record by its set id.
 */
using UnityEngine;

[System.Serializable]
public class MasterQuestSets : MasterDataBase<MasterQuestSetData, WebClient.Struct.QuestSetData, int>
{
	public override string file_name { get { return "UFLwYzUHiX3T"; } }
	public override string master_name { get { return "masterQuestSet"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestSetData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestSetData new_data = new MasterQuestSetData();
			int.TryParse(t_data.questSetId, out new_data.questSetId);
			int.TryParse(t_data.apCost, out new_data.apCost);
			int.TryParse(t_data.experiencePoint, out new_data.experiencePoint);
			int.TryParse(t_data.turnCnt, out new_data.turnCnt);
			int.TryParse(t_data.eventLotteryId, out new_data.eventLotteryId);
			int.TryParse(t_data.bossId, out new_data.bossId);
			int.TryParse(t_data.bossPattern, out new_data.bossPattern);
			int.TryParse(t_data.rewardId, out new_data.rewardId);
			new_data.background = t_data.background;
			new_data.banner = t_data.banner;
			new_data.bgmSheet = t_data.bgmSheet;
			new_data.bgmQue = t_data.bgmQue;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// A repeated questSetId makes Add throw; an unparsable id is stored under 0.
			data_.Add(new_data.questSetId, new_data);
		}
	}

	/// <summary>
	/// セットIDを元に戦闘情報を返します
	/// </summary>
	public MasterQuestSetData FindSetData(int set_id)
	{
		// Goes through the base class indexer rather than TryGetValue, so what an unknown set id
		// yields follows that indexer.
		return this [set_id];
	}
}

[System.Serializable]
public class MasterQuestSetData
{
	public int questSetId;
	public int apCost;
	public int experiencePoint;
	public int turnCnt;
	public int eventLotteryId;
	public int bossId;
	public int bossPattern;
	public int rewardId;	// 初回クリア報酬ID
	public string background;
	public string banner;
	public string bgmSheet;	// BGMのシートID
	public string bgmQue;	// BGMの曲ID
	public string created;
	public string modified;
}
