/*
 * Plays a UI panel's enter and exit animation by running an optional local-move tween and an
 * optional alpha tween together, then calls a callback once both are done. showUI and hideUI clear
 * two finish flags, start each tween forward or in reverse, and start a coroutine that polls the
 * flags each frame. showUI records the starting position and alpha, which ResetUI writes back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace Common
{
	// UIに入ってきて出るまでの動きをする
	public class MenuUIBase : MonoBehaviour
	{
		[SerializeField]
		private LeanTweenMoveLocal move_;
		[SerializeField]
		private TweenAlpha alpha_;

		/// <summary>
		/// Until showUI runs these stay zero, so ResetUI would apply zero.
		/// </summary>
		private Vector3 init_pos_ = Vector3.zero;
		private float init_alpha_;
		private EventDelegate alpha_event_delegate_;
		private bool move_finish_;
		private bool alpha_finish_;

		///-------------------------------------------
		///	UIを表示する
		/// <param name="in_on_complete">終了後のコールバック</param>
		public virtual void showUI( Action in_on_complete = null )
		{
			// Activated first, since a coroutine cannot be started on an inactive GameObject.
			gameObject.SetActive( true );
			// Clearing the flags makes _wait wait for this run's tweens rather than seeing a
			// previous run's finish.
			move_finish_ = false;
			alpha_finish_ = false;
			if( move_ != null )
			{
				init_pos_ = move_.transform.localPosition;
				move_.play( () => { move_finish_ = true; } );
			}
			if( alpha_ != null )
			{
				init_alpha_ = alpha_.value;
				_addAlphaFinishEvent();
				alpha_.PlayForward();
			}
			if( in_on_complete != null )
			{
				StartCoroutine( _wait( in_on_complete ) );
			}
		}

		///-------------------------------------------
		///	UIを非表示にする
		/// <param name="in_on_complete">終了後のコールバック</param>
		public virtual void hideUI( Action in_on_complete = null )
		{
			move_finish_ = false;
			alpha_finish_ = false;
			if( move_ != null )
			{
				move_.reversePlay( () => { move_finish_ = true; } );
			}
			if( alpha_ != null )
			{
				_addAlphaFinishEvent();
				alpha_.PlayReverse();
			}
			if( in_on_complete != null )
			{
				StartCoroutine( _wait( in_on_complete ) );
			}
		}

		///-------------------------------------------
		///	UIをリセットする
		public void ResetUI()
		{
			if( move_ != null )
			{
				move_.transform.localPosition = init_pos_;
			}
			if( alpha_ != null )
			{
				alpha_.value = init_alpha_;
			}
		}

		///-------------------------------------------
		///	UIのアルファを変化させる終了イベント追加
		private void _addAlphaFinishEvent()
		{
			// Kept in a field so _finishAlphaFinishEvent can remove this exact delegate, making it
			// fire once per show or hide.
			alpha_event_delegate_ = new EventDelegate( this, "_finishAlphaFinishEvent" );
			alpha_.AddOnFinished( alpha_event_delegate_ );
		}

		///-------------------------------------------
		///	UIのアルファを変化させる終了イベント後
		private void _finishAlphaFinishEvent()
		{
			alpha_finish_ = true;
			alpha_.RemoveOnFinished( alpha_event_delegate_ );
			alpha_event_delegate_ = null;
		}

		///-------------------------------------------
		///	動きが終わるまで待機
		private IEnumerator _wait( Action in_on_complete )
		{
			while( true )
			{
				// A missing tween counts as finished; with neither tween the callback runs
				// immediately.
				if( move_ == null )	move_finish_ = true;
				if( alpha_ == null )alpha_finish_ = true;
				if( move_finish_ && alpha_finish_  )
				{
					in_on_complete();
					break;
				}
				yield return null;
			}
			yield break;
		}
	}
}
