/*
 * Loads friend data with a GET to api/friend, which takes no parameters. friendAPI.Request builds
 * a friendList job with the wrapper's Success, Failure and TimeOut handlers and queues it through
 * the inherited Request<T>. The job's Success parses the body into friendListRespons, calls update
 * on it and passes it with the inherited error to the stored callback. The response holds three
 * arrays of the shared FriendData record and one friendMax value.
 */
using System;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class friendListRequest {

		public friendListRequest()
		{
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class friendListRespons: ApiStructBase {
		public FriendData[] friendList;
		public FriendData[] applicatList;
		public FriendData[] acceptList;
		/// <summary>
		/// A single value for the whole response, not stored per entry.
		/// </summary>
		public int friendMax;

		#region class
		/// <summary>
		/// [Serializable] lets Unity serializers such as JsonUtility fill FriendData objects nested
		/// inside the arrays.
		/// </summary>
		[Serializable]
		public class FriendData {
			public string 		userName;
			public int			userNickName;
			/// <summary>
			/// loginTime and deleteTime are kept as raw strings; nothing here converts them to time
			/// values.
			/// </summary>
			public string		loginTime;
			public int			userLv;			// どのパラメータも同じ
			public string		userProfile;
			public int			charaId;
			public int			viewFlag;			
			public int			applicantId;	// どのパラメータも同じ
			public int 			targetId;		// どのパラメータも同じ
			public int 			appType;		// どのパラメータも同じ
			public int 			friendId;		// どのパラメータも同じ
			public string		deleteTime;

			public FriendData()
			{
			}
		}
		#endregion


		public friendListRespons() {
		}
	}

	/// <summary>
	/// フレンド一覧
	/// </summary>
	public class friendList : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateFriends del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/friend";

		public friendList( friendListRequest req , DelegateFriends func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			// No string.Format step follows, because this path has no placeholder to fill.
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

			friendListRespons res = ParseResponse<friendListRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<friendListRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateFriends( friendListRespons res , ErrorClass error );
	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class friendAPI : AppAPIRequest<friendListRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request () {
			Request<friendList> ( new friendList( new friendListRequest() , Success , Failure , TimeOut ));
		}
	}
}
