/*
 * A message-menu button that binds its click to one of four handler methods on a target, chosen by
 * index. It takes its caption and icon from the same index, and it can be banned so that it stays
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Adventure
{
	public class MessageButton : ButtonBase
	{
		[SerializeField]
		private string[]	caption_text_;

		[SerializeField]
		private UILabel		caption_;
		[SerializeField]
		private UISprite	icon_;

		private bool	is_ban_ = false;

		public bool is_ban
		{
			get{ return is_ban_; }
			set{ is_ban_ = value; }
		}

		public override void SetEnable( bool in_enable )
		{
			// Disabling always goes through, but enabling is ignored while the button is banned,
			// so a bulk enable cannot switch a banned button back on.
			if( !in_enable || !is_ban_ )
			{
				base.SetEnable( in_enable );
			}
		}

		public override void SetColor(Color color)
		{
			caption_.effectColor = color;
			icon_.color = color;

			base.SetColor(color);
		}

		// 設定
		public void CreateButton( MonoBehaviour button_target,
		                          int button_index )
		{
			// NGUIのリストを登録
			string[] function_name = { "PushAuto", "PushSkip", "PushVoice", "PushOption" };

			EventDelegate event_delegate = new EventDelegate( button_target, function_name[ button_index ] );

			List<EventDelegate> event_list = new List<EventDelegate>();
			event_list.Add( event_delegate );

			GetComponent<UIButton>().onClick = event_list;

			// 列挙体のindexを管理するインデックス処理
			caption_.text = caption_text_[ button_index ];

			int icon_index = button_index;
			// Icon sprites skip suffix 3: indices 0–2 use icons 00–02, and index 3 uses icon 04.
			if( icon_index == 3 )
			{
				icon_index = 4;
			}

			icon_.spriteName = "adv_tab_icon_0" + icon_index;

			icon_.MakePixelPerfect();
		}
	}
}
