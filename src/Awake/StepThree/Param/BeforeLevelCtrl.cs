/*
 * Writes the given level, as decimal text, onto its one serialized label; no other state is kept.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepThree.Param{
	public class BeforeLevelCtrl : MonoBehaviour {
		[SerializeField]UILabel _LevelLabel ;

		/// <summary>
		/// パラメータセット
		/// </summary>
		/// <param name="level">Level.</param>
		public void SetParam(int level) {
			this._LevelLabel.text = level.ToString();
		}
	}}
