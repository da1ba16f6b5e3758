/*
 * Applies a takeover with a GET that puts the code and password into the path
 * api/inheriting/exec/{0}/{1}, and returns the uuid in inheritingExecResponse. It mirrors
 * inheritingCheck step for step. The API wrapper builds the request and binds its own Success,
 * Failure and TimeOut methods, the constructor formats the URL, and Success parses the body and
 * calls the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class inheritingExecRequest
	{
		public string code;
		public string passWord;

		// コンストラクタ
		public inheritingExecRequest( string in_code, string in_passWord )
		{
			code = in_code;
			passWord = in_passWord;
		}
	}

	// レスポンス情報
	public class inheritingExecResponse : ApiStructBase
	{
		public string uuid;
	}

	// 引継ぎデータ反映
	public class inheritingExec : ApiRequestBase
	{
		// コンストラクタ
		public inheritingExec( inheritingExecRequest req, DelegateInheritingExec func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// Placeholder order is code then passWord; swapping the arguments would send the
			// password where the code belongs.
			param.url_ = string.Format( param.url_, req.code, req.passWord ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInheritingExec( inheritingExecResponse res, ErrorClass error);
		private DelegateInheritingExec del_success;

		// パス
		protected string requestPath = "api/inheriting/exec/{0}/{1}";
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

			inheritingExecResponse res = ParseResponse<inheritingExecResponse> (json);
			// When parsing yields null, update() is skipped and the callback still runs, receiving
			// null together with the error value.
			if( res != null ) res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<inheritingExecResponse>(json);
		}

	}

	// 引継ぎデータ反映
	public class inheritingExecAPI : AppAPIRequest<inheritingExecResponse>
	{
		// リクエスト
		public void Request( string in_code, string in_passWord )
		{
			Request<inheritingExec>( new inheritingExec(  new inheritingExecRequest( in_code, in_passWord )
			                                            , new inheritingExec.DelegateInheritingExec(Success)
			                                            , new DelegateFailure(Failure)
			                                            , new DelegateTimeOut(TimeOut)
			                                          ));
		}
	}

}
