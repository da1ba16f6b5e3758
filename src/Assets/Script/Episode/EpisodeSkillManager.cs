/*
 * Fills the skill popup: level 1 shows the unlock title and panel, and any other level shows the
 * level-up panel, each filled from the skill id.
 */
using UnityEngine;

public class EpisodeSkillManager : MonoBehaviour {


	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private EpisodeUpSetting openBase;
	[SerializeField]
	private EpisodeUpSetting lvUpBase;

	public void SkillSetting(int skillId, int skillLevel) {
		bool isOpen = skillLevel == 1;
		if (isOpen) {
			titleLabel.text = "解放";
			openBase.OpenSetting(skillId);
			openBase.gameObject.SetActive(true);
		} else {
			titleLabel.text = "レベルアップ";
			lvUpBase.LevelUpSetting(skillId, skillLevel);
			lvUpBase.gameObject.SetActive(true);
		}

	}
}
