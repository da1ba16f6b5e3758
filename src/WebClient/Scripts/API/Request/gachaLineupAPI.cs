/*
 * Fetches the lineup of one gacha with a GET to api/gasha/lineup/{gashaId}. gachaLineupAPI.Request
 * wraps the id in a gachaLineupRequest, builds a gachaLineup job with the wrapper's Success,
 * Failure and TimeOut handlers, and queues it through the inherited Request<T>. On success the
 * body is parsed into gachaLineupResponse, whose responce field holds a list of
 * GachaAPIData.GachaItemData; update is called and the result goes with the inherited error to the
 * stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class gachaLineupRequest   {
		/// <summary>
		/// Kept as a string and inserted into the path unchanged.
		/// </summary>
		public string	gashaId = string.Empty;

		public gachaLineupRequest (string d_gashaId)
		{
			gashaId = d_gashaId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class gachaLineupResponse: ApiStructBase {
		public Response 	responce;

		public class Response
		{
			/// <summary>
			/// The item entries of the requested lineup, read from the responce object of the body.
			/// </summary>
			public List<GachaAPIData.GachaItemData>	objects;
		}

		public gachaLineupResponse() {
		}
	}

	/// <summary>
	/// ガチャ詳細
	/// </summary>
	public class gachaLineup : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGachaLineup del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gasha/lineup/{0}";

		public gachaLineup( gachaLineupRequest req , DelegateGachaLineup func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// With gashaId "12" the path becomes api/gasha/lineup/12; a null id is formatted as
			// empty, giving api/gasha/lineup/.
			param.url_ = string.Format (param.url_, req.gashaId);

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

            // The base handler has already run; update is called on the parsed object before it is
            // handed on.
            gachaLineupResponse res = ParseResponse<gachaLineupResponse>(json);
            res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<gachaLineupResponse>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGachaLineup( gachaLineupResponse res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class gachaLineupAPI : AppAPIRequest<gachaLineupResponse> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string id ) {
			Request<gachaLineup> ( new gachaLineup( new gachaLineupRequest(id),  Success , Failure , TimeOut ));
		}
	}

}
