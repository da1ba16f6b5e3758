/*
 * One shop purchase record: points, price and a raw date-time string.
 */
namespace WebClient.Struct
{
	public class ShopHistory
	{
		public int addPoint;
		public int purchasePoint;
		public int reamanadites;
		public int price;
		public string dateTime;
	}
}
