/*
 * Sends a greeting for a character with a GET to api/greeting/{characterId}. greetingAPI.Request
 * wraps the id in a greetingRequest, builds a greetingList job with the wrapper's Success, Failure
 * and TimeOut handlers, and queues it through the inherited Request<T>. On success the body is
 * parsed into greetingRespons, whose responce holds point and userBondsPoint; update is called and
 * the result goes with the inherited error to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class greetingRequest   {
		public int	characterId;

		public greetingRequest(int in_character_id)		{
			characterId = in_character_id;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class greetingRespons: ApiStructBase {
		/// <summary>
		/// Created up front, so a freshly constructed greetingRespons never has a null responce.
		/// </summary>
		public greetingReward 	responce = new greetingReward();

		public class greetingReward{
			/// <summary>
			/// Both values start at 0 in a new greetingReward.
			/// </summary>
			public int point;
			public int userBondsPoint;
		}

		public greetingRespons() {
		}
	}

	/// <summary>
	/// あいさつ
	/// </summary>
	public class greetingList : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGreeting del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/greeting/{0}";

		public greetingList( greetingRequest req , DelegateGreeting func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// With characterId 5 the path becomes api/greeting/5.
			param.url_ = string.Format (param.url_, req.characterId);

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

			// Parsed after the base handler has run; update is called before the callback.
			greetingRespons res = ParseResponse<greetingRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<greetingRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGreeting( greetingRespons res , ErrorClass error );

	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class greetingAPI : AppAPIRequest<greetingRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( int in_character_id ) {
			Request<greetingList> ( new greetingList( new greetingRequest(in_character_id) , Success , Failure , TimeOut ));
		}
	}
}
