/*
 * Names the quest list item kinds by their numeric type values 1, 2 and 4.
 */
namespace QuestCommon
{
	/// <summary>
	/// クエストリストの項目の種類（questListRespons.CurrentTypeData.type）
	/// </summary>
	public enum QuestScrollItemType
	{
		kMain = 1,
		kSubdue = 2,
		kRaid = 4,
	}
}
