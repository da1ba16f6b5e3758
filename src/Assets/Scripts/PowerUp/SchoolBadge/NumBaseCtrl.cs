/*
 * Shows a number beside an arrow button and records a press in isPush. The owner polls and clears
 * isPush, as FieldCtrl does.
 */
using UnityEngine;

namespace PowerUp
{
	public class NumBaseCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _NumLabel;

		[SerializeField]
		private UIButton _Arrow;
		#endregion

		public bool isPush {
			set { is_push = value; }
			get { return is_push; }
		}
		private bool is_push;

		public void SetParam(int num) {
			_NumLabel.text = num.ToString();

			// EventDelegate.Set replaces any earlier click handler, so repeated SetParam calls
			// leave a single handler.
			EventDelegate.Set(_Arrow.onClick, () => {
				is_push = true;
			});
		}
	}
}
