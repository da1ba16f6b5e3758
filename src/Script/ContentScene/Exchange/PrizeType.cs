namespace Exchange
{
	/// <summary>
	/// 交換で手に入る物の種類（marketListRespons.MarketItem.targetItemType、ItemIcon.ItemCategory と同じ値）
	/// </summary>
	public enum PrizeType
	{
		Weapon = 1,
		Costume = 2,
	}
}
