/*
 * Stores AP and experience values for the player panel and shows them on two sliders and their
 * labels. SetApGage, UpdateApGage, SetXpGage and UpdateXpGage change the stored values and tween a
 * slider over 0.4 seconds. SettingAPXP stores all four values but updates only the labels,
 * SettingGage sets both sliders instantly, and DecAP and AddXP arm Update to move the sliders
 * frame by frame toward the stored ratio. Experience uses two scales: the Set and Update XP
 * methods treat current_xp_ as a percentage out of 100, while SettingAPXP and AddXP divide by
 * max_xp_.
 */
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// Userのゲージを管理するクラス
    /// </summary>
    public class QuestPlayerInfo : MonoBehaviour
    {
        [SerializeField] private UILabel _Level = null;
        [SerializeField] private UISlider _APGage = null;
        [SerializeField] private UILabel _APLabel = null;
        [SerializeField] private UISlider _XPGage = null;
        [SerializeField] private UILabel _XPLabel = null;
        /// <summary>
        /// Multiplies Time.deltaTime for the XP fill in Update. The AP drain in Update does not use
        /// it.
        /// </summary>
        [SerializeField] private float _GageDuration = default;
        
        private int max_ap_ = default;
        private int max_xp_ = default;
        private int current_ap_ = default;
        private int current_xp_ = default;
        /// <summary>
        /// DecAP and AddXP set these flags. Update clears each one once its slider passes the
        /// target held in sub_ap_val_ or sub_xp_val_.
        /// </summary>
        private bool is_ap_ = false;
        private bool is_xp_ = false;
        private float sub_ap_val_ = default;
        private float sub_xp_val_ = default;

        public float CurrentAP => current_ap_;

        public float CurrentXP => current_xp_;


        /// <summary>
        /// APのゲージをLeanTweenでアニメーションさせる
        /// </summary>
        public void SetApGage(int current, int max)
        {
            this.max_ap_ = max;

            this.current_ap_ = current;

            // Example: current 30 and max 50 tween the slider from its present value to 0.6. The
            // cast to float keeps the division from being integer division.
            var ltd = LeanTween.value(this.gameObject, this._APGage.value, ((this.current_ap_) / (float)max_ap_), 0.4f);
            ltd.setOnUpdate((float val) =>
            {
                _APGage.value = val;
            });

            _APLabel.text = string.Format("{0}/{1}", current, max);
        }

        /// <summary>
        /// APのゲージアニメーションを入れる
        /// </summary>
        public void UpdateApGage(int consumption)
        {
            // Consumption is subtracted and the result floored at 0, so using 15 from 10 AP leaves
            // 0. There is no upper cap at max_ap_.
            current_ap_ -= consumption;

            if (current_ap_ <= 0)
            {
                current_ap_ = 0;
            }

            _APLabel.text = string.Format("{0}/{1}", current_ap_, max_ap_);
            var ltd = LeanTween.value(this.gameObject, this._APGage.value, ((this.current_ap_) / (float)max_ap_), 0.4f);
            ltd.setOnUpdate((float val) =>
            {
                this._APGage.value = val;
            });
        }

        /// <summary>
        /// APの値をチェックして、0以下だったらFalseを返して、APを消費するClickを出来なくするやつ
        /// </summary>
        public bool CheckAPGage()
        {
            // Reads the stored value, so the result follows the last SetApGage, UpdateApGage or
            // SettingAPXP call rather than the slider.
            if (current_ap_ <= 0)
            {
                Debug.Log("APが無くなりました。");
                return false;
            }

            return true;
        }


        public bool CheckXPGage()
        {
            // Compares against a fixed 100, which matches the percentage scale of SetXpGage and
            // UpdateXpGage rather than max_xp_.
            if (current_xp_ >= 100)
            {
                Debug.Log("XPが最大になりました。　レベルアップです。");
                return true;
            }

            return false;
        }

        /// <summary>
        /// XPのゲージをLeanTweenでアニメーションさせる
        /// </summary>
        public void SetXpGage(int current, int max)
        {
            this.max_xp_ = max;

            this.current_xp_ = current;

            // Divides by 100 whatever max is, so current 45 tweens toward 0.45 and the label reads
            // "45%".
            var ltd = LeanTween.value(this.gameObject, this._XPGage.value, ((this.current_xp_) / 100f), 0.4f);
            ltd.setOnUpdate((float val) =>
            {
                _XPGage.value = val;
            });

            if (float.IsNaN(current))
            {
                _XPGage.value = 1f;
                _XPLabel.text = string.Format("-%");
            }
            else
            {
                _XPLabel.text = string.Format("{0}%", current);
            }
        }

        /// <summary>
        /// XPのゲージアニメーションをLeanTweenで入れる
        /// </summary>
        public void UpdateXpGage(int consumption)
        {
            // Adds consumption to the stored percentage with no cap at 100, so CheckXPGage reports
            // true once the sum reaches 100.
            current_xp_ += consumption;

            var ltd = LeanTween.value(this.gameObject, this._XPGage.value, ((this.current_xp_) / 100f), 0.4f);
            ltd.setOnUpdate((float val) =>
            {
                _XPGage.value = val;
            });

            if (float.IsNaN(_XPGage.value))
            {
                _XPGage.value = 1f;
                _XPLabel.text = string.Format("-%");
            }
            else
            {
                _XPLabel.text = string.Format("{0}%", current_xp_);
            }
        }

        /// <summary>
        /// プレイヤーのレベル表示
        /// </summary>
        public void SetLevel(int level)
        {
            _Level.text = string.Format("{0}", level);
        }

        public void Settings(int user_id)   // デバック用
        {
            _Level.text = string.Format("{0}", user_id);
        }


        /// <summary>
        /// AP、XPを設定
        /// </summary>
        public void SettingAPXP(int max_ap, int max_xp, int current_ap, int current_xp)
        {
            max_ap_ = max_ap;
            max_xp_ = max_xp;
            current_ap_ = current_ap;
            current_xp_ = current_xp;

            SettingAPLabel(current_ap_, max_ap_);
            // Example: current 120 and max 100 clamp to 1, and the label shows "100%".
            SettingEXPLabel(Mathf.Clamp01(current_xp_ / (float)max_xp_));
        }

        /// <summary>
        /// ゲージの値を設定
        /// </summary>
        public void SettingGage(int ap, int max_ap, int xp, int max_xp)
        {
            // Sets both sliders at once without tweening, clamped to 0 to 1. These arguments are
            // not stored.
            _APGage.value = Mathf.Clamp01(ap / (float)max_ap);
            _XPGage.value = Mathf.Clamp01(xp / (float)max_xp);
        }

        /// <summary>
        /// 確認したらApの消費を行うためにフラグを立てて確認する
        /// </summary>
        public void DecAP(float dec)
        {
            // The target comes from the stored current_ap_ and max_ap_. For example, 20 of 50
            // gives 0.4, and Update then lowers the slider toward it.
            float val = Mathf.Clamp01(current_ap_ / (float)max_ap_);
            sub_ap_val_ = val;
            SettingAPLabel(current_ap_, max_ap_);

            is_ap_ = true;
        }

        /// <summary>
        /// 確認したらXPの加算を行うためにフラグを立てて確認する
        /// </summary>
        public void AddXP(float add)
        {
            // Example: 30 of 120 gives 0.25 and the label "25%". Update then raises the slider
            // toward 0.25.
            float val = Mathf.Clamp01(current_xp_ / (float)max_xp_);
            sub_xp_val_ = val;
            SettingEXPLabel(sub_xp_val_);

            is_xp_ = true;
        }

        /// <summary>
        /// ラベルの設定
        /// </summary>
        void SettingAPLabel(float current_ap, int max_ap)
        {
            _APLabel.text = string.Format("{0}/{1}", Mathf.Floor(current_ap), max_ap);
        }

        void SettingEXPLabel(float val)
        {
            if(float.IsNaN(val))
            {
                _XPLabel.text = string.Format("-%");
            }
            else
            {
                // The ratio is truncated, so 0.257 shows "25%".
                _XPLabel.text = string.Format("{0}%", (int)(val * 100));
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            if (is_ap_)
            {
                //apのゲージが確認したAP値以上だったら
                if (_APGage.value >= sub_ap_val_)
                {
                    // Drains by Time.deltaTime per frame, so a full bar takes about one second.
                    // Once the value drops below the target it snaps to the target and the drain
                    // stops.
                    _APGage.value -= Time.deltaTime;
                }
                else
                {
                    is_ap_ = false;
                    _APGage.value = sub_ap_val_;
                }
            }

            if (is_xp_)
            {
                // Fills by Time.deltaTime times _GageDuration per frame until the value passes the
                // target, then snaps back to it. A slider that is already above the target snaps
                // down on the next frame.
                if (_XPGage.value <= sub_xp_val_)
                {
                    _XPGage.value += Time.deltaTime * _GageDuration;
                }
                else
                {
                    is_xp_ = false;
                    _XPGage.value = sub_xp_val_;
                }
            }
        }
    }
}
