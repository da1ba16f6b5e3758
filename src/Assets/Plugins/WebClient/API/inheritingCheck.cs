/*
 * Checks a takeover code and password with a GET whose path carries both values.
 * inheritingCheckAPI.Request builds the request, and the inheritingCheck constructor formats the
 * values into param.url_. Success parses inheritingCheckResponse, which carries a userName, and
 * passes it to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class inheritingCheckRequest
	{
		public string code;
		public string passWord;

		// コンストラクタ
		public inheritingCheckRequest( string in_code, string in_passWord )
		{
			code = in_code;
			passWord = in_passWord;
		}
	}

	// レスポンス情報
	public class inheritingCheckResponse : ApiStructBase
	{
		public string userName;
	}

	// 引継ぎデータチェック
	public class inheritingCheck : ApiRequestBase
	{
		// コンストラクタ
		public inheritingCheck( inheritingCheckRequest req, DelegateInheritingCheck func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// string.Format fills placeholders by position, so code must stay first and passWord
			// second to match api/inheriting/check/{0}/{1}; the values are inserted as given.
			param.url_ = string.Format( param.url_, req.code, req.passWord ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInheritingCheck( inheritingCheckResponse res, ErrorClass error);
		private DelegateInheritingCheck del_success;

		// パス
		protected string requestPath = "api/inheriting/check/{0}/{1}";
		public override string Path
		{
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			inheritingCheckResponse res = ParseResponse<inheritingCheckResponse> (json);
			// A null parse skips update(), but del_success is still invoked, so the callback must
			// accept a null res.
			if( res != null ) res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<inheritingCheckResponse>(json);
		}

	}

	// 引継ぎデータチェック
	public class inheritingCheckAPI : AppAPIRequest<inheritingCheckResponse>
	{
		// リクエスト
		public void Request( string in_code, string in_passWord )
		{
			Request<inheritingCheck>( new inheritingCheck(  new inheritingCheckRequest( in_code, in_passWord )
			                                                , new inheritingCheck.DelegateInheritingCheck(Success)
			                                                , new DelegateFailure(Failure)
			                                                , new DelegateTimeOut(TimeOut)
			                                              	));
		}
	}

}
