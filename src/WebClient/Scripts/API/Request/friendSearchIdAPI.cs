/*
 * Looks up a user by id with a GET to api/friend/searchid/{friendId}. friendSearchIdAPI.Request
 * wraps the id, builds a friendSearchId job wired to the wrapper's Success, Failure and TimeOut
 * handlers, and queues it through the inherited Request<T>. On success the body is parsed into
 * friendSearchIdRespons, which carries a nested UserData object and a separate status integer;
 * update is called and the result goes with the inherited error to the stored callback.
 */
using System;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class friendSearchIdRequest   {
		public string	friendId = string.Empty;


		public friendSearchIdRequest (string in_friendId)		{
			friendId = in_friendId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class friendSearchIdRespons: ApiStructBase {
		/// <summary>
		/// A single nested object rather than a list, so one search yields at most one user.
		/// </summary>
		public UserData 	userData;
        /// <summary>
        /// Sits beside userData at the top level of the response, not inside it.
        /// </summary>
        public int status;

		#region class
		/// <summary>
		/// [Serializable] lets Unity serializers such as JsonUtility fill this nested object.
		/// </summary>
		[Serializable]
		public class UserData {
			public int			userId;
			public string		userName;
			public int			userLevel;
			public int			friendFlag;

			public UserData()
			{
			}
		}
		#endregion


		public friendSearchIdRespons() {
		}
	}


	/// <summary>
	/// フレンドID検索
	/// </summary>
	public class friendSearchId : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateFriends del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/friend/searchid/{0}";

		public friendSearchId( friendSearchIdRequest req , DelegateFriends func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// For friendId "1024" the path becomes api/friend/searchid/1024; a null id is
			// formatted as empty, giving api/friend/searchid/.
			param.url_ = string.Format (param.url_, req.friendId);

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

			// Parsed after the base handler has run; update is called before the callback sees it.
			friendSearchIdRespons res = ParseResponse<friendSearchIdRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<friendSearchIdRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateFriends( friendSearchIdRespons res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class friendSearchIdAPI : AppAPIRequest<friendSearchIdRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string in_friendId ) {
			Request<friendSearchId> ( new friendSearchId( new friendSearchIdRequest(in_friendId) , Success , Failure , TimeOut ));
		}
	}
}
