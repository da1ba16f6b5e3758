/*
 * Shows event announcements as a carousel of balloons and turns a tap on the centered balloon into
 * a scene change. Incoming events are filtered, then passed both to the base banner logic and to
 * RaidAnnounceListControl, which builds the balloons. Whenever the centered balloon changes, only
 * that balloon keeps the click handler, and its event data becomes the current one. A push looks
 * up that event's type in a fixed table, builds the parameter the target scene expects, starts the
 * scene change and puts the home menu into its exit state.
 */
using UnityEngine;
using System.Collections.Generic;
using ClassDictionary = webAPI.ClassDictionary;
using webAPI;
using WebClient.API;

namespace HomeMenu
{
	public class RaidAnnounceBallonController : BannerControllerBase<titleHomeRespons.EventData> {
		[SerializeField] private HomeMenuStateControl state_ctrl_ = default(HomeMenuStateControl);
		[SerializeField] private RaidAnnounceListControl raid_announce_list_control_ = default(RaidAnnounceListControl);
		private titleHomeRespons.EventData event_data_ = default(titleHomeRespons.EventData);
		/// <summary>
		/// Ordered table from event type to scene, searched front to back with the first match
		/// winning; a type that is not listed leaves the target at HomeMenu.
		/// </summary>
		List<KeyValuePair<Definitions.EventType,SceneName>> event_scene_list_ = default(List<KeyValuePair<Definitions.EventType,SceneName>>);

		public RaidAnnounceBallonController(){
			var list = new List<KeyValuePair<Definitions.EventType,SceneName>> ();
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.PHOENIX, SceneName.DuelFestaTop));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.GRIPS, SceneName.DuelFestaTop));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.TREASURE, SceneName.QuestSelect));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.RAID, SceneName.QuestSelect));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.TOWER, SceneName.QuestSelect));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.GVG, SceneName.DuelTop));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.NEW_TREASURE, SceneName.TreasureChest));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.TRAVEL, SceneName.Travel));
			list.Add (new KeyValuePair<Definitions.EventType,SceneName> (Definitions.EventType.GVG2, SceneName.QuestSelect));
			event_scene_list_ = list;
		}

		public override void createBannerList (List<titleHomeRespons.EventData> in_item_list)
		{
			// Only events with a positive infoType are kept, e.g. infoTypes 0, 2, 1 keep the last
			// two. The same filtered list goes to the base and to the balloon list so both start
			// from the same order, and _initBannerController runs only after the balloons exist.
			var in_raid_list = new List<titleHomeRespons.EventData> ();
			foreach (var item in in_item_list) {
				if (item.infoType > 0) {
					in_raid_list.Add (item);
				}
			}
			base.createBannerList (in_raid_list);
			raid_announce_list_control_.createItem (in_raid_list);
			_initBannerController ();
		}

		protected override void _pushItem ()
		{
			// Pushes are ignored unless the state control allows leaving the menu and no common
			// popup is open.
			if (!state_ctrl_.is_going_to_change_visible_menu || GameSystem.instance.common_popup_window.IsOpen) {
				return;
			}
			base._pushItem ();
			// event_data_ is only set in _updateCenterItem, so it describes whichever balloon was
			// last centered.
			Definitions.EventType l_event_type = (Definitions.EventType)event_data_.eventType;
			SceneName l_change_scene = SceneName.HomeMenu;
			foreach (var item in event_scene_list_) {
				if (l_event_type == item.Key) {
					l_change_scene = item.Value;
					break;
				}
			}
			System.Object scene_param = null;
			switch (l_change_scene) {
			case SceneName.TreasureChest:
				scene_param = new TreasureChest.SceneParameter(event_data_.eventId);
				break;
			case SceneName.Travel:
				scene_param = event_data_.eventId;
				break;
			// Quest scenes get a QuestJumpParam whose raid-help jump is on only when infoType
			// equals INFO.
			case SceneName.QuestSelect:
			case SceneName.QuestSelect2:
				var jump_param = new QuestJumpParam ();
				jump_param.quest_type_ = event_data_.eventType;
				jump_param.is_jump_raid_help_ = false;
				if(event_data_.infoType == (int)ClassDictionary.raid_infotype.INFO ){
					jump_param.is_jump_raid_help_ = true;
				}
				scene_param = jump_param;
				break;
			// Every other target, including the HomeMenu fallback for an unlisted type, gets a
			// DuelFestaSettingParameter.
			default:
				scene_param = new DuelFestaSettingParameter (event_data_.eventId, event_data_.eventType);
				break;
			}
			GameSystem.instance.scene_manager.NextScene (l_change_scene, null, scene_param);
			state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState> ();
		}

		protected override void _nextItem ()
		{
			base._nextItem ();
			// The base step changes current_index_; the view then centers on the balloon at that
			// index in the list control.
			center_on_child_.CenterOn(raid_announce_list_control_.announce_list[current_index_].transform);
		}

		protected override void _prevItem ()
		{
			base._prevItem ();
			center_on_child_.CenterOn(raid_announce_list_control_.announce_list[current_index_].transform);
		}

		protected override void  _updateCenterItem ()
		{
			var center_balloon = center_on_child_.centeredObject.GetComponent<AnnounceBalloonObject> ();
			// Acts only when the centered balloon's item_id differs from the one shown, so
			// repeated calls while the same balloon stays centered do nothing.
			if (view_info_id_ != center_balloon.item_id) {
				view_info_id_ = center_balloon.item_id;
				// Every trigger is cleared and the handler is re-added only to balloons whose
				// item_id matches; when two balloons share an id, both get it and event_data_ ends
				// as the later one's.
				foreach (var item in raid_announce_list_control_.announce_list) {
					if (item.trigger.onClick.Count > 0) {
						item.trigger.onClick.Clear ();
					}
					if (item.item_id == view_info_id_) {
						item.trigger.onClick.Add (on_click_event_);
						event_data_ = item.event_data;
					}
				}
				page_list_control_.updateItem (center_balloon.item_id);
			}
		}
	}
}
