/*
 * Fills a skill row's labels from the master skill table, or shows placeholder text with the level
 * labels hidden when the id or level is zero or negative.
 */
using UnityEngine;

namespace TrainingSelect_PowerUp {
	public class ButtomUISkillCtrl : MonoBehaviour {
		#region staticParam
		#endregion

		#region const params
		#endregion

		#region serializeFields
		[SerializeField] private UILabel _SkillName;
		[SerializeField] private UILabel _nowLevel;
		[SerializeField] private UILabel _maxLevel;
		#endregion

		#region public params
		#endregion

		#region private params
		#endregion

		#region MonoBehaviour Functions
		#endregion

		#region public Functions
		public void SetParam(int in_skillId, int in_level) {
			if(in_skillId <= 0 || in_level <= 0) {
				_SkillName.text = "なし";
				_nowLevel.gameObject.SetActive(false);
				if(_maxLevel != null) {
					_maxLevel.gameObject.SetActive(false);
				}
				return;
			}
			gameObject.SetActive(true);
			var data = GameSystem.instance.master_data_service.masterSkills[in_skillId];
			_SkillName.text = data.skillName;
			_nowLevel.text = in_level.ToString();
			if(_maxLevel != null) {
				// The maximum shown is 10 for every skill; _maxLevel is optional and skipped when
				// unassigned.
				_maxLevel.text = 10.ToString();
			}
		}
		/// <summary>
		/// Lets callers overwrite the level text and colour that SetParam set.
		/// </summary>
		public void SetNowLevelText(string in_text)
		{
			_nowLevel.text = in_text;
		}
		public void SetNowLevelColor(Color in_color)
		{
			_nowLevel.color = in_color;
		}
		#endregion
	}
}
