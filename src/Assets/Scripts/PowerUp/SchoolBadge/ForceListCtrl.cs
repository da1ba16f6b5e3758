/*
 * Turns on the icons for four kinds of force according to integer flags.
 */
using UnityEngine;

namespace PowerUp
{
	public class ForceListCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private GameObject _struggle;

		[SerializeField]
		private GameObject _endurance;

		[SerializeField]
		private GameObject _prana;

		[SerializeField]
		private GameObject _limited;
		#endregion

		/// <summary>
		/// Only a flag of exactly 1 activates its object. Any other value leaves that object as it
		/// was, and nothing is deactivated here.
		/// </summary>
		public void SetParam(int struggleFlg, int enduranceFlg, int pranaFlg, int limitedFlg) {
			if(struggleFlg == 1) {
				_struggle.SetActive(true);
			}
			if(enduranceFlg == 1) {
				_endurance.SetActive(true);
			}
			if(pranaFlg == 1) {
				_prana.SetActive(true);
			}
			if(limitedFlg == 1) {
				_limited.SetActive(true);
			}
		}
	}
}
