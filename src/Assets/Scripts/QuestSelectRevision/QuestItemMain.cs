/*
 * Builds the main-story heading. A normal entry formats the section id, subtitle and section
 * number into one comma-joined string, then splits it back onto the top, center and bottom labels.
 * An overdrive entry shows only the subtitle in the center label, with the outer labels hidden.
 * The effect color is not used.
 */
using UnityEngine;
using System;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用するメインのセレクトアイテムのクラス
    //***********************************************************************
    public class QuestItemMain : QuestItem
    {
        [SerializeField]
        private UILabel _MainTop;
        [SerializeField]
        private UILabel _MainCenter;
        [SerializeField]
		private UILabel _MainBottom;

        /// <summary>
        /// Reads parts 0 to 2 of the split, so the input must contain at least two commas.
        /// </summary>
        private void SettingChapterInMain( string subtitle ) {

            var subtitles = subtitle.Split(',');

            _MainTop.gameObject.SetActive(true);
            _MainBottom.gameObject.SetActive(true);

            _MainTop.text = subtitles[0];
            _MainCenter.text = subtitles[1];
            _MainBottom.text = subtitles[2];
        }

        private void SettingChapterInMainOverDrive( string subtitle) {
            _MainTop.gameObject.SetActive(false);
            _MainCenter.text = subtitle;
            _MainBottom.gameObject.SetActive(false);
        }

        protected override void SettingTitle(MasterQuestStageData stage_data, bool is_overdrive, Color color)
        {
            if ( is_overdrive == false )
            {
                // {2:00} pads the section number to two digits, so questSectionNo 3 is shown as
                // 03.
                SettingChapterInMain( string.Format(
                    "第{0}章,{1},ステージ{2:00}", stage_data.questSectionId, stage_data.subtitle, stage_data.questSectionNo ) );
            }
            else
            {
                SettingChapterInMainOverDrive(stage_data.subtitle);
            }
        }
    }
}
