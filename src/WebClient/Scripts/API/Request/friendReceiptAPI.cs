/*
 * Sends a GET to api/friend/receipt/{friendId}. friendReceiptAPI.Request wraps the id in a
 * friendReceiptRequest, builds a friendReceipt job wired to the wrapper's Success, Failure and
 * TimeOut handlers, and queues it through the inherited Request<T>. On success the body is parsed
 * into friendReceiptRespons, update is called on it, and the result goes with the inherited error
 * to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class friendReceiptRequest   {
		public string	friendId = string.Empty;


		/// <summary>
		/// The id is stored as given; a null argument replaces the empty-string default.
		/// </summary>
		public friendReceiptRequest (string in_friendId)		{
			friendId = in_friendId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class friendReceiptRespons: ApiStructBase {
		public int 	userData;

		public friendReceiptRespons() {
		}
	}


	/// <summary>
	/// フレンド申請確認
	/// </summary>
	public class friendReceipt : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateFriends del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/friend/receipt/{0}";

		public friendReceipt( friendReceiptRequest req , DelegateFriends func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// For friendId "88" the path becomes api/friend/receipt/88; an empty id leaves a
			// trailing slash, api/friend/receipt/.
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

			// Parsed from the inherited json after the base handler has run; update is called
			// before the callback receives the object.
			friendReceiptRespons res = ParseResponse<friendReceiptRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<friendReceiptRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateFriends( friendReceiptRespons res , ErrorClass error );

	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class friendReceiptAPI : AppAPIRequest<friendReceiptRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request( string in_friendId ) {
			Request<friendReceipt> ( new friendReceipt( new friendReceiptRequest(in_friendId) , Success , Failure , TimeOut ));
		}
	}
}
