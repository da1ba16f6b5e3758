/*
 * Upper adventure menu for auto, skip, voice, option and log. Its references are set through the
 * setters, and the buttons use them without null checks, so the setters must run first. Log and
 * Option both go through OpenWindow, which plays a select sound, disables the message buttons,
 * closes the button background and fades in a black overlay; their close callbacks call
 * CloseWindow to re-enable the message buttons. Auto flips a flag mirrored into the button
 * background, and Skip marks the skip and stops the script.
 */
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// アドベンチャー上部のUI(オート・スキップ・ボイス・オプションのボタンとログボタン)
	/// ボタンは MessageButton.CreateButton で PushAuto / PushSkip / PushVoice / PushOption に繋がる
	/// </summary>
	public class MessageUpperUI : MonoBehaviour
	{
		[SerializeField]
		private GameObject				body_;
		[SerializeField]
		private MessageButtonBg			button_bg_;

		private AdventureSystem			adventure_system_;
		private MessageObj				message_obj_;
		private MessageLog				message_log_;
		private MessageOption			message_option_;
		private FadeController			fade_controller_;

		private bool					is_auto_ = false;
		private bool					is_skip_ = false;

		public AdventureSystem	adventure_system	{ set { adventure_system_ = value; } }
		/// <summary>
		/// Also passes the window to the button background, so both act on the same MessageObj.
		/// </summary>
		public MessageObj		message_obj			{ set { message_obj_ = value; button_bg_.message_obj = value; } }
		public MessageLog		message_log			{ get { return message_log_; } set { message_log_ = value; } }
		public MessageOption	message_option		{ set { message_option_ = value; } }
		public FadeController	fade_controller		{ set { fade_controller_ = value; } }
		public MessageButtonBg	button_bg			{ get { return button_bg_; } }
		/// <summary>
		/// The setter keeps the button background's auto display in step with the flag.
		/// </summary>
		public bool				is_auto				{ get { return is_auto_; } set { is_auto_ = value; button_bg_.pushAuto( value ); } }
		/// <summary>
		/// Read-only; only PushSkip sets it, to true, and nothing in this class resets it.
		/// </summary>
		public bool				is_skip				{ get { return is_skip_; } }

		/// <summary>
		/// 表示・非表示
		/// </summary>
		public void Show( bool is_show )
		{
			body_.SetActive( is_show );
		}

		/// <summary>
		/// ボタンを押せる・押せないにする(メニューが開いている間だけ押せる)
		/// </summary>
		public void SetButtonEnable( bool is_enable )
		{
			// Passing true only enables the buttons while the menu is open; passing false always
			// disables them.
			button_bg_.SetButtonEnable( is_enable && button_bg_.is_open );
		}

		/// <summary>
		/// ログを開く(閉じたらメッセージに戻る)
		/// </summary>
		public void PushLog()
		{
			OpenWindow();
			message_log_.play( CloseWindow );
		}

		/// <summary>
		/// オートの切り替え
		/// </summary>
		public void PushAuto()
		{
			// Goes through the property so the button background is updated too.
			is_auto = !is_auto_;
			button_bg_.Close();
		}

		/// <summary>
		/// スキップ(スクリプトを終える)
		/// </summary>
		public void PushSkip()
		{
			is_skip_ = true;
			button_bg_.Close( false );
			// The skip flag is already true by the time the script is stopped.
			adventure_system_.StopScript();
		}

		/// <summary>
		/// 今のボイスをもう一度再生する
		/// </summary>
		public void PushVoice()
		{
			// Replays whatever sheet and cue cri_manager last recorded.
			GameSystem.instance.cri_manager.PlayVoice( GameSystem.instance.cri_manager.currentSheetName, GameSystem.instance.cri_manager.currentCueName );
		}

		/// <summary>
		/// オプションを開く(閉じたら設定を反映してメッセージに戻る)
		/// </summary>
		public void PushOption()
		{
			OpenWindow();
			message_option_.play( () =>
			{
				// Settings are applied before CloseWindow, so they take effect before the message
				// buttons return.
				message_option_.ReflectConfig();
				CloseWindow();
			} );
		}

		private void OpenWindow()
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			message_obj_.SetButtonEnable( false );
			button_bg_.Close();
			fade_controller_.gameObject.SetActive( true );
			// The overlay is reset to transparent black first, so each opening fades from the same
			// colour.
			fade_controller_.SetColor( new Color( 0f, 0f, 0f, 0f ) );
			fade_controller_.Fade( 0.1f, 0.5f, null );
		}

		private void CloseWindow()
		{
			// Only the message buttons are restored; the overlay and button background are left as
			// they are.
			message_obj_.SetButtonEnable( true );
		}
	}
}
