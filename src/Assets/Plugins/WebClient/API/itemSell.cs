/*
 * Sells an item with a GET to api/item/sell/{0}/{1}/{2}, whose path carries the item id, item type
 * and count as strings. itemSellAPI.Request passes its three strings into itemSellRequest, and the
 * itemSell constructor formats them into param.url_. Success parses itemSellResponse, whose
 * responce.items holds the returned item list, then calls update() and the success delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class itemSellRequest
	{
		public string itemId;
		public string itemType;
		/// <summary>
		/// The count is a string, so the caller formats it, and it is placed into the URL
		/// unchanged.
		/// </summary>
		public string cnt;

		// コンストラクタ
		public itemSellRequest( string in_itemId, string in_itemType, string in_cnt )
		{
			itemId = in_itemId;
			itemType = in_itemType;
			cnt = in_cnt;
		}
	}

	// レスポンス情報
	public class itemSellResponse : ApiStructBase
	{
		public itemSellRes responce;

		public class itemSellRes
		{
			public List<Item> items;
		}
	}

	// アイテム売却
	public class itemSell : ApiRequestBase
	{
		// コンストラクタ
		public itemSell( itemSellRequest req, DelegateItemSell func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// Argument order is itemId, itemType, cnt, matching the {0}/{1}/{2} segments. Because
			// all three are strings, passing the type and the id the wrong way round still
			// compiles.
			param.url_ = string.Format( param.url_, req.itemId, req.itemType, req.cnt ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateItemSell( itemSellResponse res, ErrorClass error );
		private DelegateItemSell del_success;

		// パス
		protected string requestPath = "api/item/sell/{0}/{1}/{2}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			itemSellResponse res = ParseResponse<itemSellResponse> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<itemSellResponse>(json);
		}

	}

	// アイテム売却
	public class itemSellAPI : AppAPIRequest<itemSellResponse>
	{
		// リクエスト
		public void Request( string itemId, string itemType, string cnt)
		{
			Request<itemSell>( new itemSell(  new itemSellRequest( itemId, itemType, cnt )
														, new itemSell.DelegateItemSell(Success)
														, new DelegateFailure(Failure)
			                                            , new DelegateTimeOut(TimeOut)
			                                            ));
		}
	}


}
