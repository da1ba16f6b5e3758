/*
 * Detects a stalled download: callers feed in the current progress repeatedly, and a timeout is
 * reported only after that value stays unchanged for TimeOutTime milliseconds, measured with a
 * Stopwatch. Any change in progress restarts the wait, so a slow but moving transfer is not timed
 * out here. Dispose drops the Stopwatch, after which the other methods cannot be used.
 */
using System.Diagnostics;

using UnityEngine;

namespace WebClient
{
    /// <summary>
    /// Http通信のタイムアウト時間の取得
    /// </summary>
    public class HttpElapseTime
    {
        /// <summary> ダウンロード割合( 0 ～ 1 ) </summary>
        private float _progress;

        /// <summary> 計測用ストップウォッチ </summary>
        private Stopwatch _stop_watch;

        /// <summary>
        /// タイムアウト時間
        /// </summary>
        private int _TimeOutTime = 10000;

        /// <summary>
        /// タイムアウト時間
        /// ミリ秒
        /// </summary>
        public int TimeOutTime
        {
            get{ return _TimeOutTime; }
            set{ _TimeOutTime = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpElapseTime()
        {
            Initialization();
        }

        public void ResetStopWatch()
        {
            if (_stop_watch.IsRunning)
            {
                _stop_watch.Stop();
                _stop_watch.Reset();
            }

            // Progress is cleared on every call, even when the watch was idle, so the next
            // differing value counts as a change.
            _progress = 0;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialization()
        {
            _stop_watch = new Stopwatch();

            // ダウンロード割合( 0 ～ 1 )
            _progress = 0f;
        }

        /// <summary>
        /// 通信中にタイムアウトしていないか確認します。
        /// 進捗状況が変更がない状態で規定時間が経過するとタイムアウトとなり、falseが戻ります。
        /// </summary>
        /// <param name="www_progress">WWW進捗状況</param>
        /// <returns>true:通信中, false:既定時間の経過で通信コネクションが切れた</returns>
        public bool IsInCommunication(float www_progress)
        {
            // 進捗状況に変更があるなら
            if (_progress != www_progress)
            {
                // ストップウォッチが計測中なら
                if (_stop_watch.IsRunning)
                {
                    // ストップウォッチをリセット
                    ResetStopWatch();
                }

                // 進捗率の更新
                _progress = www_progress;

                return true;
            }

            // 進捗状況に変更がない場合

            // ストップウォッチが停止中なら
            if (_stop_watch.IsRunning == false)
            {
                // 計測を開始
                _stop_watch.Start();
                // The first unchanged reading only starts timing; it never reports a timeout
                // itself.
                return true;
            }

            // 既定時間が経過したか
            if (_stop_watch.ElapsedMilliseconds >= TimeOutTime)
            {
                // ストップウォッチをリセット
                ResetStopWatch();
                // With TimeOutTime 10000 and progress stuck at 0.4, a call at 10000 ms returns
                // false; the reset also zeroes stored progress, so the next call sees 0.4 as new
                // and returns true.
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            _stop_watch = null;
        }
    }
}
