/*
 * Turns RealTimeTimer's elapsed seconds into a remaining count by subscribing to on_change;
 * SetEvent reports the current value at once.
 */
using System;

/// <summary>
/// RealTimeTimer の経過秒数から残り秒数を数え、変わるたびに通知する(0 になると止まる)
/// </summary>
public class RealTimeTimerCountdownEvent
{
	private RealTimeTimer timer_;
	private int time_;
	private Action<int> on_countdown_;

	/// <summary>
	/// タイマーの経過秒数が 0 の時に time 秒残っているとして数える
	/// </summary>
	public void SetEvent(RealTimeTimer timer, int time, Action<int> on_countdown)
	{
		ResetEvent();
		timer_ = timer;
		time_ = time;
		on_countdown_ = on_countdown;
		timer_.on_change += OnChange;
		OnChange(timer_.elapsed_time);
	}

	public void ResetEvent()
	{
		if (timer_ != null)
		{
			timer_.on_change -= OnChange;
		}
		timer_ = null;
		on_countdown_ = null;
	}

	private void OnChange(int elapsed_time)
	{
		// With time 10 and 12 seconds elapsed, the result is 0. At 0 it unsubscribes but still
		// delivers the final 0 through the saved callback.
		int remaining_time = Math.Max(time_ - elapsed_time, 0);
		Action<int> on_countdown = on_countdown_;
		if (remaining_time <= 0)
		{
			ResetEvent();
		}
		if (on_countdown != null)
		{
			on_countdown(remaining_time);
		}
	}
}
