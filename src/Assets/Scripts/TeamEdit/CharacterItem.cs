/*
 * An icon in the list for choosing a main team member. setCharaData stores the data and update
 * callback. It shows the level, or hides the level label for disabled characters. It greys out
 * disabled or support-assigned characters, and only available ones get a tap handler that reports
 * the character. The base setCharaData runs last to set the face, name, badge and long tap.
 */
using System;
using System.Collections.Generic;

namespace TeamEdit
{
	public class CharacterItem : CharacterItemBase
	{
		[UnityEngine.SerializeField]
		private UILabel lv_;

		//	----------------------------------------------
		//	public

		//	キャラクターのデータをセット
		public override void setCharaData(WebClient.Struct.Character in_data
																			, AssignType in_assign_type
																			, UpdateEventDelegate in_update_event
																			, LongTapEventDelegate in_long_tap_event)
		{
			setCharacter( in_data );
			update_event_ = in_update_event;

			if (character_data_.enabled != 0)
			{
				lv_.text = "Lv." + this.character_data_.level;
			}
			else
			{
				lv_.gameObject.SetActive(false);
			}

			// Characters assigned as support cannot be picked here. Characters already in the main
			// team stay selectable.
			if( character_data_.enabled == 0 || in_assign_type == CharacterItemBase.AssignType.Support)
			{
				unavailableMemberSetting();
			}
			else
			{
				availableMemberSetting();
			}

			base.setCharaData( in_data, in_assign_type, in_update_event, in_long_tap_event);
		}

		//	クリックイベントの解除
		public void removeOnClickEvent()
		{
			// Used when the list despawns its items, so a pooled icon does not keep an old
			// handler. It does nothing if the handler was never added.
			if( 0 < trigger_.onClick.Count && trigger_.onClick.Contains( tap_event_ ))
			{
				trigger_.onClick.Remove( tap_event_ );
				tap_event_ = null;
			}
        }

        //	----------------------------------------------
        //	プロテクト
		protected override void availableMemberSetting()
		{
			base.availableMemberSetting();
			tap_event_ = new EventDelegate(this, "_pushCharacter");
			trigger_.onClick.Add(tap_event_);
		}

        //	----------------------------------------------
        //	private

		//	キャラクター登録
		private void _pushCharacter()
		{
			// Removes the handler before notifying, so a second tap on the same icon cannot report
			// the character twice.
			trigger_.onClick.Remove(tap_event_);
			update_event_(character_data_);
		}
	}
}
