/*
 * Fetches gift history with a GET to api/gift/history, which takes no parameters.
 * giftHistoryAPI.Request builds a giftHistory job with the wrapper's Success, Failure and TimeOut
 * handlers and queues it through the inherited Request<T>. On success the body is parsed into
 * giftHistoryRespons, whose responce field wraps a list of GiftItem; update is called and the
 * result goes with the inherited error to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;


namespace WebClient.API
{
	
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class giftHistoryRequest   {

		public giftHistoryRequest()
		{
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class giftHistoryRespons: ApiStructBase {
		public Gift 	responce;

		#region class
		/// <summary>
		/// [Serializable] lets Unity serializers such as JsonUtility fill this nested wrapper.
		/// </summary>
		[Serializable]
		public class Gift {
			/// <summary>
			/// Uses the same GiftItem type as the gift receive response.
			/// </summary>
			public List<GiftItem> gifts;	

			public Gift(){}
		}
		#endregion


		public giftHistoryRespons() {
		}
	}


	/// <summary>
	/// ギフト履歴
	/// </summary>
	public class giftHistory : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGiftHistory del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gift/history";

		public giftHistory( giftHistoryRequest req , DelegateGiftHistory func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			// No string.Format step, since the path has nothing to fill.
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

			// Parsed after the base handler has run; update is called before the callback receives
			// it.
			giftHistoryRespons res = ParseResponse<giftHistoryRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<giftHistoryRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGiftHistory( giftHistoryRespons res , ErrorClass error );

	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class giftHistoryAPI : AppAPIRequest<giftHistoryRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request () {
			Request<giftHistory> ( new giftHistory( new giftHistoryRequest() , Success , Failure , TimeOut ));
		}
	}
}
