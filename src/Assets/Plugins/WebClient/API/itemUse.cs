/*
 * Uses one item with a GET to api/item/{0}, where the item id is the only path value.
 * itemUseAPI.Request wraps the id, and the constructor formats it into param.url_. Success parses
 * itemUseRespons, whose responce holds type, value and afterPoint, calls update() and passes it
 * with the error to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class itemUseRequest
	{
		/// <summary>
		/// The empty default is replaced in the constructor, so a null id passed in stays null, and
		/// string.Format then writes it as an empty string.
		/// </summary>
		public string itemId = string.Empty;

		// コンストラクタ
		public itemUseRequest( string in_itemId )
		{
			itemId = in_itemId;
		}
	}

	// レスポンス情報
	public class itemUseRespons : ApiStructBase
	{
		public ItemUseAfter responce;

		public class ItemUseAfter
		{
			public int type;
			public int value;
			public int afterPoint;
		}
	}

	// アイテム使用
	public class itemUse : ApiRequestBase
	{
		// コンストラクタ
		public itemUse( itemUseRequest req, DelegateItemUse func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			param.url_ = string.Format( param.url_, req.itemId ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateItemUse( itemUseRespons res, ErrorClass error);
		private DelegateItemUse del_success;

		// パス
		protected string requestPath = "api/item/{0}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			itemUseRespons res = ParseResponse<itemUseRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Parses json again and leaves out update().
			return ParseResponse<itemUseRespons>(json);
		}

	}

	// アイテム使用
	public class itemUseAPI : AppAPIRequest<itemUseRespons>
	{
		// リクエスト
		public void Request( string itemId )
		{
			Request<itemUse>( new itemUse(  new itemUseRequest( itemId )
															, new itemUse.DelegateItemUse(Success)
															, new DelegateFailure(Failure)
			                                                , new DelegateTimeOut(TimeOut)
			                                                ));
		}
	}


}
