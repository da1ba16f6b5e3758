/*
 * Counts a recovery time down in real time and raises the current value by one each time another
 * range-length interval has passed, reporting through two callbacks. startCountdown stores the
 * callbacks and the values, Update polls while counting is on, and counting stops once current
 * reaches max. A non-positive recovery time reports once and starts no countdown.
 */
using UnityEngine;

/// <summary>
/// リカバータイマー
/// </summary>
public class RecoveryTimerBase : MonoBehaviour
{
    /// <summary>
    /// カウント開始
    /// </summary>
    /// <param name="in_update">数値更新メソッド</param>
    /// <param name="in_time_update">時間更新メソッド</param>
    public void startCountdown(int in_current, int in_max, int in_recovery_time, int in_recovery_time_range,
                                                                UpdateEventHandler in_update, TimeUpdateEventHandler in_time_update)
    {
        // With no time left, both handlers are called at once with the given values, and the
        // callbacks and counters are not stored.
        if (in_recovery_time <= 0)
        {
            is_count_down_ = false;

            in_update(in_current, in_max);
            in_time_update(in_recovery_time);

            return;
        }

        on_update_ = in_update;
        on_time_update_ = in_time_update;

        current_ = in_current;
        max_ = in_max;

        recovery_ = in_recovery_time;

        recovery_time_range_ = in_recovery_time_range;

        start_time_ = Time.realtimeSinceStartup;

        is_count_down_ = true;
    }

    private void Update()
    {
        if(is_count_down_)
        {
            _setTimeCount();
        }
    }

    private void _setTimeCount()
    {
        // Seconds still left until full, measured with realtimeSinceStartup, which is not affected
        // by Time.timeScale.
        int now_time = recovery_ - Mathf.FloorToInt(Time.realtimeSinceStartup - start_time_);

        // The time handler is called every frame while counting, even when the whole-second value
        // has not changed.
        on_time_update_(now_time);

        // Example: max 5, range 60, now_time 130 gives progress 300 - 130 = 170, and integer
        // division gives count 170 / 60 = 2.
        int progress_time = (max_ * recovery_time_range_) - now_time;

        int count_value = (progress_time / recovery_time_range_);

        // Only one step is taken per frame, so if several intervals have passed, current catches
        // up over later frames.
        if(count_value > current_)
        {
            current_++;

            on_update_(current_, max_);

            if (current_ >= max_)
            {
                is_count_down_ = false;
            }
        }
    }

    public delegate void UpdateEventHandler(int in_current, int in_max);
    public delegate void TimeUpdateEventHandler(int in_time);

    private UpdateEventHandler on_update_;
    private TimeUpdateEventHandler on_time_update_;

    private int current_;
    private int max_;

    private int recovery_;
    private int recovery_time_range_;

    private float start_time_;

    private bool is_count_down_;
}
