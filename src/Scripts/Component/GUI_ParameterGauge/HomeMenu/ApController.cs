/*
 * Connects the inherited value and recovery-time handlers to the shared user parameters' AP events
 * in OnEnable and removes them in OnDisable, so a disabled AP display gets no updates.
 */
using UnityEngine;

namespace HomeMenu
{
	public class APController : UserGaugeParameterBase
	{

		#region initialize
		private void OnEnable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.APUpdateEvent += _updateValue;
			// 復活時間を更新
			GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent += _updateRecoverTime;
		}
		private void OnDisable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.APUpdateEvent -= _updateValue;
			// 復活時間を更新
			GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent -= _updateRecoverTime;
		}

		#endregion
	}
}
