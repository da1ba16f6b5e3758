/*
 * Counts down a time span and writes it to a label as minutes:seconds. There are two tick paths.
 * Update subtracts a second each time a second of frame time has built up, while is_timer_ is set
 * and is_coroutine_ is clear. StartChanceZoneTimer switches to a coroutine that waits for
 * is_timer_, sleeps one second, subtracts and restarts itself. ReleaseChanceZoneTimer stops the
 * coroutines and hands ticking back to Update.
 */
namespace Quest
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class QuestChanceZoneTimer : MonoBehaviour
    {
        [SerializeField]
        private UILabel _TimerLabel;
        private float temp_timer_;
        private bool is_timer_;
        private bool is_coroutine_;
        private TimeSpan ts_ = new TimeSpan();

        /// <summary>
        /// Zeroes the span without touching the label or the running flag.
        /// </summary>
        public void ChanceZoneTimerRelease()
        {
            this.ts_ = new TimeSpan(0, 0, 0);
        }

        public void ChanceZoneTimerSetting(int time)
        {
            this.ts_ = new TimeSpan(0, 0, time);
            // TotalMinutes is used so spans over an hour still show as minutes. For example, 3725
            // s shows "62:05".
            this._TimerLabel.text = $"あと\n{(int)this.ts_.TotalMinutes:00}:{this.ts_.Seconds:00}";
        }

        public void ChanceZoneTimerSetting(int h, int m, int s)
        {
            this.ts_ = new TimeSpan(h, m, s);
            this._TimerLabel.text = $"あと\n{(int)this.ts_.TotalMinutes:00}:{this.ts_.Seconds:00}";
        }

        /// <summary>
        /// Start and Stop only toggle the flag, so in Update mode the countdown resumes from the
        /// remaining span.
        /// </summary>
        public void ChanceZoneTimerStart()
        {
            this.is_timer_ = true;
        }

        public void ChanceZoneTimerStop()
        {
            this.is_timer_ = false;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Debug.Log($"<color=blue>{DateTime.Now} にバックグラウンドへ離脱しました。</color>");
            }
            else
            {
                Debug.Log($"<color=blue>{DateTime.Now} にバックグラウンドから復帰しました。</color>");
            }
        }

        public void ReleaseChanceZoneTimer()
        {
            this.is_timer_ = false;
            this.StopAllCoroutines();
            this.is_coroutine_ = false;
        }

        public void StartChanceZoneTimer()
        {
            this.is_timer_ = true;
            this.is_coroutine_ = true;
            this.StartCoroutine(this.TimerStartCoroutine());
        }

        public void StopChanceZoneTimer()
        {
            this.is_timer_ = false;
        }

        /// <summary>
        /// Each run ticks once and then starts a fresh copy of itself, so ticking continues until
        /// StopAllCoroutines in ReleaseChanceZoneTimer. While is_timer_ is false, the current run
        /// waits at the first yield.
        /// </summary>
        private IEnumerator TimerStartCoroutine()
        {
            yield return new WaitWhile(() => !this.is_timer_);
            yield return new WaitForSeconds(1f);
            this.ts_ -= TimeSpan.FromSeconds(1.0);
            // At or below zero the label shows 00:00, and the next run still subtracts another
            // second.
            if (this.ts_ <= TimeSpan.Zero)
            {
                this._TimerLabel.text = $"あと\n{0:00}:{0:00}";
                this.StopCoroutine(this.TimerStartCoroutine());
            }
            else
            {
                this._TimerLabel.text = $"あと\n{(int)this.ts_.TotalMinutes:00}:{this.ts_.Seconds:00}";
            }
            this.StartCoroutine(this.TimerStartCoroutine());
        }

        private void Update()
        {
            // temp_timer_ builds up frame time. Once the span is at zero it is no longer reset, so
            // 00:00 is rewritten on every later frame.
            if (this.is_timer_ && !this.is_coroutine_)
            {
                this.temp_timer_ += Time.deltaTime;
                if (this.temp_timer_ >= 1f)
                {
                    if (this.ts_ <= TimeSpan.Zero)
                    {
                        this._TimerLabel.text = $"あと\n{0:00}:{0:00}";
                    }
                    else
                    {
                        this.ts_ -= TimeSpan.FromSeconds(1.0);
                        this._TimerLabel.text = $"あと\n{(int)this.ts_.TotalMinutes:00}:{this.ts_.Seconds:00}";
                        this.temp_timer_ = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Setting this to false pauses both tick paths, the same as StopChanceZoneTimer.
        /// </summary>
        public bool IsTimer
        {
            get
            {
                return this.is_timer_;
            }
            set
            {
                this.is_timer_ = value;
            }
        }
    }
}
