/*
 * Shows quest progress as a bar, a percentage label and a pulsing warning label with the remaining
 * percentage. InitializeTurnProgress stores the turn counts and sets the bar directly.
 * UpdateTurnProgress then advances one turn and tweens the bar, so it needs the total set first.
 * ForceUpdateProgress and UpdateProgress set the bar from a percentage instead of from turns.
 */
using UnityEngine;

namespace Quest
{
	public class QuestInfo : MonoBehaviour 
	{
		[SerializeField]
		private GameObject	_Chara;
		[SerializeField]
		private UILabel		_Label;
		[SerializeField]
		private UIProgressBar 	_Bar;
		[SerializeField]
		private UILabel		_WarningLabel;

		[SerializeField]
		private float		_Duration = 0.8f;



		private int 		counter_;
		
		//現在の値
		private float 		current_;

		public EventDelegate.Callback NextEndEvent { get { return callback_; } set { callback_ = value; } }
		
		private EventDelegate.Callback	callback_;

		private int total_turn_=0;
		private int current_turn_=0;

		public void InitializeTurnProgress(int current_turn, int set_turn)
		{
			total_turn_ = set_turn;
			current_turn_ = current_turn;

			// For example, 3 of 10 turns gives val 0.3, a label of 30%, and a remaining value of
			// Ceil(70) = 70%.
			float val = (float)current_turn_/(float)total_turn_;

			float last = val * 100f;
			float left = 100f - last;
			float round = Mathf.Ceil(left);

			if(round <= 0f)
			{
				round = 0f;
			}
			_WarningLabel.text = string.Format("ゲートボスまであと{0}%", (int)round);
			// Starts a ping-pong alpha loop on every call; nothing here stops it.
			LeanTween.value(_WarningLabel.gameObject, AlphaValueUpdate, 0.4f, 1f, 0.7f).setLoopPingPong();
			_Bar.value = val;
			_Label.text = string.Format("{0}%", (int)last);
		}

		public void UpdateTurnProgress()
		{
			current_turn_++;
			float val = (float)current_turn_/(float)total_turn_;

			// Clamped so that turns past the total still show 100% and 0% remaining.
			if(val >= 1f)
			{
				val = 1f;
			}

			float last = val * 100f;
			float left = 100f - last;
			float round = Mathf.Ceil(left);

			if(round <= 0f)
			{
				round = 0f;
			}
			_WarningLabel.text = string.Format("ゲートボスまであと{0}%", (int)round);
			LeanTween.value(this.gameObject, _Bar.value, val, 0.15f).setOnUpdate(delegate(float value) {
				_Bar.value = value;
			});
			_Label.text = string.Format("{0}%", (int)last);
		}

		public void ForceUpdateProgress(int force)
		{
			// A duration of 0 makes this an immediate jump to the force percentage.
			LTDescr descr = LeanTween.value(this.gameObject, _Bar.value, force/100f, 0f);
			descr.setOnUpdate(delegate(float value) {
				_Bar.value = value;
			});
			
			_Label.text = string.Format("{0}%", force);
		}		
				


		public void UpdateProgress(int step_start, int step_end, int step, int current_step, bool is_tuto)
		{
			if(step == 0) { return; }//ゼロ割回避

			int n = 0;
			if(is_tuto)
			{
				// Tutorial mode uses step_end/step per step, otherwise 100/step_end; both are
				// integer divisions. For example, step_end 3 gives 33 per step, so 2 steps show
				// 66%, and reaching step_end forces 100.
				n = step_end/step;
			}
			else
			{
				n = 100 / step_end;
			}

			int val = (n) * current_step;
			if(step_end <= current_step) 
			{ 
				val = 100;
			} 
			
			_Label.text = string.Format("{0}%", val);

			float last = val;
			float left = 100f - last;
			float round = Mathf.Ceil(left);
			
			if(round <= 0f)
			{
				round = 0f;
			}
			_WarningLabel.text = string.Format("ゲートボスまであと{0}%", (int)round);

			LTDescr descr = LeanTween.value(this.gameObject, _Bar.value, (val)/100f, _Duration);
			descr.setOnUpdate(delegate(float value) {
				_Bar.value = value;
			});
 

		}

		private void AlphaValueUpdate(float val)
		{
			_WarningLabel.alpha = val;
		}

		
		public Vector3 CurrentPos { get { return _Chara.transform.localPosition; } }
		
		public float CurrentVal { get { return current_; } }

		public int Counter { get { return counter_; } }



	}
}
