namespace TreasureChest
{
	/// <summary>
	/// マップのエリアアイコンのプール
	/// </summary>
	public class AreaPool : PoolHolder
	{
	}
}
