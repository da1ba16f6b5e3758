/*
 * Raid variant of the quest entry. It shows the subtitle on one label and wires the title or start
 * button by mode, as QuestItem does. It also binds a ranking button that reports kRanking. Both
 * handlers ignore clicks while the entry is moving.
 */
using UnityEngine;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用するレイドのセレクトアイテムのクラス
    //***********************************************************************
    public class QuestItemRaid : QuestItem
    {
        [SerializeField]
        private UILabel _StageTitleCenter;

        [SerializeField]
        public UIButton _RankingButton;

        protected override void SettingTitle(MasterQuestStageData stage_data, bool is_overdrive, Color color)
        {
            _StageTitleCenter.text = string.Format("{0}", stage_data.subtitle);
        }

        /// <summary>
        /// Repeats the base wiring instead of calling base, then adds the ranking handler.
        /// _RankingButton is bound in both modes. In QuestList, a Title-mode handler ignores the
        /// type and just expands the entry, while a Body-mode handler passes kRanking on to
        /// _pushStart.
        /// </summary>
        public override void SetClickEvent( ClickEvent click_event )
        {
            Debug.Log( string.Format( "QuestItemRaid:SetClickEvent" ) );
            UIButton    button = GetComponent<UIButton>();
            button.enabled = (mode_ != Mode.Body);
            QuestItemButtonType button_type = QuestItemButtonType.kTitle;

            // モードがBodyの時はスタートボタンを対象にする.
            if (mode_ == Mode.Body)
            {
                button = _StartButton;
                button_type = QuestItemButtonType.kStart;
            }

            EventDelegate.Set(button.onClick, () =>
            {
                if (is_moving == false)
                {
                    click_event(button_type);
                }
                else
                {
                    Debug.Log("QuestItem: Moving");
                }
            });

            EventDelegate.Set(_RankingButton.onClick, () =>
            {
                if (is_moving == false)
                {
                    Debug.Log( string.Format( "QuestItemRaid:click_event:_RankingButton" ) );
                    click_event(QuestItemButtonType.kRanking);
                }
                else
                {
                    Debug.Log("QuestItem: Moving");
                }
            });
        }
    }
}
