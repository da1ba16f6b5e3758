/*
 * Changes the takeover password with a GET that puts the new password into the path
 * api/inheriting/update/passWord/{0}. The response type adds no fields of its own, so the callback
 * receives only what ApiStructBase holds, plus the error value.
 * inheritingUpdatepassWordAPI.Request creates the request and the constructor formats the URL.
 * Success parses the body, calls update() when it is non-null and calls the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class inheritingUpdatepassWordRequest
	{
		public string passWord;

		// コンストラクタ
		public inheritingUpdatepassWordRequest( string in_passWord )
		{
			passWord = in_passWord;
		}
	}

	// レスポンス情報
	public class inheritingUpdatepassWordResponse : ApiStructBase
	{
	}

	// 引継ぎパスワード更新
	public class inheritingUpdatepassWord : ApiRequestBase
	{
		// コンストラクタ
		public inheritingUpdatepassWord( inheritingUpdatepassWordRequest req, DelegateInheritingUpdatepassWord func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// string.Format is given one argument here, so a {1} in the URL would make it throw
			// FormatException.
			param.url_ = string.Format( param.url_, req.passWord ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInheritingUpdatepassWord( inheritingUpdatepassWordResponse res, ErrorClass error);
		private DelegateInheritingUpdatepassWord del_success;

		// パス
		protected string requestPath = "api/inheriting/update/passWord/{0}";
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

			inheritingUpdatepassWordResponse res = ParseResponse<inheritingUpdatepassWordResponse> (json);
			// Guarded so that a null parse skips update() while the callback still runs with res
			// as null.
			if( res != null ) res.update (); 
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<inheritingUpdatepassWordResponse>(json);
		}

	}

	// 引継ぎパスワード更新
	public class inheritingUpdatepassWordAPI : AppAPIRequest<inheritingUpdatepassWordResponse>
	{
		// リクエスト
		public void Request( string in_passWord )
		{
			Request<inheritingUpdatepassWord>( new inheritingUpdatepassWord(  new inheritingUpdatepassWordRequest( in_passWord )
			                                                                , new inheritingUpdatepassWord.DelegateInheritingUpdatepassWord(Success)
			                                                                , new DelegateFailure(Failure)
			                                                                , new DelegateTimeOut(TimeOut)
			                                              	));
		}
	}

}
