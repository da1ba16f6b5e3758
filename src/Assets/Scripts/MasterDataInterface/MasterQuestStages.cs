/*
 * Converts quest stage rows into records keyed by stage number, and answers three queries: one
 * stage by id, all stages of a type, and stages of a type up to a given id. The range query treats
 * stage ids as ordered numbers, so "up to the latest" means no greater than it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MasterQuestStages : MasterDataBase<MasterQuestStageData, WebClient.Struct.QuestStageData, int>
{
	public override string file_name { get { return "XdUS9N3qDaR7"; } }
	public override string master_name { get { return "masterQuestStage"; } }
	
	protected override void ConvertData( WebClient.Struct.QuestStageData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterQuestStageData new_data = new MasterQuestStageData();
			int.TryParse(t_data.questStageId, out new_data.questStageId);
			int.TryParse(t_data.setCnt, out new_data.setCnt);
			int.TryParse(t_data.questSetId, out new_data.questSetId);
			int.TryParse(t_data.bossIdLast, out new_data.bossIdLast);
			int.TryParse(t_data.questSectionId, out new_data.questSectionId);
			int.TryParse(t_data.questSectionNo, out new_data.questSectionNo);
			int.TryParse(t_data.sectionReward, out new_data.sectionReward);
			int.TryParse(t_data.type, out new_data.type);
			new_data.stageAdv = t_data.stageAdv;
			new_data.sectionAdv = t_data.sectionAdv;
			new_data.bossBfAdv = t_data.bossBfAdv;
			new_data.bossAfAdv = t_data.bossAfAdv;
			new_data.subtitle = t_data.subtitle;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// A repeated questStageId makes Add throw; a stage id that does not parse is stored
			// under 0.
			data_.Add(new_data.questStageId, new_data);
		}
	}

	/// <summary>
	/// ステージ情報の取得
	/// </summary>
	/// <param name="stage_id">ステージの番号</param>
	public MasterQuestStageData FindStage(int stage_id)
	{
		MasterQuestStageData find_data = null;
		// An unknown stage id leaves find_data at null, and that null is returned.
		data_.TryGetValue(stage_id, out find_data);
		return find_data;
	}

	/// <summary>
	/// タイプに一致するステージ情報の取得
	/// </summary>
	/// <param name="type">ステージのタイプ</param>
	public List<MasterQuestStageData> FindOpenStages(int type)
	{
		// Builds a new list by scanning every entry; the order follows dictionary enumeration, not
		// stage id, and the list is empty for an unused type.
		return this.data_.Values.Where(c => c.type == type).ToList();
	}

	/// <summary>
	/// 最新のステージまでのステージ情報を取得する
	/// </summary>
	/// <param name="type">ステージのタイプ</param>
	/// <param name="stage_id">最新のステージの番号</param>
	public List<MasterQuestStageData> FindOpenStages(int type, int stage_id)
	{		
		// The bound is inclusive: with type 1 and stage_id 105, type-1 stages with ids such as 101
		// and 105 are returned, while stage 106 and stages of other types are left out.
		return this.data_.Values.Where(c => c.type == type && c.questStageId <= stage_id).ToList();
	}
}

[System.Serializable]
public class MasterQuestStageData
{
	public int questStageId;
	public int setCnt;
	public int questSetId;
	public int bossIdLast;		// 最後のBossのID
	public int questSectionId;
	public int questSectionNo;
	public int sectionReward;
	public int type;
	public string stageAdv;
	public string sectionAdv;
	public string bossBfAdv;
	public string bossAfAdv;
	public string subtitle;
	public string created;
	public string modified;
}
