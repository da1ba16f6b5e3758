/*
 * Loads the gacha list with a GET to api/gasha/list, which takes no parameters.
 * gachaListAPI.Request builds a gachaList job with the wrapper's Success, Failure and TimeOut
 * handlers and queues it through the inherited Request<T>. On success the body is parsed into
 * gachaListResponse, whose responce field holds the gachas, their lineups and a point list; update
 * is called and the result goes with the inherited error to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class gachaListRequest   {

		public gachaListRequest()
		{
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class gachaListResponse: ApiStructBase {
		public Response 	responce;

		public class Response
		{
			/// <summary>
			/// Gacha entries; their lineups arrive separately in gashaLineups.
			/// </summary>
			public List<GachaAPIData.Gasha_Data>		gashas;
			public List<GachaAPIData.GashaLineup_Data>	gashaLineups;
			/// <summary>
			/// Same point list type that a draw response returns.
			/// </summary>
			public GachaAPIData.Point_List_Data	pointList;
		}

		public gachaListResponse() {
		}
	}

	/// <summary>
	/// ガチャ初期化
	/// </summary>
	public class gachaList : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGachaList del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gasha/list";

		public gachaList( gachaListRequest req , DelegateGachaList func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			// The path has no placeholder, so no string.Format step follows.
			param.method_ = MethodType.GET;

			//- 成功時にコールされる
			del_success = func;
		}


		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		public override string Path{
			get{ return requestPath; }
		}
		/// <summary>
		/// 成功時のハンドラ
		/// </summary>
		public override void Success( WWW www_ ){
			base.Success(www_);

			// Parsed after the base handler; update is called before the callback.
			gachaListResponse res = ParseResponse<gachaListResponse>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<gachaListResponse>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGachaList( gachaListResponse res , ErrorClass error );
	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class gachaListAPI : AppAPIRequest<gachaListResponse> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request () {
			Request<gachaList> ( new gachaList( new gachaListRequest() , Success , Failure , TimeOut ));
		}
	}
}
