/*
 * Holds the labels and slider of a boss message panel plus a MenuUIBase reference. Callers push
 * the boss name, an optional second name, the HP text and a tip in through the setters.
 */
namespace Quest
{
    using Common;
    using UnityEngine;

    public class QuestBossMessage : MonoBehaviour
    {
        [SerializeField]
        private UILabel _BossNameLabel;
        [SerializeField]
        private UILabel _TipsLabel;
        [SerializeField]
        private UILabel _TwoNameLabel;
        [SerializeField]
        private UILabel _HpLabel;
        [SerializeField]
        private UISlider _BossHP;
        [SerializeField]
        private MenuUIBase _MenuUIBase;

        /// <summary>
        /// The HP label shows hp/max_hp, but the slider is set to full whatever hp is.
        /// </summary>
        public void BossSetting(string name, int max_hp, int hp)
        {
            this._BossNameLabel.text = name;
            this._HpLabel.text = string.Format("{0}/{1}", hp, max_hp);
            this._BossHP.value = 1f;
        }

        /// <summary>
        /// Sets the second name, then hands the rest to the single-name overload.
        /// </summary>
        public void BossSetting(string name, string two_name, int max_hp, int hp)
        {
            this._TwoNameLabel.text = two_name;
            this.BossSetting(name, max_hp, hp);
        }

        public void BossTips(string tips)
        {
            this._TipsLabel.text = tips;
        }

        public MenuUIBase GetMenuUIBase
        {
            get
            {
                return this._MenuUIBase;
            }
        }
    }
}
