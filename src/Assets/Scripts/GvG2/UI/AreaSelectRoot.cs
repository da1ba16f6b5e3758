using UnityEngine;
using System;
using System.Linq;
using WebClient.API;

namespace GvG2.UI
{
    /// <summary>
    /// The area map screen. SetGuildData rebuilds one AreaItem per guild from a prefab, places each
    /// at its master data position and forwards item clicks as guild ids through on_item_click.
    /// Update plays a random item's character jump tween at random intervals between the serialized
    /// minimum and maximum. It also exposes the ranking, team edit, footer and log UI for the
    /// states to use.
    /// </summary>
    public class AreaSelectRoot : MonoBehaviour
    {
        [SerializeField]
        private UIEventTrigger ranking_button_ = null;
        [SerializeField]
        private UIEventTrigger team_edit_button_ = null;
        [SerializeField]
        private Transform area_item_root_ = null;
        [SerializeField]
        private GameObject area_item_prefab_ = null;
        [SerializeField]
        private FooterWindow footer_window_ = null;
        [SerializeField]
        private LogArea log_area_ = null;
        /// <summary>
        /// These two bounds set the seconds between character jumps; Update draws each interval
        /// from this range.
        /// </summary>
        [SerializeField]
        private float jump_interval_minimum_ = 0.0f;
        [SerializeField]
        private float jump_interval_maximum_ = 0.0f;

        public UIEventTrigger ranking_button { get { return ranking_button_; } }
        public UIEventTrigger team_edit_button { get { return team_edit_button_; } }

        public FooterWindow footer_window { get { return footer_window_; } }

        public event Action<int> on_item_click;

        public LogArea log_area { get { return log_area_; } }

        /// <summary>
        /// Null when no guilds are set; Update checks it and skips the jump logic until
        /// SetGuildData runs.
        /// </summary>
        private AreaItem[] area_items_;
        private float next_jump_timer_;

        public void SetGuildData(eventGvgGetGuildListResponse.GuildData[] guild_data, MasterEventGuildData[] master_event_guild_data, MasterEventGuildRankWordData[] master_event_guild_rank_word_data, int user_guild_id, int member_count, RealTimeTimer timer)
        {
            // Removes the old items first, so a repeated call does not leave duplicates.
            Clear();
            area_items_ = new AreaItem[guild_data.Length];

            for (var i = 0; i < guild_data.Length; i++)
            {
                var data = guild_data[i];
                // Each guild's position and icons come from the master entry whose guildId matches
                // the guild's id.
                var master = master_event_guild_data.FirstOrDefault(a => a.guildId == data.id);

                var obj = GameObject.Instantiate(area_item_prefab_) as GameObject;
                // Each instance is named after the prefab with its index appended, for example a
                // prefab named "Area" gives "Area0", "Area1" and so on.
                obj.name = area_item_prefab_.name + i;
                var t = obj.transform;
                // worldPositionStays is false, so the master X/Y below are local to
                // area_item_root_.
                t.SetParent(area_item_root_, false);
                t.localPosition = new Vector3((float)master.positionX, (float)master.positionY, 0.0f);

                var area_item = obj.GetComponent<AreaItem>();
                area_item.on_click += OnItemClick;
                // Marks the item as the user's own guild when its id equals user_guild_id.
                area_item.Set(data, master, master_event_guild_rank_word_data, (data.id == user_guild_id), member_count, timer);
                area_items_[i] = area_item;

                obj.SetActive(true);
            }

            // The first jump waits a random interval too, so jumps never start on the first frame.
            next_jump_timer_ = UnityEngine.Random.Range(jump_interval_minimum_, jump_interval_maximum_);
        }

        public void Clear()
        {
            foreach (Transform t in area_item_root_)
            {
                // Destroy is deferred to the end of the frame in Unity, so these children stay
                // under the root until then.
                Destroy(t.gameObject);
            }
            area_items_ = null;
        }

        public void SetAtlas(UIAtlas gvg_icon)
        {
            foreach (Transform t in area_item_root_)
            {
                t.GetComponent<AreaItem>().SetAtlas(gvg_icon);
            }
        }

        public void Update()
        {
            if (null != area_items_)
            {
                // Counts down in scaled seconds. Each time it reaches zero it draws a new
                // interval, then restarts one item's tween, picked at random from all of them.
                next_jump_timer_ -= Time.deltaTime;
                if (next_jump_timer_ <= 0.0f)
                {
                    next_jump_timer_ = UnityEngine.Random.Range(jump_interval_minimum_, jump_interval_maximum_);

                    // The int overload of Random.Range excludes its maximum, so the index stays
                    // within 0 to Length - 1.
                    var index = UnityEngine.Random.Range(0, area_items_.Length);
                    var tween = area_items_[index].character_tween;

                    // Rewinds the tween first so it plays from the start even if it was mid-play.
                    tween.ResetToBeginning();
                    tween.PlayForward();
                }
            }
        }

        private void OnItemClick(int guild_id)
        {
            if (null != on_item_click) { on_item_click(guild_id); }
        }
    }
}
