/*
 * Converts daily quest rows into records keyed by stage number, and looks one up by that number.
 * The validity start and end times are kept as strings and are not parsed.
 */
using UnityEngine;

[System.Serializable]
public class MasterQuestDaily : MasterDataBase<MasterQuestDailyData, WebClient.Struct.QuestDailyData, int>
{
	public override string file_name { get { return "sj43efE4eGcB"; } }
	public override string master_name { get { return "masterQuestDaily"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestDailyData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestDailyData new_data = new MasterQuestDailyData();
			int.TryParse(t_data.type, out new_data.type);
			int.TryParse(t_data.week, out new_data.week);
			int.TryParse(t_data.runk, out new_data.runk);
			int.TryParse(t_data.questStageId, out new_data.questStageId);
			new_data.startDatetime = t_data.startDatetime;
			new_data.endDatetime = t_data.endDatetime;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// Keyed by questStageId rather than by type or week, so each stage can have only one
			// daily entry; a repeat makes Add throw.
			data_.Add(new_data.questStageId, new_data);
		}
	}

	/// <summary>
	/// ステージ情報の取得
	/// </summary>
	/// <param name="stage_id">ステージNo</param>
	public MasterQuestDailyData FindStage(int stage_id)
	{
		MasterQuestDailyData find_data;
		// TryGetValue leaves find_data null for an unknown stage, so callers get null instead of
		// an exception.
		data_.TryGetValue(stage_id, out find_data);
		return find_data;
	}
}

[System.Serializable]
public class MasterQuestDailyData
{
	public int type; 			// タイプ
	public int week;  			// 週番号
	public int runk; 			// 40%=1, 30%=2, 30%=3
	public int questStageId; 	// ステージNo
	public string startDatetime; 	// 有効期間　開始
	public string endDatetime;		// 有効期間　終了
	public string created;
	public string modified;
}
