/*
 * A single guild area on the map. Set fills it from one guild's server data plus its master data:
 * icons, member count, score, rank badge, rank message and a rush countdown. For the user's own
 * guild it shows a self marker instead of the count and disables its collider. A click is passed
 * on as the guild id through on_click. Start binds the click, and OnDestroy releases the
 * countdown.
 */
using System;
using System.Linq;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

namespace GvG2.UI
{
    public class AreaItem : MonoBehaviour
    {
        [SerializeField]
        private UISprite area_icon_ = null;
        [SerializeField]
        private UISprite character_icon_ = null;
        [SerializeField]
        private TweenPosition character_tween_ = null;
        [SerializeField]
        private GameObject count_object_ = null;
        [SerializeField]
        private UILabel count_label_ = null;
        [SerializeField]
        private GameObject self_object_ = null;
        [SerializeField]
        private UILabel point_label_ = null;
        [SerializeField]
        private UISprite rank_sprite_ = null;
        [SerializeField]
        private GameObject message_object_ = null;
        [SerializeField]
        private UILabel message_label_ = null;
        [SerializeField]
        private GameObject rush_object_ = null;
        [SerializeField]
        private UILabel rush_left_time_ = null;
        [SerializeField]
        private UIEventTrigger trigger_ = null;
        [SerializeField]
        private BoxCollider trigger_collider_ = null;

        /// <summary>
        /// Kept from Set so that OnClick can report which guild was clicked.
        /// </summary>
        private int guild_id_;

        private RealTimeTimerCountdownEvent countdown_event_ = new RealTimeTimerCountdownEvent();

        public event Action<int> on_click;

        /// <summary>
        /// Exposed so AreaSelectRoot can play the character jump animation.
        /// </summary>
        public TweenPosition character_tween { get { return character_tween_; } }

        public void Set(eventGvgGetGuildListResponse.GuildData guild_data, MasterEventGuildData master_event_guild_data, MasterEventGuildRankWordData[] master_event_guild_rank_word_data, bool is_self, int member_count, RealTimeTimer timer)
        {
            guild_id_ = guild_data.id;
            area_icon_.spriteName = master_event_guild_data.areaIcon;
            area_icon_.MakePixelPerfect();
            character_icon_.spriteName = master_event_guild_data.characterIcon;
            character_icon_.MakePixelPerfect();
            count_object_.SetActive(false == is_self);
            if (false == is_self)
            {
                // Shows the remaining members over the total; for example, member_count 30 with
                // enemyKillCount 12 reads "18/30".
                count_label_.text = (member_count - guild_data.enemyKillCount) + "/" + member_count;
            }
            self_object_.SetActive(is_self);
            // "N0" formats with group separators and no decimals, so a score of 12345 reads
            // "12,345pt" in a culture that groups with commas.
            point_label_.text = guild_data.score.ToString("N0") + "pt";
            if (0 < guild_data.rank)
            {
                rank_sprite_.gameObject.SetActive(true);
                // The sprite name is built from the rank; for example, rank 2 uses "icon_rank_2".
                // A rank of 0 or below hides the badge.
                rank_sprite_.spriteName = "icon_rank_" + guild_data.rank;
            }
            else
            {
                rank_sprite_.gameObject.SetActive(false);
            }

            // The message is matched on both guild id and the current rank, so the text changes as
            // the guild's rank changes.
            var master = master_event_guild_rank_word_data.FirstOrDefault(a => a.guildId == guild_id_ && a.rank == guild_data.rank);
            if (null != master)
            {
                message_object_.SetActive(true);
                message_label_.text = master.word;
            }
            else
            {
                message_object_.SetActive(false);
            }

            if (0 < guild_data.rushLeftTime)
            {
                // The rush label is not switched on here; UpdateRushLeftTime shows it on each tick
                // while the time left is above 0.
                countdown_event_.SetEvent(timer, guild_data.rushLeftTime, UpdateRushLeftTime);
            }
            else
            {
                rush_object_.SetActive(false);
                countdown_event_.ResetEvent();
            }

            // The user's own guild cannot be clicked, because its collider is off.
            trigger_collider_.enabled = false == is_self;
        }

        public void SetAtlas(UIAtlas gvg_icon)
        {
            area_icon_.atlas = gvg_icon;
            // MakePixelPerfect runs again after the atlas changes, so each sprite takes the size
            // it has in the new atlas.
            area_icon_.MakePixelPerfect();

            character_icon_.atlas = gvg_icon;
            character_icon_.MakePixelPerfect();
        }

        private void UpdateRushLeftTime(int left_time)
        {
            // Splits whole seconds into hours, minutes and seconds; for example, 3725 becomes
            // 01:02:05 after the fixed prefix.
            var span = new TimeSpan(0, 0, left_time);
            rush_left_time_.text = string.Format("あと{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
            // Hides the rush label once the countdown reaches 0.
            rush_object_.SetActive(0 < left_time);
        }

        private void Start()
        {
            EventDelegate.Add(trigger_.onClick, OnClick);
        }

        private void OnDestroy()
        {
            countdown_event_.ResetEvent();
        }

        private void OnClick()
        {
            if (null != on_click)
            {
                on_click(guild_id_);
            }
        }
    }
}
