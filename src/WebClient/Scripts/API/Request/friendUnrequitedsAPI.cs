/*
 * Sends a GET to api/friend/unrequiteds/{friendId}. friendUnrequitedsAPI.Request wraps the id in a
 * friendUnrequitedsRequest, builds a friendUnrequiteds job with the wrapper's Success, Failure and
 * TimeOut handlers, and queues it through the inherited Request<T>. On success the job parses the
 * body into friendUnrequitedsRespons, calls update on it, and passes it with the inherited error
 * to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class friendUnrequitedsRequest   {
		public string	friendId = string.Empty;


		/// <summary>
		/// The id is stored as given; null replaces the empty-string default.
		/// </summary>
		public friendUnrequitedsRequest (string in_friendId)		{
			friendId = in_friendId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class friendUnrequitedsRespons: ApiStructBase {
		public int 	userData;

		public friendUnrequitedsRespons() {
		}
	}


	/// <summary>
	/// フレンド申請拒否
	/// </summary>
	public class friendUnrequiteds : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateFriends del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/friend/unrequiteds/{0}";

		public friendUnrequiteds( friendUnrequitedsRequest req , DelegateFriends func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// With friendId "77" the path becomes api/friend/unrequiteds/77; an empty id leaves a
			// trailing slash.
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

			// Invoking the stored callback after this parse throws NullReferenceException if func
			// was null.
			friendUnrequitedsRespons res = ParseResponse<friendUnrequitedsRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<friendUnrequitedsRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateFriends( friendUnrequitedsRespons res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class friendUnrequitedsAPI : AppAPIRequest<friendUnrequitedsRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string in_friendId ) {
			Request<friendUnrequiteds> ( new friendUnrequiteds( new friendUnrequitedsRequest(in_friendId) , Success , Failure , TimeOut ));
		}
	}
}
