/*
 * Drives one allocation button in skill creation: it shows a point value in the button's label,
 * tints that label red or black, and switches whether the button can be pressed.
 */
using System;
using UnityEngine;

namespace TrainingSelect_PowerUp
{
    /// <summary>
    /// スキル作成の能力振り分けボタン(振り分けた値を表示する)
    /// </summary>
    public class ForceButtonCtrl : MonoBehaviour
    {
        public enum ColorType
        {
            Black,
            Red,
        }

        [SerializeField]
        private UILabel _PointLabel;

        public void SetPoint(int in_point)
        {
            _PointLabel.text = in_point.ToString();
        }

        public void SetLabelColor(ColorType in_color)
        {
            // Any value other than Red, including Black, gives a black label.
            _PointLabel.color = in_color == ColorType.Red ? Color.red : Color.black;
        }

        public void SetButtonEnable(bool in_enable)
        {
            GetComponent<UIButton>().isEnabled = in_enable;
        }

        /// <summary>
        /// 押せるかだけを切り替える(見た目はそのまま)
        /// </summary>
        public void SetButtonCollider(bool in_enable)
        {
            GetComponent<Collider>().enabled = in_enable;
        }

        public void onPush(Action in_env)
        {
            // NGUI's EventDelegate.Set clears the onClick list before adding, so each call keeps
            // only the latest action. A null action makes clicks do nothing.
            EventDelegate.Set(GetComponent<UIButton>().onClick, () =>
            {
                if (in_env != null) in_env();
            });
        }
    }
}
