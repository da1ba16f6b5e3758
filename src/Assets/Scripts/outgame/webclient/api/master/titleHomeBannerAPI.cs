/*
 * Fetches the home screen banner list. titleHomeBannerAPI.Request builds a titleHomeBanner job
 * with an empty request and its own handlers. The job issues a GET to api/title/homeBanner and
 * parses the reply into a list of BannerData entries. It runs update() on the result and calls the
 * success delegate. Each banner can carry two lists of EventLoginData, each entry pairing a
 * message id with a script name.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
//==============================================================================
/**
* ホームバナー情報取得リクエスト構造体
*/
//==============================================================================
	public class titleHomeBannerRequest
	{
		public titleHomeBannerRequest()
		{
		}
	}



//==============================================================================
/**
* ホームバナー情報取得レスポンス構造体
*/
//==============================================================================
	public class titleHomeBannerResponse : WebClient.Struct.ApiStructBase
	{
		// ホームバナー情報構造体
		public class BannerData
		{
			//ホームバナーID
			public int homeBannerId;
			//バナー
			public string banner;
			//優先度
			public int priority;
			// バナーの種類
			public int type;
			//paramId
			public int paramId;
			// ピックアップバナー
			public int pickUpFlg;
			// ホーム画面に表示されているかどうか
			public int viewFlag;
			// タグ付きのクエストの数
			public int questBadgeNum;
			/// <summary>
			/// Null unless parsing fills it, so check a banner without message scripts before
			/// iterating.
			/// </summary>
			public System.Collections.Generic.List< EventLoginData >messageScript;
			/// <summary>
			/// Uses the same entry type as messageScript but is kept as a separate list.
			/// </summary>
			public System.Collections.Generic.List< EventLoginData > tutorialTravel;
		}

		/// <summary>
		/// Both script lists of BannerData share this entry type.
		/// </summary>
		public class EventLoginData
		{
			public int eventMessageId;
			public string script;
		}

		//バナー情報
		public System.Collections.Generic.List<BannerData> bannerData;
	}

//==============================================================================
/**
* ホームバナー情報取得APIリクエスト用クラス
*/
//==============================================================================
	public class titleHomeBanner : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateTitleHome(titleHomeBannerResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleHome del_success = null;

		/// リクエストパス
		protected string requestPath = "api/title/homeBanner";

		/// コンストラクタ
		public titleHomeBanner(titleHomeBannerRequest req, DelegateTitleHome func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;

			// The delegate type is nested in titleHomeBanner, so it is distinct from
			// titleHome.DelegateTitleHome despite the shared name.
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
			titleHomeBannerResponse response = this.ParseResponse<titleHomeBannerResponse>(this.json);
			response.update();
			// this.error goes to the callback alongside the parsed banners.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again without update().
			return this.ParseResponse<titleHomeBannerResponse>(this.json);
		}
	}

	public class titleHomeBannerAPI : AppAPIRequest<titleHomeBannerResponse>
	{
		public titleHomeBannerAPI()
		{
		}

		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<titleHomeBanner>(
				new titleHomeBanner(
					new titleHomeBannerRequest(), 
					new titleHomeBanner.DelegateTitleHome( Success ), 
					new DelegateFailure( Failure ), 
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}

}
