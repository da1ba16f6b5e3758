using System;
using UnityEngine;
using WebClient.API;

namespace GvG2.UI
{
    /// <summary>
    /// A footer on the area map. It shows the user's daily EX leader kills against the daily
    /// target, counts down the time until enemies next appear, and shows the icon of the first
    /// reward tied to the daily reward id. SetParameter fills all three, and the countdown then
    /// updates the time label on each tick.
    /// </summary>
    public class FooterWindow : MonoBehaviour
    {
        [SerializeField]
        private UILabel ex_leader_kill_count_label_ = null;
        [SerializeField]
        private UILabel left_time_label_ = null;
        [SerializeField]
        private Common.ItemIcon daily_reward_item_icon_ = null;

        /// <summary>
        /// Shared by all calls to SetParameter, so each call re-arms the same countdown.
        /// </summary>
        private RealTimeTimerCountdownEvent countdown_event_ = new RealTimeTimerCountdownEvent();

        public void SetParameter(eventGvgGetGuildListResponse.DailyReward daily_reward, eventGvgGetGuildListResponse.UserData data, RealTimeTimer timer)
        {
            // Shows kills so far over the daily target; for example, 3 of 5 reads "3 / 5".
            ex_leader_kill_count_label_.text = data.dailyExLeaderKillCount + " / " + daily_reward.exLeaderKillCount;
            countdown_event_.SetEvent(timer, data.enemyGenerationLeftTime, OnCountdown);

            // Reward master entries are looked up by the daily reward id; only the first entry's
            // icon is shown.
            var masters = GameSystem.instance.master_data_service.masterRewards[daily_reward.id];
            if (null != masters)
            {
                var master = masters[0];
                daily_reward_item_icon_.chanageIcon((global::Common.ItemIcon.ItemCategory)master.type, master.itemId);
            }
        }

        private void OnCountdown(int left_time)
        {
            var span = new TimeSpan(0, 0, left_time);
            // For example, 3725 seconds reads "01:02:05".
            left_time_label_.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
        }
    }
}
