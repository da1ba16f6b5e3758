/*
 * Converts quest adventure rows into records keyed by integer advId. The script text and
 * timestamps are copied as strings, and the four numeric columns first to fourth are parsed with
 * TryParse, so invalid values become 0.
 */
using UnityEngine;

[System.Serializable]
public class MasterQuestAdvs : MasterDataBase<MasterQuestAdvData, WebClient.Struct.QuestAdvData, int>
{
	public override string file_name { get { return "CTcrd7G8Dd5f"; } }
	public override string master_name { get { return "masterQuestAdv"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestAdvData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestAdvData new_data = new MasterQuestAdvData();
			int.TryParse(t_data.advId, out new_data.advId);
			int.TryParse(t_data.characterId, out new_data.characterId);
			new_data.script = t_data.script;
			int.TryParse(t_data.first, out new_data.first);
			int.TryParse(t_data.second, out new_data.second);
			int.TryParse(t_data.third, out new_data.third);
			int.TryParse(t_data.fourth, out new_data.fourth);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// Keyed by advId alone, so a repeated advId makes Add throw, and the remaining rows
			// are not loaded.
			data_.Add(new_data.advId, new_data);
		}
	}
}

[System.Serializable]
public class MasterQuestAdvData
{
	public int advId; 			// 表情ID
	public int characterId;  	// 体ID
	public string script; 		// シナリオ
	public int first;
	public int second;
	public int third;
	public int fourth;
	
	public string created;
	public string modified;
}
