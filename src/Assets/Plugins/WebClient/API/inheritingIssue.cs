/*
 * Requests a new takeover code with a parameterless GET to api/inheriting/issue; the code comes
 * back nested as response.code inside inheritingIssueResponse. inheritingIssueAPI.Request builds
 * an empty inheritingIssueRequest. The constructor only selects GET and stores the success
 * delegate, and Success parses and forwards the result.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class inheritingIssueRequest
	{
	}

	// レスポンス情報
	public class inheritingIssueResponse : ApiStructBase
	{
		/// <summary>
		/// Callers read the issued code as res.response.code, one level below the response object.
		/// </summary>
		public Response response;

		public class Response
		{
			public string code;
		}
	}

	// 引継ぎデータ発行
	public class inheritingIssue : ApiRequestBase
	{
		// コンストラクタ
		public inheritingIssue( inheritingIssueRequest req, DelegateInheritingIssue func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET; // メソッド指定
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInheritingIssue( inheritingIssueResponse res, ErrorClass error);
		private DelegateInheritingIssue del_success;

		// パス
		protected string requestPath = "api/inheriting/issue";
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

			inheritingIssueResponse res = ParseResponse<inheritingIssueResponse> (json);
			// Null results skip update() yet still reach del_success, so the callback has to
			// handle a null res.
			if( res != null ) res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<inheritingIssueResponse>(json);
		}

	}

	// 引継ぎデータ発行
	public class inheritingIssueAPI : AppAPIRequest<inheritingIssueResponse>
	{
		// リクエスト
		public void Request(  )
		{
			Request<inheritingIssue>( new inheritingIssue( new inheritingIssueRequest()
			                                               , new inheritingIssue.DelegateInheritingIssue(Success)
			                                               , new DelegateFailure(Failure)
			                                               , new DelegateTimeOut(TimeOut)
			                                             ));
		}
	}

}
