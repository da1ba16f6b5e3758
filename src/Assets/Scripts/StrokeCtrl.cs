/*
 * Runs a timed stroke minigame. Initialize stores two callbacks and calls Restart, which stops any
 * running timer, zeroes the tap count, shows the touch area and starts a coroutine. A non-null
 * timer_ marks a round in progress. Three taps within five seconds end the round with the success
 * callback; running out of time first hides the area and calls the half callback. The event logo
 * methods only pass through to QuestEventLogo.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// なでなで(キャラクターを撫でる全画面タッチ)とイベントロゴ
	/// 制限時間内に規定回数なでると成功、時間切れは半分の成功
	/// </summary>
	public class StrokeCtrl : MonoBehaviour
	{
		private const int		kSuccessCount	= 3;		// 成功になるなでる回数
		private const float		kTimeLimit		= 5.0f;		// 制限時間(秒)

		[SerializeField]
		private GameObject				touch_area_;		// なでる範囲(ボタンのイベントは Stroke)
		[SerializeField]
		private Quest.QuestEventLogo	event_logo_;

		private CharaController		target_;
		private Action				half_event_;
		private Action				success_event_;
		private int					count_;
		private Coroutine			timer_;

		/// <summary>
		/// なでる相手
		/// </summary>
		public void SetTarget( CharaController target )
		{
			target_ = target;
		}

		/// <summary>
		/// なでるのを始める(時間切れで in_half_event、規定回数で in_success_event)
		/// </summary>
		public void Initialize( Action in_half_event, Action in_success_event )
		{
			half_event_ = in_half_event;
			success_event_ = in_success_event;
			Restart();
		}

		/// <summary>
		/// 回数と制限時間を戻してもう一度始める
		/// </summary>
		public void Restart()
		{
			// Stopping a previous coroutine first keeps only one timer running.
			End();
			count_ = 0;
			touch_area_.SetActive( true );
			timer_ = StartCoroutine( TimerCoroutine() );
		}

		/// <summary>
		/// なでるのを終える
		/// </summary>
		public void End()
		{
			if( timer_ != null )
			{
				StopCoroutine( timer_ );
				timer_ = null;
			}
			touch_area_.SetActive( false );
		}

		/// <summary>
		/// イベントロゴを出す(出し終わったら end_event)
		/// </summary>
		public void ShowEventLogo( Quest.QuestEventLogo.EventType type, Action end_event )
		{
			event_logo_.gameObject.SetActive( true );
			event_logo_.Show( type, end_event );
		}

		public void HideEventLogo()
		{
			event_logo_.Hide();
		}

		/// <summary>
		/// なでる範囲のタップ
		/// </summary>
		public void Stroke()
		{
			// Taps outside a round are ignored, so success cannot fire after a timeout or twice.
			if( timer_ == null )
			{
				return;
			}
			++count_;
			if( count_ >= kSuccessCount )
			{
				// The timer stops before the callback, so the half callback cannot follow a
				// success.
				End();
				success_event_();
			}
		}

		private IEnumerator TimerCoroutine()
		{
			yield return new WaitForSeconds( kTimeLimit );
			// Cleared before the callback so later Stroke taps are ignored.
			timer_ = null;
			touch_area_.SetActive( false );
			half_event_();
		}
	}
}
