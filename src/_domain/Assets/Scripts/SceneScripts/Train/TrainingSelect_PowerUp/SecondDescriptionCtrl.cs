/*
 * Fills the labels of the second step of skill creation. There is a name and a description for
 * each of the four abilities (attack, defence, Plana and limited), plus one alert line. Each
 * setter writes only its own labels, so callers may call them in any order and can call one again
 * to change just that pair.
 */
using UnityEngine;

namespace TrainingSelect_PowerUp
{
    /// <summary>
    /// スキル作成 2 段目の説明(振り分ける能力ごとの名前と説明、注意書き)
    /// </summary>
    public class SecondDescriptionCtrl : MonoBehaviour
    {
        /// <summary>
        /// All nine labels are assigned in the inspector. A setter whose label was left unassigned
        /// throws when it is called.
        /// </summary>
        [SerializeField] private UILabel _AttackLabel;
        [SerializeField] private UILabel _AttackDescription;
        [SerializeField] private UILabel _DefenceLabel;
        [SerializeField] private UILabel _DefenceDescription;
        [SerializeField] private UILabel _PlanaLabel;
        [SerializeField] private UILabel _PlanaDescription;
        [SerializeField] private UILabel _LimitedLabel;
        [SerializeField] private UILabel _LimitedDescription;
        [SerializeField] private UILabel _AlertLabel;

        public void SetAttackLabel(string in_label, string in_description)
        {
            _AttackLabel.text = in_label;
            _AttackDescription.text = in_description;
        }

        public void SetDefenceLabel(string in_label, string in_description)
        {
            _DefenceLabel.text = in_label;
            _DefenceDescription.text = in_description;
        }

        public void SetPlanaLabel(string in_label, string in_description)
        {
            _PlanaLabel.text = in_label;
            _PlanaDescription.text = in_description;
        }

        public void SetLimitedLabel(string in_label, string in_description)
        {
            _LimitedLabel.text = in_label;
            _LimitedDescription.text = in_description;
        }

        /// <summary>
        /// The alert has no separate name label, only this one text.
        /// </summary>
        public void SetAlertLabel(string in_text)
        {
            _AlertLabel.text = in_text;
        }
    }
}
