/*
 * Shows raid support usage as "supportTimes/supportMax", for example "2/3", and enables the relief
 * button only while supportTimes is above zero.
 */
using UnityEngine;
using WebClient.API;
using System;

namespace Quest
{
    public class QuestReliefWindow : MonoBehaviour
    {
        [SerializeField] private UILabel relief_count_;
        [SerializeField] private UIButton relief_button_;

        private Action click_event_;

        public void Setting(questNextRespons.randomEventData random_event_data)
        {
            var raid_data = random_event_data.raid;
            relief_count_.text = raid_data.supportTimes + "/" + raid_data.supportMax;
            relief_button_.isEnabled = raid_data.supportTimes > 0;
            // EventDelegate.Set replaces any earlier handler, and the lambda reads click_event_
            // only when clicked, so SetClickEvent works before or after Setting and
            // RemoveClickEvent turns clicks into no-ops.
            EventDelegate.Set(relief_button_.onClick, () =>
            {
                if (click_event_ != null)
                    click_event_();
            });
        }

        public void SetClickEvent(Action click_event)
        {
            click_event_ = click_event;
        }

        public void RemoveClickEvent()
        {
            click_event_ = null;
        }
    }
}
