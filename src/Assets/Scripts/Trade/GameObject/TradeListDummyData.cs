using UnityEngine;
using WebClient.API;

namespace Trade
{
	/// <summary>
	/// トレードリストのダミー.
	/// </summary>
	[CreateAssetMenu(fileName = "TradeListDummyData", menuName = "ScriptableObject/Trade/TradeListDummyData")]
	public class TradeListDummyData : ScriptableObject
	{
		/// <summary>
		/// 出品リスト.
		/// </summary>
		public TradeAPIData.MarketItemList marketItemList;
	}
}
