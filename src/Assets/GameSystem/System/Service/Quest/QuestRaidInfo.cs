/*
 * Fills three raid labels from the event's raid data. The boss label shows the user title body
 * found in master data by the raid's reward title id, or "なし" when that lookup yields null. The
 * other two labels show the boss level and the remaining reward times as plain integers.
 */
using UnityEngine;
using WebClient.API;

namespace Quest
{
    public class QuestRaidInfo : MonoBehaviour
    {
        [SerializeField] private UILabel boss_name_;
        [SerializeField] private UILabel raid_count_;
        [SerializeField] private UILabel raid_remain_count_;
        /// <summary>
        /// レイド情報の描画
        /// </summary>
        public void Setting(questNextRespons.randomEventData random_event_data)
        {
            var raid_data = random_event_data.raid;
            var user_title_data = GameSystem.instance.master_data_service.masterUserTitle[raid_data.rewardUserTitleId];
            if(user_title_data != null)
                boss_name_.text = user_title_data.userTitleBody;
            else
                boss_name_.text = "なし";
            raid_count_.text = raid_data.bossLv.ToString();
            raid_remain_count_.text = raid_data.remainRewardTimes.ToString();
        }
    }
}
