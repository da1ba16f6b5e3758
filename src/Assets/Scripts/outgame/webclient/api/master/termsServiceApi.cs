/*
 * Fetches the current terms of service version. termsServiceAPI.Request builds a termsService job
 * with an empty request and its own handlers. The job issues a GET to api/login/termsService,
 * parses the reply and hands the termsServiceResponse to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	//利用規約バージョン取得
	public class termsServiceRequest
	{
		public termsServiceRequest()
		{
		}
	}

	public class termsServiceResponse : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// The version is kept as a string, so it compares as text unless a caller parses it.
		/// </summary>
		public string termsServiceVer;
	}

	public class termsService : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegateTermsService(termsServiceResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTermsService del_success = null;

		/// リクエストパス
		protected string requestPath = "api/login/termsService";

		/// コンストラクタ
		public termsService(termsServiceRequest req, DelegateTermsService func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			// The request is a GET with no placeholder, so param.url_ is used exactly as
			// GetJobParam left it.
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
			termsServiceResponse response = this.ParseResponse<termsServiceResponse>(this.json);
			// update() runs on the parsed reply before the delegate sees it.
			response.update();
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<termsServiceResponse>(this.json);
		}
	}

	public class termsServiceAPI : AppAPIRequest<termsServiceResponse>
	{
		public termsServiceAPI()
		{
		}

		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<termsService>(new termsService(new termsServiceRequest(), new termsService.DelegateTermsService( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}
}
