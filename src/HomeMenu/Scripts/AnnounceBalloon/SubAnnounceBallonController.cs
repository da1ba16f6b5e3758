/*
 * Runs the home-menu carousel of shop-limited-item balloons on top of the shared banner base.
 * createBannerList hands the data to the base class and to the list control, which spawns the
 * balloons, and then initialises the controller. Each time centering finishes, _updateCenterItem
 * moves the click handler onto the centered balloon only and caches its shop data in sub_data_.
 * Pushing the item reads that cache, opens the Shop scene and switches the home state to exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeMenu
{
	public class SubAnnounceBallonController : BannerControllerBase<WebClient.API.titleHomeRespons.ShopLimitedItemData>
	{
		#region SerializeField

		[SerializeField]
		private HomeMenuStateControl state_ctrl_;

		[SerializeField]
		// SubBalloonの管理
		private SubAnnounceListControl sub_announce_list_control_;

		// 呼び出し用の情報データ
		private WebClient.API.titleHomeRespons.ShopLimitedItemData sub_data_;

		#endregion

		#region SubBalloon

		public override void createBannerList( List<WebClient.API.titleHomeRespons.ShopLimitedItemData> in_item_list )
		{
			base.createBannerList( in_item_list );

			sub_announce_list_control_.createItem( in_item_list );
			_initBannerController();
		}

		protected override void _pushItem()
		{
			// Ignores the push while the home menu cannot change screens or a common popup is
			// showing, so no scene change starts under a dialog.
			if(state_ctrl_.is_going_to_change_visible_menu == false || GameSystem.instance.common_popup_window.IsOpen) { return; }
			base._pushItem();

			bool animeBtnDispOn = false;
			// The third ShopSceneParameter argument is true only for shopId 2 and false for every
			// other shop.
			if (sub_data_.shopId == 2) {
				animeBtnDispOn = true;
			}
			GameSystem.instance.scene_manager.NextScene(SceneName.Shop, null, new ShopSceneParameter(SceneName.HomeMenu, null, animeBtnDispOn));
			state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState>();
		}

		protected override void _nextItem()
		{
			base._nextItem();
			// The base has already moved current_index_, and it is used directly as an index into
			// the spawned balloons. With two data items, that list holds four balloons.
			center_on_child_.CenterOn(sub_announce_list_control_.announce_list[current_index_].transform);
		}

		protected override void _prevItem()
		{
			base._prevItem();
			center_on_child_.CenterOn(sub_announce_list_control_.announce_list[current_index_].transform);
		}

		protected override void _updateCenterItem()
		{
			var item = center_on_child_.centeredObject.GetComponent<AnnounceBalloonObject>();

			// Rebinds only when the centered balloon's id differs from the last one seen, so
			// recentering on the same item does nothing.
			if(view_info_id_ != item.item_id)
			{
				view_info_id_ = item.item_id;

				foreach(var icon in sub_announce_list_control_.announce_list)
				{
					// Every balloon loses its handlers first, so after the loop only balloons with
					// the centered id respond to clicks.
					if(icon.trigger.onClick.Count > 0)
					{
						icon.trigger.onClick.Clear();
					}

					if(icon.item_id == view_info_id_)
					{
						icon.trigger.onClick.Add( on_click_event_ );
						sub_data_ = icon.shop_data;
					}
				}

				page_list_control_.updateItem( item.item_id );
			}
		}

		#endregion
	}
}
