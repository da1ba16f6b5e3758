/*
 * Shows a reward message with the count inserted, so cnt 5 gives "『絆』を5pt入手しました！". Both overloads
 * accept a different response reward type, read only cnt and type, and pass type to IconChange.
 */
using UnityEngine;
using WebClient.API;

namespace Quest
{
    public class QuestRewardWindow : MonoBehaviour
    {
        public enum ItemType
        {
            kizuna,
            item
        }

        [SerializeField] private UILabel _Label;

        public void SetReward(questAdvRespons.Reward reward)
        {
            _Label.text = string.Format("『絆』を{0}pt入手しました！", reward.cnt);
            IconChange(reward.type);
        }

        public void SetReward(questGreetingRespons.Reward reward)
        {
            _Label.text = string.Format("『絆』を{0}pt入手しました！", reward.cnt);
            IconChange(reward.type);
        }

        private void IconChange(int type)
        {
        }
    }
}
