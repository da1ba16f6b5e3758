/*
 * Tells the server to show one home banner. titleShowHomeBannerAPI.Request wraps an int id in a
 * titleShowHomeBannerRequest. The titleShowHomeBanner job formats it into
 * api/title/showHomeBanner/{0} and issues a GET. It passes the parsed reply, which declares
 * nothing beyond ApiStructBase, to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
//==============================================================================
/**
* ホームバナー表示リクエスト構造体
*/
//==============================================================================
	public class titleShowHomeBannerRequest
	{
		/// <summary>
		/// Written into the path with no range check.
		/// </summary>
		public int show_id;

		public titleShowHomeBannerRequest ( int in_show_id)
		{
			this.show_id = in_show_id;
		}
	}



//==============================================================================
/**
* ホームバナー表示レスポンス構造体
*/
//==============================================================================
	public class titleShowHomeBannerResponse : WebClient.Struct.ApiStructBase
	{
	}

//==============================================================================
/**
* ホームバナー表示APIリクエスト用クラス
*/
//==============================================================================
	public class titleShowHomeBanner : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateTitleHome(titleShowHomeBannerResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleHome del_success = null;

		/// リクエストパス
		protected string requestPath = "api/title/showHomeBanner/{0}";

		/// コンストラクタ
		public titleShowHomeBanner(titleShowHomeBannerRequest req, DelegateTitleHome func, DelegateFailure failure, DelegateTimeOut time_out ) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// With show_id 7 the path becomes api/title/showHomeBanner/7.
			this.param.url_ = string.Format( this.param.url_, req.show_id);

			// The delegate type is nested here and is separate from the other DelegateTitleHome
			// types despite the shared name.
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
			titleShowHomeBannerResponse response = this.ParseResponse<titleShowHomeBannerResponse>(this.json);
			// update() runs before the callback.
			response.update();
			// func must not be null because it is invoked with no check; this.error is passed as
			// well.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json anew and skips update().
			return this.ParseResponse<titleShowHomeBannerResponse>(this.json);
		}
	}

	public class titleShowHomeBannerAPI : AppAPIRequest<titleShowHomeBannerResponse>
	{
		public titleShowHomeBannerAPI()
		{
		}

		/// <summary>
		/// Each call constructs new request and job objects.
		/// </summary>
		public void Request ( int in_show_id )
		{
			//サーバーにリクエストを送る
			base.Request<titleShowHomeBanner>(
				new titleShowHomeBanner(
					new titleShowHomeBannerRequest( in_show_id ), 
					new titleShowHomeBanner.DelegateTitleHome( Success ), 
					new DelegateFailure( Failure ), 
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}

}
