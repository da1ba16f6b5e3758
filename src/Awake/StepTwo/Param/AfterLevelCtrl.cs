/*
 * Displays a level and, beside it, the level gain passed in by the caller.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepTwo.Param{
	public class AfterLevelCtrl : MonoBehaviour {
		[SerializeField]UILabel _LevelLabel ;
		[SerializeField]UILabel _DiffLevelLabel ;

		/// <summary>
		/// パラメータセット
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="diffLevel">Diff level.</param>
		public void SetParam(int level, int diffLevel) {
			this._LevelLabel.text = level.ToString();
			// The gain text ends in a ▲ mark, so a diffLevel of 3 shows as "3▲".
			this._DiffLevelLabel.text = diffLevel.ToString() + "▲";
		}
	}
}
