/// <summary>
/// アイテムの種類(マスターのtype)
/// </summary>
public enum MasterItemType
{
	KiraStone = 5,
}
