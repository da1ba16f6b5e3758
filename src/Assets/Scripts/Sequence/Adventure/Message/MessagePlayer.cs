/*
 * Plays one line of a MessageData through the MessageObj on the same GameObject. Play cancels any
 * running playback, then starts a coroutine that hands the line and the Parameter settings to
 * MessageObj, opens the window if it is closed, plays the line, waits for it to end, and closes
 * the window. The coroutine handle doubles as the playing flag: it is cleared only when the close
 * finishes or by ForceStop. Awake caches the MessageObj, so it must run before Play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// メッセージデータの1行を同じオブジェクトのメッセージ窓(MessageObj)で再生する(ホーム・クエストなどの会話)
	/// 窓を開いて1行を表示し、送られたら窓を閉じる
	/// </summary>
	[RequireComponent( typeof( MessageObj ) )]
	public class MessagePlayer : MonoBehaviour
	{
		/// <summary>
		/// 再生のしかた
		/// </summary>
		public class Parameter
		{
			public Dictionary<string, CharaController>	character_list_	= new Dictionary<string, CharaController>();	// 口パク・表情をつけるキャラクター
			public float								auto_wait_time_	= 0.5f;		// オートで次へ進むまでの時間
			public bool									is_auto_mode_	= false;	// オートで進む
			public bool									is_screen_skip_	= true;		// 画面のタップで進む
			public bool									is_lip_sync_	= true;		// 口パクする
		}

		private MessageObj	message_obj_;
		private Coroutine	coroutine_;

		/// <summary>
		/// 再生中か(窓を閉じ終わるまで)
		/// </summary>
		public bool is_play
		{
			// Stays true through the closing animation, because coroutine_ is cleared only after
			// the close wait in PlayCoroutine.
			get { return coroutine_ != null; }
		}

		/// <summary>
		/// 次の行を再生できるか
		/// </summary>
		public bool is_ready_message
		{
			// Can be false even with no coroutine running, while the window is still opening or
			// closing.
			get { return coroutine_ == null && !message_obj_.is_opening && !message_obj_.is_closing; }
		}

		/// <summary>
		/// in_message_data の in_messageCount 行目を再生する
		/// </summary>
		public void Play( MessageData in_message_data, int in_messageCount, Parameter in_parameter )
		{
			// Cancels the previous line first so two coroutines never drive the same window.
			// in_messageCount must be a valid index into param.
			ForceStop( null );
			coroutine_ = StartCoroutine( PlayCoroutine( in_message_data.param[in_messageCount], in_parameter ) );
		}

		/// <summary>
		/// 表示中の行を終える(窓を閉じて再生が終わる)
		/// </summary>
		public void Stop()
		{
			// The coroutine is left running here, so is_play stays true until PlayCoroutine
			// finishes its close wait.
			message_obj_.stop();
		}

		/// <summary>
		/// すぐに再生をやめて窓を消す
		/// </summary>
		public void ForceStop( Action callback )
		{
			// With no coroutine running, the window is neither stopped nor reset, but the callback
			// still runs.
			if( coroutine_ != null )
			{
				StopCoroutine( coroutine_ );
				coroutine_ = null;
				message_obj_.stop();
				message_obj_.reset();
			}
			if( callback != null )
			{
				callback();
			}
		}

		private IEnumerator PlayCoroutine( MessageData.Param in_param, Parameter in_parameter )
		{
			// Settings are pushed before opening, so the window already holds the line when it
			// appears.
			message_obj_.character_list = in_parameter.character_list_;
			message_obj_.setMessage( in_param, in_parameter.is_lip_sync_, in_parameter.is_screen_skip_, in_parameter.is_auto_mode_, in_parameter.auto_wait_time_ );
			// An already open window is reused and the open wait is skipped.
			if( !message_obj_.is_open )
			{
				message_obj_.open();
				yield return new WaitWhile( () => message_obj_.is_opening );
			}
			message_obj_.play();
			yield return new WaitUntil( () => message_obj_.is_end );
			message_obj_.close();
			yield return new WaitWhile( () => message_obj_.is_closing );
			// Cleared last so that is_play also covers the close.
			coroutine_ = null;
		}

		private void Awake()
		{
			message_obj_ = GetComponent<MessageObj>();
		}
	}
}
