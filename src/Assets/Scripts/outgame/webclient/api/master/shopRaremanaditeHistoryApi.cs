/*
 * Fetches the rare manadite purchase history. shopRaremanaditeHistoryAPI.Request builds a
 * shopRaremanaditeHistory job with an empty request and its own handlers. The job issues a GET to
 * a path with no placeholders. It parses the reply into a list of ShopHistory entries and calls
 * the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// 更新履歴
	public class shopRaremanaditeHistoryRequest
	{
		public shopRaremanaditeHistoryRequest()
		{
		}
	}

	public class shopRaremanaditeHistoryResponse : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// There is no initializer, so this is null unless parsing fills it; check it before
		/// iterating.
		/// </summary>
		public System.Collections.Generic.List<WebClient.Struct.ShopHistory> history;
	}

	public class shopRaremanaditeHistory : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegateShopRaremanaditeHistory(shopRaremanaditeHistoryResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateShopRaremanaditeHistory del_success = null;

		/// リクエストパス
		protected string requestPath = "api/shop/raremanadite/history";

		/// コンストラクタ
		public shopRaremanaditeHistory(shopRaremanaditeHistoryRequest req, DelegateShopRaremanaditeHistory func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			// There is no string.Format here because the history path has no placeholder to fill.
			this.param.method_ = MethodType.GET;

			this.del_success = func;
		}

		/// パスのプロパティ
		public override string Path {
			get { return this.requestPath; }
		}

		/// 通信成功時
		public override void Success (WWW www_)
		{
			base.Success(www_);
			shopRaremanaditeHistoryResponse response = this.ParseResponse<shopRaremanaditeHistoryResponse>(this.json);
			response.update();
			// func is invoked without a null check, so the job must be given a delegate.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<shopRaremanaditeHistoryResponse>(this.json);
		}
	}

	public class shopRaremanaditeHistoryAPI : AppAPIRequest<shopRaremanaditeHistoryResponse>
	{
		public shopRaremanaditeHistoryAPI()
		{
		}

		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<shopRaremanaditeHistory>(new shopRaremanaditeHistory(new shopRaremanaditeHistoryRequest(), new shopRaremanaditeHistory.DelegateShopRaremanaditeHistory( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}
}
