/*
 * Shows a value label with an optional second label for the value after powering up.
 */
using UnityEngine;

namespace TrainingSelect_PowerUp {
	/// <summary>
	/// 能力値ラベル(強化後の値があれば並べて出す)
	/// </summary>
	public class ParamaterCtrl : MonoBehaviour {
		[SerializeField] private UILabel _NowParam;
		[SerializeField] private UILabel _UpperParam;

		/// <summary>
		/// 値をセット(in_upper が 0 未満なら強化後の値は出さない)
		/// </summary>
		public void SetParam(int in_param, int in_upper = -1) {
			_NowParam.text = in_param.ToString();
			// The second label shows for any in_upper of 0 or more, so SetParam(10, 0) shows 10
			// and 0; the default −1 hides it.
			_UpperParam.gameObject.SetActive(in_upper >= 0);
			if(in_upper >= 0) {
				_UpperParam.text = in_upper.ToString();
			}
		}
		public void SetParam(string in_text) {
			_NowParam.text = in_text;
			_UpperParam.gameObject.SetActive(false);
		}
		public void SetColor(Color in_color) {
			_NowParam.color = in_color;
		}
	}
}
