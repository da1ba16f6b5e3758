/*
 * Shows the stage subtitle on a single center label. The overdrive flag and the effect color are
 * ignored.
 */
using UnityEngine;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用する上記以外のセレクトアイテムのクラス
    //***********************************************************************
    public class QuestItemOther : QuestItem
    {
        [SerializeField]
        private UILabel _OtherCenter;

        protected override void SettingTitle(MasterQuestStageData stage_data, bool is_overdrive, Color color)
        {
            _OtherCenter.text = string.Format("{0}", stage_data.subtitle);
        }
    }
}
