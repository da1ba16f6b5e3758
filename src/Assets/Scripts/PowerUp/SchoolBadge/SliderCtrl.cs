/*
 * Wraps an NGUI slider whose value runs from 0 to 1, setting either end or reading the current
 * value.
 */
using UnityEngine;

namespace PowerUp
{
	public class SliderCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UISlider _Slider;
		#endregion

		public void MaxValue() {
			_Slider.value = 1f;
		}

		public void MinValue() {
			_Slider.value = 0f;
		}

		public float GetParam() {
			return _Slider.value;
		}
	}
}
