/*
 * Drives an NGUI progress bar from a current/max pair, clamping the ratio into 0..1 and playing a
 * color tween when the gauge is full or the ratio is undefined. updateGauge is the public entry
 * point, and setActive shows or hides the whole object.
 */
using UnityEngine;

/// <summary>
/// ゲージの表示
/// </summary>
public class GaugeControllerBase : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar gauge_ = null;

    [SerializeField]
    private TweenColor color_anim_ = null;

    public void setActive(bool in_enabled)
    {
        gameObject.SetActive(in_enabled);
    }

    public void updateGauge(int in_current, int in_max)
    {
        _updateGauge(in_current, in_max);
    }

    /// <summary>
    /// ゲージの増減
    /// </summary>
    /// <param name="in_current"></param>
    /// <param name="in_max"></param>
    private void _updateGauge(int in_current, int in_max)
    {
        // With in_max 0 and in_current 0, 0f/0f gives NaN, which is caught below. With in_current
        // 5 and in_max 0 the result is Infinity, which is not NaN, so it takes the full branch and
        // is clamped to 1.
        float value = (float)in_current / (float)in_max;

        if (float.IsNaN(value))
        {
            if (color_anim_ != null)
            {
                color_anim_.enabled = true;
                color_anim_.PlayForward();
            }

            value = 1f;
        }
        else
        {
            if (color_anim_ != null)
            {
                if (value >= 1f)
                {
                    color_anim_.enabled = true;
                    color_anim_.PlayForward();
                }
                else
                {
                    // Rewinds the tween before disabling it, so a gauge that drops below full goes
                    // back to the tween's starting color.
                    color_anim_.ResetToBeginning();
                    color_anim_.enabled = false;
                }
            }
        }

        // Also covers over-max and negative input, for example 12 of 10 gives 1.2, shown as 1.
        value = Mathf.Clamp01(value);

        gauge_.value = value;
    }
}
