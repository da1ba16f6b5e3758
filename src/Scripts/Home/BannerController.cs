/*
 * Specializes the banner carousel for information items. It builds items through the banner list
 * control, then lets the base sort, wrap and recenter them and create the click delegate. Arrow
 * navigation and taps are ignored unless the home state control reports
 * is_going_to_change_visible_menu, and taps are also ignored while a common popup is open. When
 * scrolling settles, the click handler is moved to the banners carrying the centered info ID, and
 * a tap loads the Information scene with that ID.
 */
using UnityEngine;
using Information;
using System.Collections.Generic;
using WebClient.Struct;
using WebClient.API;

namespace HomeMenu
{
    /// <summary>
    /// バナーリストのインフォに対する処理
    /// </summary>
    public class BannerController : BannerControllerBase<WebClient.Struct.InformationData>
    {
        [SerializeField]
        private HomeMenuStateControl state_ctrl_ = default(HomeMenuStateControl);

        [SerializeField]
        private BannerListControl banner_list_control_ = default(BannerListControl);

        private WebClient.Struct.InformationData info_data_;

        /// <summary>
        /// 親から呼び出し
        /// </summary>
        /// <param name="in_item_list"></param>
        public override void createBannerList(List<InformationData> in_item_list)
        {
            // The base runs first to record the item count, set scrolling and create the page
            // items. _initBannerController must come after createItem because it sorts and wraps
            // the children that createItem made.
            base.createBannerList(in_item_list);

            banner_list_control_.createItem(in_item_list);

            _initBannerController();
        }

        public override void nextItem()
        {
            // Navigation is blocked unless the state control allows it.
            if (state_ctrl_.is_going_to_change_visible_menu == false)
            {
                return;
            }

            base.nextItem();
        }

        public override void prevItem()
        {
            if (state_ctrl_.is_going_to_change_visible_menu == false)
            {
                return;
            }

            base.prevItem();
        }

        protected override void _pushItem()
        {
            // The popup check is repeated here because an early return inside base._pushItem would
            // not stop the scene change below.
            if (state_ctrl_.is_going_to_change_visible_menu == false || GameSystem.instance.common_popup_window.IsOpen)
            {
                return;
            }

            base._pushItem();

            // Uses info_data_ from the banner that _updateCenterItem last matched.
            GameSystem.instance.scene_manager.NextScene(SceneName.Information, null, info_data_.infoId);
        }

        protected override void _nextItem()
        {
            base._nextItem();

            // After the base moves the index, the scroll view centers on that banner. With two
            // items the base cycles the index through 0..3, so info_banner_list must hold that
            // many entries.
            center_on_child_.CenterOn(banner_list_control_.info_banner_list[current_index_].transform);
        }

        protected override void _prevItem()
        {
            base._prevItem();

            center_on_child_.CenterOn(banner_list_control_.info_banner_list[current_index_].transform);
        }

        protected override void _updateCenterItem()
        {
            // Runs from center_on_child_.onFinished, which the base hooks up in Awake.
            var banner = center_on_child_.centeredObject.GetComponent<InformationBannerItem>();

            // Handlers are reworked only when the centered info ID changes.
            if (view_info_id_ != banner.info_data.infoId)
            {
                view_info_id_ = banner.info_data.infoId;

                // Every banner's click list is cleared, and the handler is added to every banner
                // whose ID matches, which includes duplicated copies of the same item.
                foreach (var list_item in banner_list_control_.info_banner_list)
                {
                    if (list_item.trigger.onClick.Count > 0)
                    {
                        list_item.trigger.onClick.Clear();
                    }

                    if (list_item.info_data.infoId == view_info_id_)
                    {
                        list_item.trigger.onClick.Add(on_click_event_);

                        info_data_ = list_item.info_data;
                    }
                }

                // Moves the page indicator to the centered banner's ID.
                page_list_control_.updateItem(banner.banner_id);
            }
        }
    }
}
