/*
 * Converts quest type rows into records keyed by type, each naming a stage number and a validity
 * window kept as unparsed strings.
 */
using UnityEngine;

[System.Serializable]
public class MasterQuestTypes : MasterDataBase<MasterQuestTypeData, WebClient.Struct.QuestTypeData, int>
{
	public override string file_name { get { return "w83v8f7Qr8wc"; } }
	public override string master_name { get { return "masterQuestType"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestTypeData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestTypeData new_data = new MasterQuestTypeData();
			// A type that fails to parse becomes 0, and the record is stored under key 0.
			int.TryParse(t_data.type, out new_data.type);
			int.TryParse(t_data.questStageId, out new_data.questStageId);
			new_data.startDatatime = t_data.startDatatime;
			new_data.endDatatime = t_data.endDatatime;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// Keyed by type alone, so each type maps to exactly one stage; a repeated type makes
			// Add throw.
			data_.Add(new_data.type, new_data);
		}
	}
}

[System.Serializable]
public class MasterQuestTypeData
{
	public int type;
	public int questStageId; 	// ステージ番号
	public string startDatatime;	// 有効期間　開始
	public string endDatatime;		// 有効期間　終了
	public string created;
	public string modified;
}
