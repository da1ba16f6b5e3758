/*
 * Looks up users by uuid and device id with a GET to api/login/check/{0}/{1}.
 * loginCheckAPI.Request wraps the two strings, and the loginCheck constructor formats them into
 * param.url_ in that order. Success calls update() on the parsed loginCheckRespons and hands it to
 * the success delegate. The response holds a list, so a lookup can yield zero, one or several
 * UserData entries.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginCheckRequest
	{
		public string uuid = string.Empty;
		public string deviceId = string.Empty;

		// コンストラクタ
		public loginCheckRequest( string in_uuid, string in_deviceId )
		{
			uuid = in_uuid;
			deviceId = in_deviceId;
		}
	}

	// レスポンス情報
	public class loginCheckRespons : ApiStructBase
	{
		/// <summary>
		/// Each UserData carries ids, the user's level and name, and modifyDatetime, all kept as
		/// strings, so callers convert userLevel and the datetime themselves.
		/// </summary>
		public List<UserData> userData;

		public class UserData
		{
			public string userId;
			public string publicId;
			public string uuid;
			public string deviceId;
			public string modifyDatetime;
			public string userLevel;
			public string userName;
		}
	}

	// ログインチェック
	public class loginCheck : ApiRequestBase
	{
		// コンストラクタ
		public loginCheck( loginCheckRequest req, DelegateLoginCheck func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// uuid fills {0} and deviceId fills {1}; both are strings, so swapping them compiles
			// but queries the wrong values.
			param.url_ = string.Format( param.url_, req.uuid, req.deviceId ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginCheck( loginCheckRespons res, ErrorClass error);
		private DelegateLoginCheck del_success;

		// パス
		protected string requestPath = "api/login/check/{0}/{1}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginCheckRespons res = ParseResponse<loginCheckRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<loginCheckRespons>(json);
		}

	}

	// ログインチェック
	public class loginCheckAPI : AppAPIRequest<loginCheckRespons>
	{
		// リクエスト
		public void Request( string in_uuid, string in_deviceId )
		{
			Request<loginCheck>( new loginCheck(  new loginCheckRequest( in_uuid, in_deviceId )
			                                       , new loginCheck.DelegateLoginCheck(Success)
			                                       , new DelegateFailure(Failure)
			                                       , new DelegateTimeOut(TimeOut)
			                                     ));
		}
	}


}
