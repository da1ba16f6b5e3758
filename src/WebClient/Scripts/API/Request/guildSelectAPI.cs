/*
 * Chooses a guild for an event with a GET to api/eventDuel/guildSelect/{event_id}/{guild_id}.
 * guildSelectAPI.Request wraps both strings in a guildSelectRequest, builds a guildSelect job with
 * the wrapper's Success, Failure and TimeOut handlers, and queues it through the inherited
 * Request<T>. On success the body is parsed into guildSelectRespons, which declares no fields, so
 * the callback mostly learns that the call succeeded, along with the inherited error.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class guildSelectRequest   {
		public string	event_id;
		public string	guild_id;

		/// <summary>
		/// The event id comes first and the guild id second, matching the {0} and {1} order in the
		/// path.
		/// </summary>
		public guildSelectRequest(string in_id , string in_guild_id)
		{
			event_id = in_id;
			guild_id = in_guild_id;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class guildSelectRespons: ApiStructBase {


		/// <summary>
		/// Declares no fields of its own; only members of ApiStructBase can be filled when it is
		/// parsed.
		/// </summary>
		public guildSelectRespons() {
		}
	}

	/// <summary>
	/// ギルド選択
	/// </summary>
	public class guildSelect : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGuildSelect guildSelect_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/eventDuel/guildSelect/{0}/{1}";

		public guildSelect( guildSelectRequest req , DelegateGuildSelect func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;

			// For ("5", "12") the path becomes api/eventDuel/guildSelect/5/12; a null guild id
			// leaves the path ending in a slash.
			param.url_ = string.Format (param.url_, req.event_id, req.guild_id);

			//- 成功時にコールされる
			guildSelect_success = func;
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

			//- レスポンス
		    guildSelectRespons res = ParseResponse<guildSelectRespons>(json);
			// update runs before the callback receives the object.
			res.update();

			//- 成功時にコールされる
			guildSelect_success( res , error );
		}

		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<guildSelectRespons>(json);
		}

        /// <summary>
        /// 更新用デリゲート
        /// </summary>
        public delegate void DelegateGuildSelect( guildSelectRespons res , ErrorClass error );
    }


	/// <summary>
	/// API リクエスト
	/// </summary>
	public class guildSelectAPI : AppAPIRequest<guildSelectRespons>{ 

		public void Request( string id , string guild_id){
			Request<guildSelect> (new guildSelect (new guildSelectRequest(id , guild_id) , Success , Failure , TimeOut));
		}
		
	}

}
