/*
 * Fetches the exchange market's item list for one event. tradeListAPI.Request wraps the event id
 * in a tradeListRequest. The tradeList job formats it into api/market/list/{0} and issues a GET.
 * It parses the reply into a tradeListRespons and calls the success delegate after update().
 */
using UnityEngine;
using WebClient.Struct;
using WebClient.API;


namespace WebClient.API
{
	/***
	 *	リクエスト構造体
	 */
	public class tradeListRequest
	{
		public tradeListRequest(int event_id)
		{
			this.event_id = event_id;
		}

		/// <summary>
		/// The private setter leaves the constructor as the only place that sets this.
		/// </summary>
		public int event_id { get; private set; }
	}
	/***
	 *	レスポンス構造体
	 */
	public class tradeListRespons : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// Null until parsing fills it.
		/// </summary>
		public TradeAPIData.MarketItemList marketItemList = null;
	}
	/*** AP　リクエスト用クラス
	 * 	交換所の商品リストを取得する
	 */
	public class tradeList : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegateTradeList(tradeListRespons res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTradeList del_success = null;

		/// リクエストパス
		protected string requestPath = "api/market/list/{0}";

		/// コンストラクタ
		public tradeList(tradeListRequest req, DelegateTradeList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// Event id 5 gives api/market/list/5.
			this.param.url_ = string.Format(this.param.url_, req.event_id);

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
			tradeListRespons response = this.ParseResponse<tradeListRespons>(this.json);
			response.update();
			// this.error is handed over with the response.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses again without update().
			return this.ParseResponse<tradeListRespons>(this.json);
		}
	}

	public class tradeListAPI : AppAPIRequest<tradeListRespons>
	{
		public tradeListAPI()
		{
		}

		/// <summary>
		/// Each call builds a new request and job.
		/// </summary>
		public void Request (int event_id)
		{
			//サーバーにリクエストを送る
			base.Request<tradeList>(new tradeList(new tradeListRequest(event_id), new tradeList.DelegateTradeList( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}

}
