/*
 * Converts quest state rows into scoring, rate and correction settings keyed by an eventId and
 * questType pair wrapped in TempData. FindQuestState finds a record by comparing each key's fields
 * in turn rather than by a hashed lookup.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class MasterQuestState : MasterDataBase<MasterQuestStateData, WebClient.Struct.QuestStateData, TempData>
{
	public override string file_name { get { return "JrNH7W4qNaT3"; } }
	public override string master_name { get { return "masterQuestState"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestStateData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestStateData new_data = new MasterQuestStateData();
			int.TryParse(t_data.eventId, out new_data.eventId);
			int.TryParse(t_data.questType, out new_data.questType);
			int.TryParse(t_data.scoreBase, out new_data.scoreBase);
			int.TryParse(t_data.addScore, out new_data.addScore);
			int.TryParse(t_data.attackCorrection, out new_data.attackCorrection);
			int.TryParse(t_data.enduranceCorrection, out new_data.enduranceCorrection);
			int.TryParse(t_data.rate, out new_data.rate);
			int.TryParse(t_data.higeRate, out new_data.higeRate);
			int.TryParse(t_data.rewardRate, out new_data.rewardRate);
			int.TryParse(t_data.rewardHigeRate, out new_data.rewardHigeRate);
			int.TryParse(t_data.scoreRate, out new_data.scoreRate);
			int.TryParse(t_data.scoreHigeRate, out new_data.scoreHigeRate);
			int.TryParse(t_data.czStageId, out new_data.czStageId);	// 地雷の制限ステージ
			int.TryParse(t_data.higeCzStageId, out new_data.higeCzStageId);	// ヒゲの地雷の制限ステージID
			int.TryParse(t_data.czRewardId, out new_data.czRewardId);	// 地雷の制限ドロップ報酬ID
			int.TryParse(t_data.higeCzRewardId, out new_data.higeCzRewardId);	// ヒゲの地雷の制限ドロップ報酬ID
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			// A fresh TempData is made for each row and is compared by reference, so two rows with
			// the same event and quest type never collide in Add, and both are stored.
			TempData key = new TempData(new_data.eventId, new_data.questType);
			data_.Add(key, new_data);
		}
	}
	
	/// <summary>
	/// クエストの設定情報を取得
	/// </summary>
	/// <returns>The quest state.</returns>
	public MasterQuestStateData FindQuestState(int event_id, int quest_type)
	{
		// Returns the value of the first pair whose key fields both match, in enumeration order,
		// or null when none match.
		return this.data_.Where(c => c.Key.eventId == event_id && c.Key.questType == quest_type).Select(c => c.Value).FirstOrDefault();
	}
}

/// <summary>
/// Plain pair used as the dictionary key; it defines no Equals or GetHashCode of its own, so two
/// instances with equal fields are distinct keys.
/// </summary>
public class TempData
{
	public int eventId;
	public int questType;

	public TempData(int event_id, int quest_type)
	{
		this.eventId = event_id;
		this.questType = quest_type;
	}
}
[System.Serializable]
public class MasterQuestStateData
{
	public int eventId;
	public int questType;
	public int scoreBase;
	public int addScore;
	public int attackCorrection;
	public int enduranceCorrection;
	public int rate;
	public int higeRate;
	public int rewardRate;
	public int rewardHigeRate;
	public int scoreRate;
	public int scoreHigeRate;
	public int czStageId;	// 地雷の制限ステージ
	public int higeCzStageId;	// ヒゲの地雷の制限ステージID
	public int czRewardId;	// 地雷の制限ドロップ報酬ID
	public int higeCzRewardId;	// ヒゲの地雷の制限ドロップ報酬ID
	public string created;
	public string modified;
}
