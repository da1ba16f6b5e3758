/*
 * Fetches guild battle ranking data for an event with a GET to
 * api/eventDuel/gvgGuildRanking/{eventId}. gvgGuildRankingAPI.Request wraps the id, builds a
 * gvgGuildRanking job with the wrapper's Success, Failure and TimeOut handlers, and queues it
 * through the inherited Request<T>. On success the body is parsed into gvgGuildRankingRespons,
 * which holds a GuildData object and a countTime string; update is called and the result goes with
 * the inherited error to the stored callback.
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
	public class gvgGuildRankingRequest   {
		public string	eventId = string.Empty;

		public gvgGuildRankingRequest (string in_event_id)
		{
			eventId = in_event_id;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class gvgGuildRankingRespons: ApiStructBase {
		/// <summary>
		/// Holds the guild list together with a single guildId.
		/// </summary>
		public GuildData 	gvgData;
		/// <summary>
		/// Kept as a raw string; nothing here converts it to a time.
		/// </summary>
		public string		countTime;

		public gvgGuildRankingRespons() {
		}
		#region class
		/// <summary>
		/// [Serializable] lets Unity serializers such as JsonUtility fill this nested object.
		/// </summary>
		[Serializable]
		public class GuildData {
			public List<GuildList> 	guildList;
			/// <summary>
			/// One id for the whole object, set beside the list rather than per entry.
			/// </summary>
			public int 				guildId;

			public GuildData(){}
		}
		#endregion
	}

	/// <summary>
	/// ギルド戦情報
	/// </summary>
	public class gvgGuildRanking : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGuildRanking del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/eventDuel/gvgGuildRanking/{0}";

		public gvgGuildRanking( gvgGuildRankingRequest req , DelegateGuildRanking func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;

			// With eventId "9" the path becomes api/eventDuel/gvgGuildRanking/9; an empty id
			// leaves a trailing slash.
			param.url_ = string.Format (param.url_, req.eventId);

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

			//- レスポンス
			gvgGuildRankingRespons res = ParseResponse<gvgGuildRankingRespons>(json);
			// The base handler has already run; update is called before the callback.
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}

		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<gvgGuildRankingRespons>(json);
		}

        /// <summary>
        /// 更新用デリゲート
        /// </summary>
        public delegate void DelegateGuildRanking( gvgGuildRankingRespons res , ErrorClass error );
	}

    /// <summary>
    /// API リクエスト
    /// </summary>
    public class gvgGuildRankingAPI : AppAPIRequest<gvgGuildRankingRespons>{ 

		public void Request( string eventId){
			Request<gvgGuildRanking> (new gvgGuildRanking (new gvgGuildRankingRequest(eventId) , Success , Failure , TimeOut));
		}
		
	}

}
