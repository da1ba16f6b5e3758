/*
 * Sends a GET to api/friend/requiteds/{friendId}. friendRequitedsAPI.Request wraps the id in a
 * friendRequitedsRequest, builds a friendRequiteds job with the wrapper's Success, Failure and
 * TimeOut handlers, and queues it through the inherited Request<T>. On success the job parses the
 * body into friendRequitedsRespons, calls update, and passes the object with the inherited error
 * to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class friendRequitedsRequest   {
		public string	friendId = string.Empty;


		/// <summary>
		/// A null argument replaces the empty-string default with null.
		/// </summary>
		public friendRequitedsRequest (string in_friendId)		{
			friendId = in_friendId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class friendRequitedsRespons: ApiStructBase {
		public int 	userData;

		public friendRequitedsRespons() {
		}
	}


	/// <summary>
	/// フレンド申請承認
	/// </summary>
	public class friendRequiteds : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateFriends del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/friend/requiteds/{0}";

		public friendRequiteds( friendRequitedsRequest req , DelegateFriends func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// With friendId "305" the path becomes api/friend/requiteds/305; the id is inserted
			// unescaped.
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

			// If func was null, the callback call after this parse throws NullReferenceException.
			friendRequitedsRespons res = ParseResponse<friendRequitedsRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<friendRequitedsRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateFriends( friendRequitedsRespons res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class friendRequitedsAPI : AppAPIRequest<friendRequitedsRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string in_friendId ) {
			Request<friendRequiteds> ( new friendRequiteds( new friendRequitedsRequest(in_friendId) , Success , Failure , TimeOut ));
		}
	}
}
