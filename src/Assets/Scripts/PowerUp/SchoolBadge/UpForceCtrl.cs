/*
 * Shows a skill's name and its percentage increase, both read from master data by skill id.
 */
using UnityEngine;

namespace PowerUp
{
	public class UpForceCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _UpText;

		[SerializeField]
		private UILabel _UpPoint;
		#endregion

		public void SetParam(int skillId) {
			MasterSkills _masterSkills = GameSystem.instance.master_data_service.masterSkills;
			MasterSkillLevelUps _masterSkillLevelUp = GameSystem.instance.master_data_service.masterSkillLevelUps;
			// Both master tables are indexed by the same skillId, so that id must exist in each.
			_UpText.text = _masterSkills[skillId].skillName;
			_UpPoint.text = _masterSkillLevelUp[skillId].multiplPoint + "%アップ";
		}
	}
}
