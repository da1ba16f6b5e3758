/*
 * Fetches a nonce, together with LoginUserData, through a parameterless GET to api/login/nonce.
 * loginNonceAPI.Request builds an empty request, and the constructor selects GET and stores the
 * success delegate. Success parses loginNonceRespons, calls update() and passes the result to the
 * delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginNonceRequest
	{
	}

	// レスポンス情報
	public class loginNonceRespons : ApiStructBase
	{
		/// <summary>
		/// loginSignatureRequest takes a nonce string as its first input and hashes it together
		/// with the secret.
		/// </summary>
		public string nonce;
		public LoginUserData userData;
	}

	// ログインチェック
	public class loginNonce : ApiRequestBase
	{
		// コンストラクタ
		public loginNonce( loginNonceRequest req, DelegateLoginNonce func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginNonce( loginNonceRespons res, ErrorClass error);
		private DelegateLoginNonce del_success;

		// パス
		protected string requestPath = "api/login/nonce";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginNonceRespons res = ParseResponse<loginNonceRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Parses json again; update() is not applied here.
			return ParseResponse<loginNonceRespons>(json);
		}

	}

	// ログインチェック
	public class loginNonceAPI : AppAPIRequest<loginNonceRespons>
	{
		// リクエスト
		public void Request()
		{
			Request<loginNonce>( new loginNonce(  new loginNonceRequest()
													, new loginNonce.DelegateLoginNonce(Success)
													, new DelegateFailure(Failure)
			                                        , new DelegateTimeOut(TimeOut)
			                                        ));
		}
	}


}
