/*
 * An icon for choosing a cheer character. With null data the icon is a revert slot: the revert
 * label shows and the icon stays available. Otherwise it is available only when the character is
 * enabled and not assigned anywhere. The overrides store availability in is_available, which gates
 * addUpdateEvent. addUpdateEvent adds a tap handler that sends this icon's data, possibly null,
 * straight to the update callback. removeUpdateEvent takes the handler off again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace TeamEdit
{
	public class CheerCharacterItem : CharacterItemBase
	{
		/// <summary>
		/// Returns 0 for an empty or revert slot.
		/// </summary>
		public int chara_id
		{
			get
			{
				var l_ret = 0;
				if( null != character_data_ )
				{
					l_ret = character_data_.characterId;
				}
				return l_ret;
			}
		}

		//	----------------------------------------------
		//	public
		//	キャラクター情報のセット
		public override void setCharaData(WebClient.Struct.Character in_data, AssignType in_assign_type, UpdateEventDelegate in_update_event, LongTapEventDelegate in_long_tap_event)
		{
			setCharacter( in_data );
			// Stored here, but taps do nothing until addUpdateEvent registers a handler.
			update_event_ = in_update_event;

			if( null == character_data_)
			{
				revert_label_.SetActive(true);
				availableMemberSetting();
			}
			else
			{
				revert_label_.SetActive(false);
				// Unlike CharacterItem, any assignment greys the icon out, whether Main or
				// Support.
				if( character_data_.enabled == 0 || (in_assign_type != AssignType.None))
				{
					unavailableMemberSetting();
				}
				else
				{
				availableMemberSetting();
				}
			}

			

			base.setCharaData( in_data, in_assign_type, in_update_event, in_long_tap_event);
		}

		//	おうえんのターゲットを指定されたら、更新処理を追加する
		public void addUpdateEvent(UpdateEventDelegate in_update_event)
		{
			// Unavailable icons get no tap handler.
			if (!this.is_available)
				return;

			update_event_ = in_update_event;
			// The handler is bound to this object's method by name.
			tap_event_ = new EventDelegate(this, "_updateCharacterData");
			trigger_.onClick.Add(tap_event_);
		}

		//	更新処理をリセットする
		public void removeUpdateEvent()
		{
			// Removes the handler only when it is actually registered, so a second call does
			// nothing.
			if(0 < trigger_.onClick.Count && trigger_.onClick.Contains(tap_event_) )
			{
				trigger_.onClick.Remove(tap_event_);
				tap_event_ = null;
			}
		}

		//	----------------------------------------------
		//	protected
		protected override void availableMemberSetting()
		{
			// The flag is set before the base call, so addUpdateEvent sees the current state.
			is_available = true;
			base.availableMemberSetting();
		}

		protected override void unavailableMemberSetting()
		{
			is_available = false;
			base.unavailableMemberSetting();
		}
		//	----------------------------------------------
		//	private

		//	キャラクターの復帰用ボタンのためのGameObject
		[SerializeField]
		private GameObject revert_label_;
		private bool is_available;

		//	基礎となっている更新処理を無効化して、シンプルに更新だけ行う。
		private void _updateCharacterData()
		{
			// For the revert slot, character_data_ is null, and null is what gets reported.
			update_event_(this.character_data_);
		}
	}
}
