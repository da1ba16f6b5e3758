/*
 * Sends a purchase receipt to the rare manadite buy endpoint. shopRaremanaditeBuyAPI.Request wraps
 * the receipt in a shopRaremanaditeBuyRequest and builds a shopRaremanaditeBuy job with its own
 * Success, Failure and TimeOut handlers. It then submits the job. The job posts the receipt,
 * parses the reply into code and message, and passes the result on.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// 購入
	public class shopRaremanaditeBuyRequest
	{
		/// <summary>
		/// Sent as the POST field receipt, with no check for null or empty.
		/// </summary>
		public string receipt;

		public shopRaremanaditeBuyRequest(string in_receipt)
		{
			receipt = in_receipt;
		}
	}

	public class shopRaremanaditeBuyResponse : WebClient.Struct.ApiStructBase
	{
		public int code;
		public string message;
	}

	public class shopRaremanaditeBuy : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegateShopRaremanaditeBuy(shopRaremanaditeBuyResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateShopRaremanaditeBuy del_success = null;

		/// リクエストパス
		protected string requestPath = "api/shop/raremanadite/buy/{0}";

		/// コンストラクタ
		public shopRaremanaditeBuy(shopRaremanaditeBuyRequest req, DelegateShopRaremanaditeBuy func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.addPostParam("receipt", req.receipt);
			this.param.method_ = MethodType.POST;
			// The placeholder gets the fixed number 1 rather than anything from the request, so a
			// url_ built from the buy template ends in buy/1.
			this.param.url_ = string.Format(this.param.url_, 1);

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
			// The reply is parsed after base.Success runs, so the callback gets code and message
			// from this.json together with this.error.
			shopRaremanaditeBuyResponse response = this.ParseResponse<shopRaremanaditeBuyResponse>(this.json);
			response.update();
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<shopRaremanaditeBuyResponse>(this.json);
		}
	}

	public class shopRaremanaditeBuyAPI : AppAPIRequest<shopRaremanaditeBuyResponse>
	{
		public shopRaremanaditeBuyAPI()
		{
		}

		public void Request (string in_receipt)
		{
			//サーバーにリクエストを送る
			base.Request<shopRaremanaditeBuy>(new shopRaremanaditeBuy(new shopRaremanaditeBuyRequest(in_receipt), new shopRaremanaditeBuy.DelegateShopRaremanaditeBuy( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}
}
