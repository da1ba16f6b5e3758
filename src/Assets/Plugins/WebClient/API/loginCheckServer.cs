/*
 * Calls api/login/checkServer with a parameterless GET and returns a status number and a
 * serverPath string. loginCheckServerAPI.Request builds an empty request, and the constructor only
 * selects GET and stores the success delegate. Success parses loginCheckServerRespons, calls
 * update() and forwards it with the error value.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginCheckServerRequest
	{
	}

	// レスポンス情報
	public class loginCheckServerRespons : ApiStructBase
	{
		/// <summary>
		/// The status is passed through as an int, and nothing in this code interprets its values.
		/// </summary>
		public int status;
		public string serverPath;
	}

	// ログインチェック
	public class loginCheckServer : ApiRequestBase
	{
		// コンストラクタ
		public loginCheckServer( loginCheckServerRequest req, DelegateLoginCheckServer func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginCheckServer( loginCheckServerRespons res, ErrorClass error);
		private DelegateLoginCheckServer del_success;

		// パス
		protected string requestPath = "api/login/checkServer";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginCheckServerRespons res = ParseResponse<loginCheckServerRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Reparses json and returns it without calling update().
			return ParseResponse<loginCheckServerRespons>(json);
		}

	}

	// ログインチェック
	public class loginCheckServerAPI : AppAPIRequest<loginCheckServerRespons>
	{
		// リクエスト
		public void Request()
		{
			Request<loginCheckServer>( new loginCheckServer(  new loginCheckServerRequest()
													, new loginCheckServer.DelegateLoginCheckServer(Success)
													, new DelegateFailure(Failure)
			                                  		, new DelegateTimeOut(TimeOut)
			                                      		));
		}
	}


}
