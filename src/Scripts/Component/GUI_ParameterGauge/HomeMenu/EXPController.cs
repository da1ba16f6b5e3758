/*
 * Shows the player level, and while enabled listens to the EXP update event to show progress as a
 * whole-number percentage and update the inherited gauge. setLevel is called separately, because
 * the event carries only the current and max values.
 */
using System;
using UnityEngine;

namespace HomeMenu
{
	public class EXPController : UserGaugeParameterBase
	{
		#region SerializeField
		// 現在の値[メインUI]
		[SerializeField]
		UILabel level_text_;

		// 現在の値[メインUI]
		[SerializeField]
		UILabel percent_text_;

		#endregion

		public void setLevel(int in_level)
		{
			level_text_.text = in_level.ToString();
		}

		#region private method
		// 現在の値
		private void _updateExpValue(int in_current, int in_max)
		{
			// Float division gives these results. current 30 with max 120 shows 25. Values at or
			// above 100 show 100, and so does 5/0, which is infinity. 0/0 is NaN and shows "-".
			// Other values are cut down, so 99.9 shows 99.
			float num = Convert.ToSingle(in_current) / Convert.ToSingle (in_max);
			float per = (num * 100.0f);

			string text = string.Empty;
			if(per >= 100.0f) {
				text = "100";
			} else if(float.IsNaN(per) == true) {
				text = "-";
			} else {
				text = ((int)per).ToString();
			}

			percent_text_.text = text;
			_updateGauge (in_current, in_max);
		}
		
		#endregion

		#region initialize
		private void OnEnable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.EXUpdateEvent += _updateExpValue;
		}
		private void OnDisable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.EXUpdateEvent -= _updateExpValue;
		}

		#endregion
	}
}
