/*
 * Skill master keyed by skillId. Numeric columns are parsed from text, while the name, description
 * and timestamps are copied unchanged.
 */
using UnityEngine;

[System.Serializable]
public class MasterSkills : MasterDataBase<MasterSkillData, WebClient.Struct.SkillData, int>
{
	public override string file_name { get { return "Tn6yGd4RbX9m"; } }
	public override string master_name { get { return "masterSkill"; } }

	protected override void ConvertData(WebClient.Struct.SkillData[] in_data)
	{
		// A null array keeps the previous data; otherwise data_ is emptied and rebuilt from this
		// array alone.
		if (null == in_data) return;

		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterSkillData new_data = new MasterSkillData();
			// Each TryParse leaves 0 in its field when the text is empty or not an integer, so a
			// row with an unreadable id is stored under 0.
			int.TryParse(t_data.skillId, out new_data.skillId);
			int.TryParse(t_data.type, out new_data.type);
			new_data.skillName = t_data.skillName;
			new_data.description = t_data.description;
			int.TryParse(t_data.distanceJudgement, out new_data.distanceJudgement);
			int.TryParse(t_data.stageJudgement, out new_data.stageJudgement);
			int.TryParse(t_data.targetParameters, out new_data.targetParameters);
			int.TryParse(t_data.timing, out new_data.timing);
			int.TryParse(t_data.action, out new_data.action);
			int.TryParse(t_data.probability, out new_data.probability);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			// Add throws when two rows share a skillId, stopping the conversion with data_ holding
			// only the rows before the repeat.
			data_.Add(new_data.skillId, new_data);
		}
	}
}

[System.Serializable]
public class MasterSkillData
{
	public int skillId;
	public int type;
	public string skillName;
	public string description;
	public int distanceJudgement;
	public int stageJudgement;
	public int targetParameters;
	public int timing;
	public int action;
	public int probability;
	public string created;
	public string modified;
}
