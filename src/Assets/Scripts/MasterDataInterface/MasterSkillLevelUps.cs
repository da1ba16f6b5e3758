/*
 * Skill level-up master keyed by skillLevelId; it turns each row's text fields into integers and
 * copies the timestamps as they are.
 */
using UnityEngine;

[System.Serializable]
public class MasterSkillLevelUps : MasterDataBase<MasterSkillLevelUpData, WebClient.Struct.SkillLevelUpData, int>
{
	public override string file_name { get { return "kP3sVq8ZcW2e"; } }
	public override string master_name { get { return "masterSkillLevelUp"; } }

	protected override void ConvertData(WebClient.Struct.SkillLevelUpData[] in_data)
	{
		// A null array keeps the previous data; otherwise data_ is emptied and rebuilt.
		if (null == in_data) return;

		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterSkillLevelUpData new_data = new MasterSkillLevelUpData();
			// A field whose text does not parse as an integer becomes 0.
			int.TryParse(t_data.skillLevelId, out new_data.skillLevelId);
			int.TryParse(t_data.skillId, out new_data.skillId);
			int.TryParse(t_data.level, out new_data.level);
			int.TryParse(t_data.needReinforcePoint, out new_data.needReinforcePoint);
			int.TryParse(t_data.multiplPoint, out new_data.multiplPoint);
			int.TryParse(t_data.addPoint, out new_data.addPoint);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			// Dictionary.Add throws on a repeated skillLevelId, which stops the conversion with
			// data_ only partly rebuilt. Ids that fail to parse all become 0 and collide in the
			// same way.
			data_.Add(new_data.skillLevelId, new_data);
		}
	}
}

[System.Serializable]
public class MasterSkillLevelUpData
{
	public int skillLevelId;
	public int skillId;
	public int level;
	public int needReinforcePoint;
	public int multiplPoint;
	public int addPoint;
	public string created;
	public string modified;
}
