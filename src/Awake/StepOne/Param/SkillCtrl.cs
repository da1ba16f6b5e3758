/*
 * Shows one skill's details on four serialized UI labels; the caller passes every value in a
 * single SetParam call, which overwrites whatever the labels held.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepOne.Param{
	public class SkillCtrl : MonoBehaviour {
		[SerializeField]UILabel _SentenceLabel;
		[SerializeField]UILabel _LevelLabel;
		[SerializeField]UILabel _UpParamLabel;
		[SerializeField]UILabel _UpNum;

		/// <summary>
		/// パラメータセット
		/// </summary>
		/// <param name="sentence">Sentence.</param>
		/// <param name="level">Level.</param>
		/// <param name="upParam">Up parameter.</param>
		/// <param name="upNum">Up number.</param>
		public void SetParam(string sentence,int level,string upParam,int upNum ){
			// Strings go straight to their labels, while level and upNum are printed with
			// int.ToString, so 5 shows as "5".
			this._SentenceLabel.text = sentence;
			this._LevelLabel.text = level.ToString();
			this._UpParamLabel.text = upParam;
			this._UpNum.text = upNum.ToString();
		}
	}
}
