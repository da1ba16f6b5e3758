/*
 * Lays out the daily-quest heading on three labels from a stage subtitle. A normal entry splits
 * the subtitle on commas into top, center and bottom text and tints the center label with the
 * effect color. An overdrive entry hides the outer labels and puts the whole subtitle in the
 * center.
 */
using UnityEngine;
using System;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用するデイリーのセレクトアイテムのクラス
    //***********************************************************************
    public class QuestItemDaily : QuestItem
    {
        [SerializeField]
        private UILabel _DailyTop;
        [SerializeField]
        private UILabel _DailyCenter;
        [SerializeField]
        private UILabel _DailyBottom;

        /// <summary>
        /// Needs at least three comma-separated parts, or subtitles[2] throws
        /// IndexOutOfRangeException. Any parts past the third are ignored.
        /// </summary>
        private void SettingChapterInDaily( string subtitle, Color color) {

            var subtitles = subtitle.Split(',');

            _DailyTop.gameObject.SetActive(true);
            _DailyBottom.gameObject.SetActive(true);

            _DailyTop.text = subtitles[0];
            _DailyCenter.effectColor = color;
            _DailyCenter.text = subtitles[1];
            _DailyBottom.text = subtitles[2];
        }

        /// <summary>
        /// No color is applied here, so the center label keeps whatever effect color it already
        /// had.
        /// </summary>
        private void SettingChapterInOverDailyDrive( string subtitle) {
            _DailyTop.gameObject.SetActive(false);
            _DailyCenter.text = subtitle;
            _DailyBottom.gameObject.SetActive(false);
        }

        protected override void SettingTitle(MasterQuestStageData stage_data, bool is_overdrive, Color color)
        {
            if ( is_overdrive == false )
            {
                SettingChapterInDaily( stage_data.subtitle, color );
            }
            else
            {
                SettingChapterInOverDailyDrive(stage_data.subtitle);
            }
        }
    }
}
