/*
 * Quest selection tab kinds, numbered by declaration order from 0 for Main to 4 for Raid.
 */
namespace QuestSelect
{
    /// <summary>
    /// クエスト選択のタブの種類(QuestTypeExtension.GetTypeName の名前の順)
    /// </summary>
    public enum QuestType
    {
        Main,
        Daily,
        Guerrilla,
        Event,
        Raid,
    }
}
