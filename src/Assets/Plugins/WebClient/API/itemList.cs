/*
 * Fetches the owned item list with a parameterless GET to api/item/list. itemListAPI.Request
 * builds an itemList job, whose constructor only selects GET and keeps the success delegate.
 * Success parses itemListRespons, where the items sit under responce.items, calls update() and
 * passes the result on.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class itemListRequest
	{
	}

	// レスポンス情報
	public class itemListRespons : ApiStructBase
	{
		/// <summary>
		/// Items are nested one level down, so callers read them as res.responce.items.
		/// </summary>
		public ItemListRes responce;

		public class ItemListRes
		{
			public List<Item> items;
		}
	}

	// アイテム所持一覧
	public class itemList : ApiRequestBase
	{
		// コンストラクタ
		public itemList( itemListRequest req, DelegateItemList func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateItemList( itemListRespons res, ErrorClass error );
		private DelegateItemList del_success;

		// パス
		protected string requestPath = "api/item/list";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			itemListRespons res = ParseResponse<itemListRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Runs ParseResponse on json again and does not call update() on the result.
			return ParseResponse<itemListRespons>(json);
		}

	}

	// アイテム所持一覧
	public class itemListAPI : AppAPIRequest<itemListRespons>
	{
		// リクエスト
		public void Request(  )
		{
			Request<itemList>( new itemList(  new itemListRequest()
														, new itemList.DelegateItemList(Success)
														, new DelegateFailure(Failure)
			                                            , new DelegateTimeOut(TimeOut)
			                                            ));
		}
	}


}
