/*
 * Shows progress as "current/max" with a slider and counts down a time limit in Update. When the
 * limit is zero or less, or runs out, the timer label is hidden and the component disables itself
 * so that Update stops running.
 */
using UnityEngine;

namespace Mission{
public class MissionProgress : MonoBehaviour{
	[SerializeField]
	private UILabel		counter_text_;

	[SerializeField]
	private UILabel		timer_text_;

	[SerializeField]
	private UISlider	slider_;

	private float		timer_;

	public void setProgress( int in_current, int in_max, int in_timer ){
		counter_text_.text = in_current + "/" + in_max;
		slider_.value = (float)in_current / (float)in_max;

		if( in_timer <= 0 ){
			timer_text_.gameObject.SetActive( false );
			this.enabled = false;
		}else{
			timer_text_.gameObject.SetActive( true );
			this.enabled = true;
			timer_ = in_timer;
			_setTimeText( (int)timer_ );
		}
	}

	void Update(){
		timer_ -= Time.deltaTime;
		if( timer_ <= 0 ){
			timer_text_.gameObject.SetActive( false );
			this.enabled = false;
		}else{
			_setTimeText( (int)timer_ );
		}
	}

	private void _setTimeText( int in_timer ){
		// For example, 3725 seconds shows hours, minutes and seconds without zero padding as
		// 1:2:5; a span of a day or more shows only the whole days, so 90000 seconds shows 1.
		System.TimeSpan t = new System.TimeSpan( 0, 0, in_timer );
		if( t.Days <= 0 ){
			timer_text_.text = "あと " + t.Hours + ":" + t.Minutes + ":" + t.Seconds;
		}else{
			timer_text_.text = "あと " + t.Days + "日";
		}
	}
}

}
