/*
 * Lets the player pick a count from 1 to a maximum with a slider, plus two buttons that jump to
 * either end, and exposes the pick as NowNum.
 */
using UnityEngine;

namespace PowerUp
{
	public class FieldCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _NumLabel;

		[SerializeField]
		private NumBaseCtrl _MinNumBase;

		[SerializeField]
		private NumBaseCtrl _MaxNumBase;

		[SerializeField]
		private SliderCtrl _Slider;
		#endregion

		private int _maxNum;
		private int _nowNum;

		public int NowNum { get { return _nowNum; } }

		/// <summary>
		/// Sets the maximum and moves the slider to its left end, so the count starts at 1.
		/// </summary>
		public void Initialize(int maxNum) {
			_nowNum = 1;
			_maxNum = maxNum;
			_NumLabel.text = "1";
			_Slider.MinValue();
			_MaxNumBase.SetParam(maxNum);
			_MinNumBase.SetParam(1);
		}

		void Update() {
			if (_MinNumBase.isPush) {
				_nowNum = 1;
				_Slider.MinValue();
				_MinNumBase.isPush = false;
			}
			if (_MaxNumBase.isPush) {
				_nowNum = _maxNum;
				_Slider.MaxValue();
				_MaxNumBase.isPush = false;
			}
			// Every frame the count is recomputed from the slider and truncated: max 10 and slider
			// 0.35 give 3; slider 0 gives 0, which is then clamped up to 1.
			_nowNum = (int)(_maxNum * _Slider.GetParam());
			if (_nowNum < 1) {
				_nowNum = 1;
			}
			if (_nowNum > _maxNum) {
				_nowNum = _maxNum;
			}
			_NumLabel.text = _nowNum.ToString();
		}
	}
}
