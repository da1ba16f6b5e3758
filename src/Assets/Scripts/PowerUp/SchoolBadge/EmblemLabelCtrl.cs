/*
 * Shows a before value, an after value and their difference in three labels.
 */
using UnityEngine;

namespace PowerUp
{
	public class EmblemLabelCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _BeforeLabel;

		[SerializeField]
		private UILabel _AfterLabel;

		[SerializeField]
		private UILabel _DiffLabel;
		#endregion

		public void SetParam(int before, int after) {
			_BeforeLabel.text = before.ToString();
			_AfterLabel.text = after.ToString();
			// The difference is after minus before in parentheses: before 3 and after 5 give
			// "(2)", and a drop gives a negative value such as "(-2)".
			_DiffLabel.text = "(" + (after -  before).ToString() + ")";
		}
	}
}
