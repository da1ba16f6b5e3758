/*
 * Receives one gift with a GET to api/gift/{giftId}. giftReceiveAPI.Request wraps an int id in a
 * giftReceiveRequest, builds a giftReceive job with the wrapper's Success, Failure and TimeOut
 * handlers, and queues it through the inherited Request<T>. On success the body is parsed into
 * giftReceiveRespons, whose responce field holds both the gift list and the received items; update
 * is called and the result goes with the inherited error to the stored callback.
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
	public class giftReceiveRequest   {
		/// <summary>
		/// An int, unlike the string ids of the friend requests, so it is converted to text when
		/// the path is built.
		/// </summary>
		public int	giftId;

		public giftReceiveRequest( int in_giftId )
		{
			giftId = in_giftId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class giftReceiveRespons: ApiStructBase {
		public Gift 	responce;

		#region class
		[Serializable]
		public class Gift {
			public List<GiftItem> gifts;	
			/// <summary>
			/// Received items, listed separately from the gifts list.
			/// </summary>
			public List<ReceiveGiftItem> receive;	

			public Gift(){}
		}
		#endregion

		public giftReceiveRespons() {
		}
	}


	/// <summary>
	/// ギフト受け取り
	/// </summary>
	public class giftReceive : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGiftReceive del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gift/{0}";

		public giftReceive( giftReceiveRequest req , DelegateGiftReceive func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// With giftId 42 the path becomes api/gift/42; a negative id is formatted with its
			// minus sign, as in api/gift/-1.
			param.url_ = string.Format (param.url_, req.giftId.ToString() );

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

			// Parsed after the base handler; update is called before the callback sees the object.
			giftReceiveRespons res = ParseResponse<giftReceiveRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<giftReceiveRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGiftReceive( giftReceiveRespons res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class giftReceiveAPI : AppAPIRequest<giftReceiveRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( int giftId ) {
			Request<giftReceive> ( new giftReceive( new giftReceiveRequest(giftId) , Success , Failure , TimeOut ));
		}
	}

}
