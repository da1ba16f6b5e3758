/*
 * This is an editor-created asset holding a market item list, which ExchangeManager exposes
 * through market_list_dummy_data.
 */
using UnityEngine;

namespace Exchange
{
	[CreateAssetMenu(fileName = "MarketListDummyData", menuName = "ScriptableObject/Exchange/MarketListDummyData")]
	public class MarketListDummyData : ScriptableObject
	{
		public WebClient.API.marketListRespons.MarketItemList marketItemList;
	}
}
