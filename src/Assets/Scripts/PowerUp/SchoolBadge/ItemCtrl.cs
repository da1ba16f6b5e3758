/*
 * Activates the item display and shows its count as "×" followed by the number.
 */
using UnityEngine;

namespace PowerUp
{
	public class ItemCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _Num;
		#endregion

		public void SetParam(int num) {
			gameObject.SetActive(true);
			_Num.text = "×" + num;
		}
	}
}
