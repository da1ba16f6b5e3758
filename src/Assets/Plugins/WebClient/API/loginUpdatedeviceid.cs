/*
 * Sends a uuid and a device id with a GET to api/login/updatedeviceid/{0}/{1}, and receives a
 * response with a single string field, insert. loginUpdatedeviceidAPI.Request wraps the two
 * values, and the constructor formats them into param.url_. Success parses
 * loginUpdatedeviceidRespons, calls update() and gives it to the success delegate with the error
 * value.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginUpdatedeviceidRequest
	{
		public string uuid = string.Empty;
		public string deviceId = string.Empty;

		// コンストラクタ
		public loginUpdatedeviceidRequest( string in_uuid, string in_deviceId )
		{
			uuid = in_uuid;
			deviceId = in_deviceId;
		}
	}

	// レスポンス情報
	public class loginUpdatedeviceidRespons : ApiStructBase
	{
		/// <summary>
		/// Kept as a string, and nothing in this code converts or checks it.
		/// </summary>
		public string insert;
	}

	// ログインチェック
	public class loginUpdatedeviceid : ApiRequestBase
	{
		// コンストラクタ
		public loginUpdatedeviceid( loginUpdatedeviceidRequest req, DelegateLoginUpdatedeviceid func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// uuid goes into {0} and deviceId into {1}, the same order loginCheck and
			// loginUpdateuuid use.
			param.url_ = string.Format( param.url_, req.uuid, req.deviceId ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginUpdatedeviceid( loginUpdatedeviceidRespons res, ErrorClass error);
		private DelegateLoginUpdatedeviceid del_success;

		// パス
		protected string requestPath = "api/login/updatedeviceid/{0}/{1}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginUpdatedeviceidRespons res = ParseResponse<loginUpdatedeviceidRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<loginUpdatedeviceidRespons>(json);
		}

	}

	// ログインチェック
	public class loginUpdatedeviceidAPI : AppAPIRequest<loginUpdatedeviceidRespons>
	{
		// リクエスト
		public void Request( string in_uuid, string in_deviceId )
		{
			Request<loginUpdatedeviceid>( new loginUpdatedeviceid(  new loginUpdatedeviceidRequest( in_uuid, in_deviceId )
			                                                              , new loginUpdatedeviceid.DelegateLoginUpdatedeviceid(Success)
			                                                              , new DelegateFailure(Failure)
			                                                              , new DelegateTimeOut(TimeOut)
			                                                            ));
		}
	}


}
