/*
 * Adds a MAX marker to the base gauge drawing: the marker shows once the current value reaches or
 * passes the maximum, then both values go to updateGauge.
 */
namespace TeamEdit
{
public class MeteoGauge : GaugeControllerBase
	{
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject			max_sprite_;

		//-----------------------------------------
		/// <summary>
		/// MAX状態にTransition
		/// </summary>
		/// <param name="in_current">現在のゲージ</param>
		/// <param name="in_max">最大値</param>
		public void setMeteoGauge(int in_current, int in_max) {
			// For example, 100 of 100 or 120 of 100 shows the marker, while 99 of 100 hides it.
			max_sprite_.SetActive((in_current >= in_max));
			updateGauge(in_current, in_max);		//!< ゲージ更新
		}
	}
}
