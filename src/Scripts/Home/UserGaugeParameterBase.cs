/*
 * Base for player parameter displays. _updateValue writes the current and max text, sets the color
 * and recovery label visibility, and forwards the pair to the gauge. _updateRecoverTime shows
 * remaining seconds. Their signatures match RecoveryTimerBase's UpdateEventHandler and
 * TimeUpdateEventHandler, so they can serve as that timer's callbacks.
 */
using UnityEngine;

namespace HomeMenu
{
    /// <summary>
    /// プレイヤーのパラメータゲージ
    /// </summary>
    public class UserGaugeParameterBase : MonoBehaviour
    {
        /// <summary>
        /// Color for values at or below max, while over_color_ is used only when current exceeds
        /// max.
        /// </summary>
        [SerializeField]
        private Color unover_color_ = default(Color);

        [SerializeField]
        private Color over_color_ = default(Color);

        [SerializeField]
        private GaugeControllerBase gauge_ctrl_ = default(GaugeControllerBase);

        [SerializeField]
        private UILabel current_text_ = default(UILabel);

        [SerializeField]
        private UILabel max_text_ = default(UILabel);

        [SerializeField]
        private UILabel recover_time_ = default(UILabel);

        [SerializeField]
        private BoxCollider collider_ = default(BoxCollider);

        /// <summary>
        /// When set, the below-max branch leaves the recovery label's active state unchanged
        /// instead of showing it. Reaching max still hides it.
        /// </summary>
        [SerializeField]
        private bool unuse_timer_;

        public void setColliderEnable(bool in_enabled)
        {
            collider_.enabled = in_enabled;
        }

        /// <summary>
        /// 数値の更新
        /// </summary>
        /// <param name="in_current">現在の数値</param>
        /// <param name="in_max">上限値</param>
        protected void _updateValue(int in_current, int in_max)
        {
            _updateText(in_current, in_max);
            _updateGauge(in_current, in_max);
        }

        /// <summary>
        /// 回復までの時間の更新
        /// </summary>
        /// <param name="in_time"></param>
        protected void _updateRecoverTime(int in_time)
        {
            // Example: 125 seconds prints "あと00:02:05", and 90005 seconds prints with a day part,
            // "あと1.01:00:05".
            recover_time_.text = "あと" + new System.TimeSpan(0, 0, in_time).ToString();
        }

        /// <summary>
        /// 現在のパラメータのUI表示
        /// </summary>
        /// <param name="in_current">現在の数値</param>
        /// <param name="in_max">上限値</param>
        private void _updateText(int in_current, int in_max)
        {
            current_text_.text = in_current.ToString();
            max_text_.text = in_max.ToString();

            // At or above max the recovery time is hidden. Exactly max uses unover_color_, and
            // anything above it, for example 12 of 10, uses over_color_.
            if (in_current >= in_max)
            {
                recover_time_.gameObject.SetActive(false);

                var color = unover_color_;

                if (in_current > in_max)
                {
                    color = over_color_;
                }

                current_text_.color = color;
            }
            else
            {
                if (unuse_timer_ == false)
                {
                    recover_time_.gameObject.SetActive(true);
                }

                current_text_.color = unover_color_;
            }
        }

        /// <summary>
        /// ゲージの増減
        /// </summary>
        /// <param name="in_current">現在の数値</param>
        /// <param name="in_max">上限値</param>
        protected void _updateGauge(int in_current, int in_max)
        {
            // The gauge controller computes and clamps the ratio itself and handles a max of 0.
            gauge_ctrl_.updateGauge(in_current, in_max);
        }
    }
}
