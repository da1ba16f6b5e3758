/*
 * Runs an action once after a press is held for _HoldTime seconds; releasing earlier cancels it.
 */
using System;
using UnityEngine;

/// <summary>
/// 長押しを検出して登録された処理を呼ぶ(NGUI の OnPress を受ける)
/// </summary>
public class LongTap : MonoBehaviour
{
	// 長押しと判定するまでの時間(秒)
	[SerializeField]
	private float _HoldTime = 0.5f;

	private Action hold_press_action_;
	private bool is_press_ = false;
	private float press_time_ = 0.0f;

	public void SetActionHoldPress( Action in_action )
	{
		hold_press_action_ = in_action;
	}

	private void OnPress( bool is_pressed )
	{
		// NGUI calls this on press and on release, and both restart the timer.
		is_press_ = is_pressed;
		press_time_ = 0.0f;
	}

	private void Update()
	{
		if( !is_press_ )
		{
			return;
		}
		press_time_ += Time.deltaTime;
		if( press_time_ >= _HoldTime )
		{
			// Cleared before the action, so it fires once per press.
			is_press_ = false;
			if( hold_press_action_ != null ) hold_press_action_();
		}
	}
}
