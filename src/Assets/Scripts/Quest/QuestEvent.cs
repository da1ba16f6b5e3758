namespace Quest
{
    /// <summary>
    /// ボス遭遇のイベント(randomEventData.eventId: Definitions.QuestEventID の S_BOSS, BOSS)
    /// </summary>
    public enum QuestEventEnum
    {
        defeatEvent = 6,
        rivalCharacterEvent = 7,
    }

    /// <summary>
    /// チャンスゾーン中か(questStatuses の czPlay)
    /// </summary>
    public enum ChanceZonePlay
    {
        PLAY = 1,
    }

    /// <summary>
    /// チャンスゾーンの種類(questStatuses の czRank)
    /// </summary>
    public enum ChanceZoneRank
    {
        OVER_DRIVE = 1,
        HYPER_OVER_DRIVE = 2,
    }

    /// <summary>
    /// クエストを始めたボタンの種類(breakQuestData.type: 1, 2 はメイン、13 宝箱、15 旅のイベント)
    /// </summary>
    public enum ChapterPushButtons
    {
        BUTTON_TYPE_STAGE = 1,
        BUTTON_TYPE_BOSS = 2,
        BUTTON_TYPE_CHEST = 13,
        BUTTON_TYPE_TRAVEL = 15,
    }

    public partial class QuestState : StateMachineBase<QuestState>
    {
        /// <summary>
        /// ボス遭遇中にホームボタンを押したとき(戻るかは確認のポップアップが決める)
        /// </summary>
        public class QuestStateStageEnd : StateBase<QuestState>
        {
        }
    }
}
