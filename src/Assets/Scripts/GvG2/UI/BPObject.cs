/*
 * Shows the user's BP as a colored "current/max" label, a progress bar and a recovery time label.
 * It subscribes to the global user parameter's BP events in Start and unsubscribes in OnDestroy.
 * Colors set in the Inspector are turned into NGUI color tags once, in Initialize, before the
 * first label is built.
 */
using UnityEngine;

namespace GvG2.UI
{
    public class BPObject : MonoBehaviour
    {
        [SerializeField]
        private UILabel value_label_ = null;
        [SerializeField]
        private UILabel recover_time_label_ = null;
        [SerializeField]
        private UIProgressBar bar_ = null;

        /// <summary>
        /// These hold the NGUI color tags built in Initialize from the two Inspector colors below.
        /// </summary>
        private string value_normal_color_code_;
        private string value_over_color_code_;

        [SerializeField]
        private Color value_normal_color_ = Color.white;
        [SerializeField]
        private Color value_over_color_ = Color.white;

        private void SetValue(int current, int max)
        {
            // The over color is used only when current is above max; the slash and max always use
            // the normal color.
            var color_code = (current > max) ? value_over_color_code_ : value_normal_color_code_;
            // For example, current 12, max 10, an over color of pure red and a normal color of
            // white give "[FF0000]12[-][FFFFFF]/10[-]". Each "[-]" ends the color that came before
            // it.
            value_label_.text = color_code + current + "[-]" + value_normal_color_code_ + "/" + max + "[-]";

            var value = 0.0f;
            // A max of 0 or less leaves the bar at 0 instead of dividing by zero. Otherwise the
            // bar gets current/max as is; for example, 12/10 gives 1.2.
            if (0 < max)
            {
                value = (float)current / (float)max;
            }
            bar_.value = value;
        }

        private void SetRecoverTime(int time)
        {
            if (0 < time)
            {
                var span = new System.TimeSpan(0, 0, time);
                // TimeSpan's default format is hh:mm:ss under one day; for example, 90 seconds
                // shows "00:01:30".
                recover_time_label_.text = span.ToString();
                recover_time_label_.gameObject.SetActive(true);
            }
            else
            {
                recover_time_label_.gameObject.SetActive(false);
            }
        }

        private void Initialize()
        {
            // The color tags must exist before SetValue runs below, since it builds the label from
            // them.
            value_normal_color_code_ = ToNGUIColorCode(value_normal_color_);
            value_over_color_code_ = ToNGUIColorCode(value_over_color_);

            var user_parameter = GameSystem.instance.user_parameter_;
            user_parameter.BPUpdateEvent += SetValue;
            SetValue(user_parameter.current_bp, user_parameter.max_bp);

            user_parameter.BPRecoverTimeUpdateEvent += SetRecoverTime;
            // Starts with the recovery label hidden until the first recovery time event arrives.
            SetRecoverTime(0);
        }

        private void Start()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            var user_parameter = GameSystem.instance.user_parameter_;
            user_parameter.BPUpdateEvent -= SetValue;
            user_parameter.BPRecoverTimeUpdateEvent -= SetRecoverTime;
        }

        private string ToNGUIColorCode(Color color)
        {
            // Builds an NGUI color tag from the RGB channels only, ignoring alpha; for example,
            // pure green gives "[00FF00]".
            return "[" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + "]";
        }

        private static string ToHex(float component)
        {
            // Clamps a channel to 0–1, scales it to 0–255, rounds and writes it as two uppercase
            // hex digits; for example, 1.0 gives "FF" and 0 gives "00".
            return Mathf.RoundToInt(Mathf.Clamp01(component) * 255.0f).ToString("X2");
        }
    }
}
