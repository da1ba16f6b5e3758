/*
 * Request builds a shopRareManaditeList job from an empty ShopRareManaditeListRequest and this
 * wrapper's Success, Failure and TimeOut handlers, then passes it to the base Request.
 */
namespace WebClient.API
{
	/// 魔晶石購入商品一覧
	public class ShopRareManaditeListAPI : AppAPIRequest<ShopRareManaditeListRespons>
	{
		public ShopRareManaditeListAPI()
		{
		}

		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<shopRareManaditeList>(
				new shopRareManaditeList(
					new ShopRareManaditeListRequest(), 
					new shopRareManaditeList.DelegateShopRareManaditeList( Success ), 
					new DelegateFailure( Failure ),
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}
}
