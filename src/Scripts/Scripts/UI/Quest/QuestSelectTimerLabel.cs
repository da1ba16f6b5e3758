/*
 * Shows a countdown of a deadline measured against a RealTimeTimer's elapsed seconds. It formats
 * hours, minutes and seconds into label_format_. SetTimer draws the label once and subscribes to
 * on_change only while time remains. The label unsubscribes itself when the countdown reaches zero
 * and when it is destroyed.
 */
using System;
using UnityEngine;

/// <summary>
/// 時間を表示するだけのラベル
/// </summary>
public class QuestSelectTimerLabel : MonoBehaviour {
    [SerializeField]
    UILabel label_;

    [SerializeField, TextArea]
    string label_format_;

    RealTimeTimer timer_;
    int time_;

    /// <summary>
    /// 時間計測開始
    /// </summary>
    public void SetTimer(RealTimeTimer timer, int time) {
        // Any earlier subscription is removed first, so calling SetTimer repeatedly never adds a
        // second handler.
        if (timer_ != null) {
            timer_.on_change -= UpdateTime;
            timer_ = null;
            time_ = 0;
        }

        if (timer != null) {
            var remaining_time = GetRemainingTime(time, timer.elapsed_time);
            UpdateLabel(remaining_time);

            // With no time left the label already shows zero and no handler is added.
            if (remaining_time > 0) {
                this.timer_ = timer;
                this.time_ = time;
                timer_.on_change += UpdateTime;
            }
        }
    }

    void UpdateTime(int time) {
        var remaining_time = GetRemainingTime(this.time_, time);
        if(remaining_time <= 0) {
            // Unsubscribes from inside the handler; the label is then drawn at zero.
            SetTimer(null, 0);
        }
        UpdateLabel(remaining_time);
    }

    void UpdateLabel(int time) {
        // Example: 3725 seconds gives 1 h 2 m 5 s. Hours runs 0 to 23, so 90000 seconds shows 1
        // hour.
        var span = new System.TimeSpan(0, 0, time);
        
        label_.text = string.Format(label_format_, span.Hours, span.Minutes, span.Seconds);
    }

    void OnDestroy() {
        SetTimer(null, 0);
    }

    static int GetRemainingTime(int time, int elapsed_time) {
        var remaining_time = time - elapsed_time;
        if(remaining_time < 0) {
            remaining_time = 0;
        }

        return remaining_time;
    }
}
