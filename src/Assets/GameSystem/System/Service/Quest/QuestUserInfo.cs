/*
 * Drives the quest screen's AP and experience gauges, the level label and the AP recovery
 * countdown. The Initialize methods store the values and set the sliders instantly. SettingAp and
 * SettingEx tween the slider over 0.15 seconds without changing the stored values, so CurrentAp
 * and CurrentEx reflect the last Initialize call. Experience shows as a whole percentage, or as
 * "-%" with a full bar when the ratio is NaN or the level label reads "100". InitializeLevel
 * therefore needs to run first for that check to see the current level.
 */
using System;
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// player情報。（BP,経験値）
    /// </summary>
    public class QuestUserInfo : MonoBehaviour
    {
        [SerializeField] private bool _IsDebug;
        [SerializeField] private UILabel _ApLabel = null;
        [SerializeField] private UISlider _ApSlider = null;
        [SerializeField] private UILabel _ExLabel = null;
        [SerializeField] private UILabel _ExValLabel = null;
        [SerializeField] private UISlider _ExSlider = null;
        [SerializeField] private UILabel _LevelLabel = null;
        [SerializeField] private UILabel _ApTimeLabel = null;

        /// <summary>
        /// Holds the last value passed to ApTimer, in seconds.
        /// </summary>
        public int ap_rec_timer_ = 0;                                   // APの回復時間[s]
        public int RECOVERY_INTERVAL_AP_ = 180;     // 1AP回復に必要な時間
        private int current_ap_ = default;
        private int max_ap_ = default;
        private int current_ex_ = default;
        private int max_ex_ = default;
        /// <summary>
        /// SettingEx sets this when current reaches max, and IsLevelUp returns it. InitializeEx
        /// does not touch it.
        /// </summary>
        private bool is_ex_max_ = false;

        public int CurrentAp => current_ap_;

        public int CurrentEx => current_ex_;

        /// <summary>
        /// Apの初期化
        /// </summary>
        public void InitializeAp(int max, int current)
        {
            max_ap_ = max;
            current_ap_ = current;
            // Example: 30 of 50 AP sets the slider to 0.6.
            float gage_val = ((float)current_ap_ / (float)max_ap_);
            _ApSlider.value = gage_val;

            //現在AP表示はフォントの色を変えて一目で判別できるように
            if (current_ap_ > max_ap_)
            {
                // AP above max prints the current value with a different NGUI colour tag than the
                // normal case. Each [-] closes the preceding tag.
                _ApLabel.text = string.Format("[fe4101]{0}[-][000000]/{1}[-]", current_ap_, max_ap_);
            }
            else
            {
                _ApLabel.text = string.Format("[000000]{0}[-][000000]/{1}[-]", current_ap_, max_ap_);
            }

        }
        /// <summary>
        /// AP
        /// </summary>
        public void SettingAp(int current, int max)
        {
            float gage_val = ((float)current / (float)max);

            // The tween starts from the slider's present value, so a new call continues from
            // wherever the previous tween left the bar.
            var ltd = LeanTween.value(this.gameObject, this._ApSlider.value, gage_val, 0.15f);
            ltd.setOnUpdate((float v) =>
            {
                _ApSlider.value = v;
            });

            //現在AP表示はフォントの色を変えて一目で判別できるように
            if (current > max)
            {
                _ApLabel.text = string.Format("[fe4101]{0}[-][000000]/{1}[-]", current, max);
            }
            else
            {
                _ApLabel.text = string.Format("[000000]{0}[-][000000]/{1}[-]", current, max);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeEx(int max, int current)
        {
            max_ex_ = max;
            current_ex_ = current;

            // Example: 250 of 1000 gives 0.25 and the label "25%". 0 of 0 gives NaN, which the
            // branch below catches.
            float gage_amount = ((float)current_ex_ / (float)max_ex_);
            /// パーセントで表示したいのでさらに100倍
            float percent = (gage_amount) * 100;

            //デバッグ用で作ったvalue部分のGameObjectの表示设定をデバッグモードのときだけに変更
            _ExValLabel.gameObject.SetActive(_IsDebug);
            // This raw-value label is visible only when _IsDebug is set, but its text is updated
            // either way.
            _ExValLabel.text = string.Format("{0}/{1}", current, max);

            //一応、０除算、レベル最大時の対応
            if (float.IsNaN(percent) || _LevelLabel.text == "100")
            {
                _ExSlider.value = 1f;
                _ExLabel.text = string.Format("-%");
            }
            else
            {
                _ExSlider.value = gage_amount;
                _ExLabel.text = string.Format("{0}%", (int)(percent));
            }
        }

        /// <summary>
        /// 経験値ゲージを％で表示
        /// </summary>
        public void SettingEx(int current, int max)
        {
            // Reaching or exceeding max flags a level up for IsLevelUp. The flag is recomputed on
            // every call.
            if (current >= max)
                is_ex_max_ = true;
            else
                is_ex_max_ = false;
            float gage_amount = ((float)current / (float)max);
            var percent = gage_amount * 100;
            // The percentage is capped at 100 only for the label. The tween target below uses the
            // uncapped ratio.
            if (percent >= 100)
            {
                percent = 100;
            }

            // Applies the same NaN or level-100 rule as InitializeEx to the tween target, so the
            // bar animates to full in that case.
            float tween_target = (float.IsNaN(percent) || _LevelLabel.text == "100") ? 1f : gage_amount;
            LeanTween.value(this.gameObject, this._ExSlider.value, tween_target, 0.15f).setOnUpdate((float v) =>
            {
                _ExSlider.value = v;
            });

            //一応、０除算、レベル最大時の対応
            if (float.IsNaN(percent) || _LevelLabel.text == "100")
            {
                // The tween started above also heads to 1 in this case, so the bar ends full.
                _ExSlider.value = 1f;
                _ExLabel.text = string.Format("-%");
            }
            else
            {
                _ExLabel.text = string.Format("{0}%", (int)(percent));
            }
        }

        /// <summary>
        /// 経験値が最大になったかを確認
        /// </summary>
        public bool IsLevelUp()
        {
            return is_ex_max_;
        }

        /// <summary>
        /// レベルの初期化
        /// </summary>
        public void InitializeLevel(int level)
        {
            _LevelLabel.text = string.Format("{0}", level);
        }

        /// <summary>
        /// APの残り時間
        /// </summary>
        public void ApTimer(int time)
        {
            // TimeSpan's default format is hh:mm:ss, so 200 seconds shows "あと 00:03:20".
            _ApTimeLabel.text = "あと " + new TimeSpan(0, 0, time);
            ap_rec_timer_ = time;
        }
    }
}
