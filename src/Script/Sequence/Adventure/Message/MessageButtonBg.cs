/*
 * Manages the slide-out bar of message buttons (auto, skip, voice, option) and the button that
 * opens it. Start creates one MessageButton per enum value under the matching anchor transform.
 * Open and Close play the background tween forward or back, and the tween's finish callbacks
 * enable the buttons and switch the open button. Buttons stay disabled while the tween runs, so
 * they can be clicked only when the bar is fully open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Adventure
{
	public class MessageButtonBg : MonoBehaviour
	{
		/// <summary>
		/// Each value is at once a list index, a button anchor index and the handler index passed
		/// to MessageButton.CreateButton, so the order must match all three.
		/// </summary>
		enum MESSAGE_BUTTON
		{
			AUTO = 0,
			SKIP = 1,
			VOICE = 2,
            OPTION = 3,
			MAX,
		};

		[SerializeField]
		private GameObject			button_prefab_;		// ボタンのプレファブ

		private const int MESSAGE_BUTTON_MAX = (int)MESSAGE_BUTTON.MAX;

		private bool is_open_ = false;

		public bool is_open
		{
			get{ return is_open_; }
		}

		// ボタンのリスト
		private List< MessageButton >	message_button_ = new List< MessageButton >();
		
		/// <summary>
		/// Needs at least MESSAGE_BUTTON_MAX entries, one parent per button, in enum order.
		/// </summary>
		[SerializeField]
		private List< Transform >		button_transform_ = new List< Transform >();

		[SerializeField]
		private LeanTweenMoveLocal		bg_tween_;

		[SerializeField]
		private MessageUpperUI			upper_ui_;

		[SerializeField]
		private MessageOpenButton		open_button_;

		[SerializeField]
		private MessageObj				message_obj_;

        [SerializeField]
        private Color pushColor;

        /// <summary>
        /// The auto button's UIButton, captured when the buttons are created; pushAuto does nothing
        /// before then.
        /// </summary>
        UIButton auto_button = null;
		public MessageObj message_obj
		{
			set{ message_obj_ = value; }
		}

		public void Open()
		{
			// Relies on the buttons from Start already existing. The voice button is banned and
			// greyed when the message is not playing voice, so the bulk enable in OpenFinish
			// leaves it disabled.
			bool message_voice_enable = !message_obj_.isPlayVoice();

			message_button_[(int)MESSAGE_BUTTON.VOICE].is_ban = message_voice_enable;
			message_button_[(int)MESSAGE_BUTTON.VOICE].SetColor( (message_voice_enable) ? new Color( 0.5f, 0.5f, 0.5f ) : Color.white );

			open_button_.SetEnable( false );

			bg_tween_.play( OpenFinish );

			is_open_ = true;
		}

        /// <summary>
        /// Shows auto mode by painting all four state colours of the auto button with pushColor, or
        /// white when auto is off.
        /// </summary>
        public void pushAuto(bool isAuto)
        {
            if (auto_button != null)
            {
                if(isAuto)
                {
                    auto_button.defaultColor = pushColor;
                    auto_button.hover        = pushColor;
                    auto_button.pressed      = pushColor;
                    auto_button.disabledColor = pushColor;
                }
                else
                {
                    auto_button.defaultColor = Color.white;
                    auto_button.hover        = Color.white;
                    auto_button.pressed      = Color.white;
                    auto_button.disabledColor = Color.white;

                }
                auto_button.SetState(UIButtonColor.State.Pressed, false);
            }
        }
		
		public void Close( bool is_enable=true )
		{
			SetButtonEnable( false );
			open_button_.SetEnable( false );

			// is_enable picks the finish callback: with true the open button is re-enabled after
			// the tween, and with false it is only switched back and stays disabled.
			Action	action = CloseFinish;
			if( is_enable == true ){
				action = CloseFinishEnable;
			}

			bg_tween_.reversePlay( action );

			is_open_ = false;
		}

		public void SetButtonEnable( bool is_enable )
		{
			foreach( MessageButton button in message_button_ ){
				button.SetEnable( is_enable );
			}
		}

		public void SetButtonEnable( int index,
		                             bool is_enable )
		{
			message_button_[ index ].SetEnable( is_enable );
		}

		public void SetEnable( bool is_enable )
		{
			open_button_.SetEnable( is_enable );
		}

		// Use this for initialization
		private void Start ()
		{
			StartCoroutine( CreateButtonCoroutine() );
		}

		// 表示finish
		private void OpenFinish()
		{
			Debug.Log( " Open Finish!! " );
			SetButtonEnable( true );

			open_button_.ChangeButton( false );
			open_button_.SetEnable( true );
		}
		
		// 消去　スキップして強制終了
		private void CloseFinishEnable()
		{
			Debug.Log( " Close Finish Enable!! " );
			
			open_button_.ChangeButton( true );
			open_button_.SetEnable( true );
		}

		// 消去finish
		private void CloseFinish()
		{
			Debug.Log( " Close Finish!! " );
			open_button_.ChangeButton( true );
		}

		// ボタンを生成する
		private IEnumerator CreateButtonCoroutine()
		{
			for( int i = 0; i < MESSAGE_BUTTON_MAX; i++ ){
				GameObject	button_obj = Instantiate( button_prefab_ ) as GameObject;
				MessageButton	message_button = button_obj.GetComponent<MessageButton>();
				
				// ボタンの初期化
				message_button.CreateButton( upper_ui_, i );

				button_obj.transform.parent = button_transform_[i];
				button_obj.transform.localPosition = Vector3.zero;
				button_obj.transform.localScale = Vector3.one;

                if(i == 0)
                {
                    auto_button = button_obj.GetComponent<UIButton>();
                }

				message_button_.Add( message_button );
			}

			// All buttons are created in the first frame, and the coroutine ends after a single
			// yield.
			yield return null;
		}
	}
}
