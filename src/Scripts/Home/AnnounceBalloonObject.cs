/*
 * Shows a home-screen speech balloon for either a limited-time shop sale or a main event. It picks
 * the sprite, icons and label text by event type, and can replace the text with a master message.
 * For timed balloons it records a start time and the remaining seconds, and Update counts down in
 * real time. The remaining label is rewritten only when the whole-second value changes, and
 * counting stops at zero. init stops counting, and event_data, shop_data and item_id expose what
 * was last set.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;
using System;

namespace HomeMenu
{
    /// <summary>
    /// 吹き出し
    /// </summary>
    public class AnnounceBalloonObject : MonoBehaviour
    {
        //背景セット
        private const string raid_sprite_name_ = "home_message_01";
        private const string help_sprite_name_ = "home_message_02";
        private const string sale_sprite_name_ = "home_message_03";

        [SerializeField]
        private UISprite announce_sprite_ = default(UISprite);

        [SerializeField]
        private UISprite accent_event_icon_ = default(UISprite);

        [SerializeField]
        private Color accent_help_color = default(Color);

        [SerializeField]
        private UISprite accent_note_icon_ = default(UISprite);

        [SerializeField]
        private UILabel announce_label_ = default(UILabel);

        [SerializeField]
        private UILabel limit_alert_label_ = default(UILabel);

        [SerializeField]
        private UILabel remaining_label_ = default(UILabel);

        [SerializeField]
        private UILabel help_announce_label_ = default(UILabel);

        [SerializeField]
        private UIEventTrigger trigger_ = default(UIEventTrigger);

        public UIEventTrigger trigger
        {
            get { return trigger_; }
        }

        /// <summary>
        /// Set only by setEventBalloonSetteing, while shop_data_ is set only by
        /// setSubBalloonSetteing.
        /// </summary>
        private titleHomeRespons.EventData event_data_ = default(titleHomeRespons.EventData);

        private titleHomeRespons.ShopLimitedItemData shop_data_ = default(titleHomeRespons.ShopLimitedItemData);

        /// <summary> アイテムID </summary>
        private int item_id_ = default(int);
        public int item_id { get { return item_id_; } }

        /// <summary>
        /// Seconds left at the moment start_time_ was taken.
        /// </summary>
        private int remaining_time_ = default(int);
        /// <summary>
        /// Holds the last remaining-seconds value written to the label, which is used to skip
        /// rewriting the same second.
        /// </summary>
        private int elapsed_time_ = default(int);
        private float start_time_ = default(float);
        /// <summary>
        /// Gates Update; while false, the countdown and label stay frozen.
        /// </summary>
        private bool is_update_ = default(bool);

        /// <summary>
        /// データ取得（メインイベント）
        /// </summary>
        public titleHomeRespons.EventData event_data
        {
            get { return event_data_; }
        }

        /// <summary>
        /// データ取得（サブイベント）
        /// </summary>
        public titleHomeRespons.ShopLimitedItemData shop_data
        {
            get { return shop_data_; }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void init()
        {
            // Only stops counting; labels, sprite and stored data are left as they are.
            is_update_ = false;
        }

        /// <summary>
        /// サブイベント
        /// </summary>
        /// <param name="in_item_id"></param>
        /// <param name="in_sub_item_data"></param>
        public void setSubBalloonSetteing(int in_item_id, titleHomeRespons.ShopLimitedItemData in_sub_item_data)
        {
            // If no sprite is assigned, the balloon is left untouched and not activated.
            if (announce_sprite_ == null)
            {
                return;
            }

            _setTimeCountLabelEnabled(true);
            _setHelpLabelEnabled(false);

            gameObject.SetActive(true);

            // Resets the countdown baseline. Because elapsed_time_ is 0, the first Update with a
            // positive count always writes the label.
            elapsed_time_ = 0;
            start_time_ = Time.realtimeSinceStartup;

            accent_note_icon_.gameObject.SetActive(true);
            accent_event_icon_.gameObject.SetActive(false);

            // This default text stays unless messageId is positive and the master message for it
            // is not null.
            var announce_str = "セール開催中！";

            if(in_sub_item_data.messageId > 0 && GameSystem.instance.master_data_service.masterMessages[in_sub_item_data.messageId] != null)
            {
                announce_str = GameSystem.instance.master_data_service.masterMessages[in_sub_item_data.messageId].message;
            }  
            announce_label_.text = announce_str;

            // limitTime is taken as seconds remaining from now.
            remaining_time_ = in_sub_item_data.limitTime;
            limit_alert_label_.text = "残り時間";

            announce_sprite_.spriteName = sale_sprite_name_;

            shop_data_ = in_sub_item_data;
            item_id_ = in_item_id;

            // Sale balloons always count down, unlike event balloons, which do so only for RAID
            // info.
            is_update_ = true;
        }

        /// <summary>
        /// メインイベント
        /// </summary>
        /// <param name="in_item_id"></param>
        /// <param name="in_event_data"></param>
        public void setEventBalloonSetteing(int in_item_id, titleHomeRespons.EventData in_event_data)
        {
            if (announce_sprite_ == null)
            {
                return;
            }

            accent_note_icon_.gameObject.SetActive(false);
            accent_event_icon_.gameObject.SetActive(true);

            // INTRUDE events split on infoType. RAID gets a timed balloon, and any other info type
            // gets a help-request balloon with no countdown.
            if (in_event_data.eventType == EVENT_TYPE.INTRUDE)
            {
                if (in_event_data.infoType == EVENT_INFO_TYPE.RAID)
                {
                    _setTimeCountLabelEnabled(true);
                    _setHelpLabelEnabled(false);

                    announce_label_.text = "レイドボス遭遇中！";

                    //message_id差し込み修正
                    if (in_event_data.messageId > 0) announce_label_.text = GameSystem.instance.master_data_service.masterMessages[in_event_data.messageId].message;


                    // For INTRUDE this sets the limit label to the "until lost" wording.
                    _setEventAnnounceTitle(in_event_data.eventType);

                    elapsed_time_ = 0;
                    start_time_ = Time.realtimeSinceStartup;

                    // endTime is used here as seconds remaining from now, in the same way as
                    // limitTime.
                    remaining_time_ = in_event_data.endTime;

                    announce_sprite_.spriteName = raid_sprite_name_;
                }
                else
                {
                    // The help-request layout hides the three timed labels and shows only the help
                    // label.
                    _setTimeCountLabelEnabled(false);
                    _setHelpLabelEnabled(true);

                    // Tints the event icon with the help color. No other branch here sets this
                    // color.
                    accent_event_icon_.color = accent_help_color;

                    help_announce_label_.text = "救援要請がきています";

                    if (in_event_data.messageId > 0) limit_alert_label_.text = GameSystem.instance.master_data_service.masterMessages[in_event_data.messageId].message;

                    announce_sprite_.spriteName = help_sprite_name_;
                }
            }
            else if (in_event_data.eventType == EVENT_TYPE.BATTLE_AREA ||
                        in_event_data.eventType == EVENT_TYPE.EASY ||
                        in_event_data.eventType == EVENT_TYPE.RAID_EASY ||
                        in_event_data.eventType == EVENT_TYPE.FEVER)
            {
                _setTimeCountLabelEnabled(true);
                _setHelpLabelEnabled(false);

                // BATTLE_AREA and EASY show the central-area text, while RAID_EASY and FEVER show
                // the fever text.
                if (in_event_data.eventType == EVENT_TYPE.BATTLE_AREA || in_event_data.eventType == EVENT_TYPE.EASY)
                {
                    announce_label_.text = "中央エリア開放中！";
                }
                else
                {
                    announce_label_.text = "フィーバータイム！";
                }

                //message_id差し込み修正
                if (in_event_data.messageId > 0) announce_label_.text = GameSystem.instance.master_data_service.masterMessages[in_event_data.messageId].message;


                _setEventAnnounceTitle(in_event_data.eventType);

                // The baseline is set here, but the countdown only starts below when infoType is
                // RAID.
                elapsed_time_ = 0;
                start_time_ = Time.realtimeSinceStartup;

                remaining_time_ = in_event_data.endTime;
            }

            // Reached for every event type. Types outside the branches above keep whatever labels
            // and sprite were set before.
            gameObject.SetActive(true);

            if(announce_sprite_ == null)
            {
                gameObject.SetActive(false);
                return;
            }

            event_data_ = in_event_data;
            item_id_ = in_item_id;

            //イントルードイベントだけは他にするのでメインイベントだけの追加要素を残す。
            if (in_event_data.infoType == EVENT_INFO_TYPE.RAID)
            {
                is_update_ = true;
            }
        }

        private void Update()
        {
            if (is_update_ == false)
            {
                return;
            }

            _setTimeCount();
        }

        private void _disableObject()
        {
            is_update_ = false;
        }

        private void _setTimeCount()
        {
            // Example: remaining 3600, and 10.7 s passed floors to 10, giving 3590.
            int now_time = remaining_time_ - Mathf.FloorToInt(Time.realtimeSinceStartup - start_time_);

            // At or below zero, the label is written once with that value and counting stops.
            if (now_time <= 0)
            {
                elapsed_time_ = now_time;

                _updateRemainingTimeText(elapsed_time_);

                _disableObject();

                return;
            }

            // Still the same second as last time, so the label is not rewritten.
            if (now_time == elapsed_time_)
            {
                return;
            }

            elapsed_time_ = now_time;

            _updateRemainingTimeText(elapsed_time_);
        }

        private void _updateRemainingTimeText(int in_time)
        {
            // Example: 3590 seconds prints "00:59:50". Any count of a day or more shows only the
            // whole days, for example 90000 seconds gives "1日".
            var display_time = new TimeSpan(0, 0, in_time);

            string display_str = string.Empty;

            if (display_time.Days > 0)
            {
                display_str = display_time.Days.ToString() + "日";
            }
            else
            {
                display_str = display_time.ToString();
            }

            remaining_label_.text = display_str;
        }

        /// <summary>
        /// Groups the three labels used by timed balloons so they are always shown or hidden
        /// together.
        /// </summary>
        private void _setTimeCountLabelEnabled(bool in_enabled)
        {
            announce_label_.gameObject.SetActive(in_enabled);
            limit_alert_label_.gameObject.SetActive(in_enabled);
            remaining_label_.gameObject.SetActive(in_enabled);
        }

        private void _setHelpLabelEnabled(bool in_enabled)
        {
            help_announce_label_.gameObject.SetActive(in_enabled);
        }

        /// <summary>
        /// メインイベントのお知らせ文言修正
        /// </summary>
        /// <param name="in_event_type"></param>
        private void _setEventAnnounceTitle(int in_event_type)
        {
            // INTRUDE and any unlisted type get the same "until lost" text, and the four listed
            // types get "until end".
            switch (in_event_type)
            {
                case EVENT_TYPE.INTRUDE:
                    limit_alert_label_.text = "ロストまで";
                    break;
                case EVENT_TYPE.EASY:
                case EVENT_TYPE.BATTLE_AREA:
                case EVENT_TYPE.RAID_EASY:
                case EVENT_TYPE.FEVER:
                    limit_alert_label_.text = "終了まで";
                    break;
                default:
                    limit_alert_label_.text = "ロストまで";
                    break;
            }
        }
    }
}
