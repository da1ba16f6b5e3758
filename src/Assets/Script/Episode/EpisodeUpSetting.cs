/*
 * Shows a skill's name and description from the master skill table, either as a newly unlocked
 * skill or as a before-and-after level-up view.
 */
using UnityEngine;

public class EpisodeUpSetting : MonoBehaviour {

	// 開放時の情報
	[SerializeField]
	private UILabel openSkilName;
	[SerializeField]
	private UILabel openSkilDescription;

	// LvUp時の情報
	[SerializeField]
	private UILabel levelUpSkilName;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel levelUpSkilDescription;

	[SerializeField]
	private UILabel levelUpAfterSkilName;
	[SerializeField]
	private UILabel levelUpAfterSkilDescription;
	[SerializeField]
	private UILabel levelAfterLabel;

	public void OpenSetting(int skillId) {
		// The skill id is used directly as the key into masterSkills.
		MasterSkillData skillData = GameSystem.instance.master_data_service.masterSkills[skillId];
		openSkilName.text = skillData.skillName;
		openSkilDescription.text = skillData.description;
	}

	public void LevelUpSetting(int skillId, int skilLevel) {
		MasterSkillData skillData = GameSystem.instance.master_data_service.masterSkills[skillId];
		levelUpSkilName.text = skillData.skillName;
		// Before and after use the same master record, so only the levels differ; for example, a
		// skilLevel of 3 shows 2 before and 3 after.
		levelLabel.text = (skilLevel - 1).ToString();
		levelUpSkilDescription.text = skillData.description;
		levelUpAfterSkilName.text = skillData.skillName;
		levelUpAfterSkilDescription.text = skillData.description;
		levelAfterLabel.text = skilLevel.ToString();
	}
}
