/*
 * Runs a gacha draw with a GET to api/gasha/{gashaId}/{count}/{hashCd}. gachaDrawAPI.Request packs
 * its three strings into a gachaDrawRequest, builds a gachaDraw job with the wrapper's Success,
 * Failure and TimeOut handlers, and queues it through the inherited Request<T>. On success the
 * body is parsed into gachaDrawResponse, whose responce field carries a point list, the drawn
 * objects and a reset flag; update is called and the result goes with the inherited error to the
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
	public class gachaDrawRequest   {
		public string	gashaId = string.Empty;
		public string	count = string.Empty;
		/// <summary>
		/// All three values are strings, so count reaches the path as text with no numeric check.
		/// </summary>
		public string	hashCd = string.Empty;


		/// <summary>
		/// Argument order is id, count, hash, and it must match the {0}, {1}, {2} order of the
		/// path.
		/// </summary>
		public gachaDrawRequest (string d_gashaId,string d_count,string d_hashCd)
		{
			gashaId = d_gashaId;
			count = d_count;
			hashCd = d_hashCd;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class gachaDrawResponse: ApiStructBase {
		public Response 	responce;

		public class Response
		{
			public GachaAPIData.Point_List_Data	pointList;
			public List<GachaAPIData.GachaDrawData>		objects;
			/// <summary>
			/// Starts at 0 when a Response is constructed.
			/// </summary>
			public int								resetFlg = 0;
		}

		public gachaDrawResponse() {
		}
	}

	/// <summary>
	/// ガチャ実行
	/// </summary>
	public class gachaDraw : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGachaDraw del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gasha/{0}/{1}/{2}";

		public gachaDraw( gachaDrawRequest req , DelegateGachaDraw func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// For ("3", "10", "xyz") the path becomes api/gasha/3/10/xyz; swapping arguments would
			// silently put values in the wrong segments.
			param.url_ = string.Format (param.url_, req.gashaId, req.count, req.hashCd);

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

			// Parsed only after the base handler has run; update precedes the callback.
			gachaDrawResponse res = ParseResponse<gachaDrawResponse>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<gachaDrawResponse>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGachaDraw( gachaDrawResponse res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class gachaDrawAPI : AppAPIRequest<gachaDrawResponse> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string id ,string count , string hash ) {
			Request<gachaDraw> ( new gachaDraw( new gachaDrawRequest(id , count , hash), Success , Failure , TimeOut ));
		}
	}

}
