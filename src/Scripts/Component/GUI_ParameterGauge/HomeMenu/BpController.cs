/*
 * Connects the inherited value and recovery-time handlers to the shared user parameters' BP events
 * in OnEnable and removes them in OnDisable, so a disabled BP display gets no updates.
 */
using UnityEngine;

namespace HomeMenu
{
	public class BPController : UserGaugeParameterBase
	{

		#region initialize
		private void OnEnable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.BPUpdateEvent += _updateValue;
			// 復活時間を更新
			GameSystem.instance.user_parameter_.BPRecoverTimeUpdateEvent += _updateRecoverTime;
		}
		private void OnDisable()
		{
			// プレイヤー情報取得
			GameSystem.instance.user_parameter_.BPUpdateEvent -= _updateValue;
			// 復活時間を更新
			GameSystem.instance.user_parameter_.BPRecoverTimeUpdateEvent -= _updateRecoverTime;
		}
		#endregion
	}
}
