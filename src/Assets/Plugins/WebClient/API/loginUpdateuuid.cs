/*
 * Sends a uuid and a device id with a GET to api/login/updateUuid/{0}/{1}. The response type
 * declares no fields, so the success callback gets only what ApiStructBase carries, plus the error
 * value. loginUpdateuuidAPI.Request builds the request, and the constructor formats both values
 * into param.url_. Success parses the body, calls update() and invokes the delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginUpdateuuidRequest
	{
		public string uuid = string.Empty;
		public string deviceId = string.Empty;

		// コンストラクタ
		public loginUpdateuuidRequest( string in_uuid, string in_deviceId )
		{
			uuid = in_uuid;
			deviceId = in_deviceId;
		}
	}

	// レスポンス情報
	public class loginUpdateuuidRespons : ApiStructBase
	{
	}

	// ログインチェック
	public class loginUpdateuuid : ApiRequestBase
	{
		// コンストラクタ
		public loginUpdateuuid( loginUpdateuuidRequest req, DelegateLoginUpdateuuid func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// uuid fills {0} and deviceId fills {1}; both are strings, so a swapped call still
			// compiles.
			param.url_ = string.Format( param.url_, req.uuid, req.deviceId ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginUpdateuuid( loginUpdateuuidRespons res, ErrorClass error);
		private DelegateLoginUpdateuuid del_success;

		// パス
		protected string requestPath = "api/login/updateUuid/{0}/{1}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginUpdateuuidRespons res = ParseResponse<loginUpdateuuidRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Reparses json and skips update().
			return ParseResponse<loginUpdateuuidRespons>(json);
		}

	}

	// ログインチェック
	public class loginUpdateuuidAPI : AppAPIRequest<loginUpdateuuidRespons>
	{
		// リクエスト
		public void Request( string in_uuid, string in_deviceId )
		{
			Request<loginUpdateuuid>( new loginUpdateuuid(  new loginUpdateuuidRequest( in_uuid, in_deviceId )
			                                                   , new loginUpdateuuid.DelegateLoginUpdateuuid(Success)
			                                                   , new DelegateFailure(Failure)
			                                                   , new DelegateTimeOut(TimeOut)
			                                                  ));
		}
	}


}
