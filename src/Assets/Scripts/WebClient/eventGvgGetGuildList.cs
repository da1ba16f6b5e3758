/*
 * Loads the state of a guild event over GET. The reply covers the user's own status, a list of
 * guilds with rank and score, a daily reward, a log feed, an enemy count per team and a party
 * type. Request passes the event id into the {0} slot, and Success parses the whole reply into
 * eventGvgGetGuildListResponse. It then runs update and passes the result, with the error, to the
 * stored delegate. The nested classes give the shape the parser fills.
 */
namespace WebClient.API
{
	public class eventGvgGetGuildListRequest
	{
		public int eventId;

		public eventGvgGetGuildListRequest( int eventId )
		{
			this.eventId = eventId;
		}

	}

	public class eventGvgGetGuildListResponse : WebClient.Struct.ApiStructBase
	{
		public UserData user;
		public GuildData [] guildList;
		public int enemyCountPerTeam;
		public DailyReward  dailyReward;
		public LogData[] logList;
		public int partyType;

		/// <summary>
		/// Numbering starts at 1, so the members run from 1 to 4 and a log type of 0 matches none
		/// of them. Appending new members keeps the existing numbers unchanged.
		/// </summary>
		public enum LogType
		{
			/// 自分の所属チームランクが上昇した
			kMyGuildRankUp = 1 ,

			/// 対戦相手のチームランクが上昇した
			kOpponentGuildRankUp ,

			/// 殲滅戦が始まった
			kStartRushTime ,

			/// 殲滅戦で元リーダを倒した
			kExLeaderKilled
		}

		public class UserData
		{
			public int userId;
			public string userName;
			public int userLevel;

			public int userBattlePoint;	///< ユーザの保持しているバトルポイント
			public int userBattlePointMax;	///< ユーザの保持できるバトルポイント最大値
			public int userBattlePointRepairTime;	///< バトルポイント回復までの時間
			public int attack;
			public int defense;
			public WeaponData [] weapons;
			public int guildId;
			public int rank;
			public int enemyGenerationLeftTime;

			public int dailyExLeaderKillCount;	///< 本日の殲滅戦での元リーダ討伐数

			/// <summary>
			/// This WeaponData is a type of its own, separate from the one in the enemy list
			/// response, though it has the same three fields.
			/// </summary>
			public class WeaponData
			{
				public int id;
				public int level;
				public int evolution;
			}
		}

		public class GuildData
		{
			public int id;
			public int rank;
			public int score;
			public int rushLeftTime;
			public int enemyKillCount;

		}

		/// <summary>
		/// Holds a reward id and an ex-leader kill count; the user's own count for the day is in
		/// UserData.dailyExLeaderKillCount.
		/// </summary>
		public class DailyReward
		{
			public int id;
			public int exLeaderKillCount;

		}

		public class LogData
		{
			public LogType type; /// ログ種別
			public int elapsedTime; /// 発生時からの経過時間
			public int guildId; /// サムネイル画像ID
			public int rank; /// 何位になったのか。をログ種別にしたいのでここに。
			public string userName; /// 元隊長討伐時のユーザー名
		}
	}

	public class eventGvgGetGuildList : ApiRequestBase
	{
		public delegate void DelegateFunc( eventGvgGetGuildListResponse res , ErrorClass error );
		private DelegateFunc del_success;

		/// <summary>
		/// {eventId}
		/// </summary>
		protected string requestPath = "api/event/{0}/guild";

		public eventGvgGetGuildList(
			eventGvgGetGuildListRequest req ,
			DelegateFunc func ,
			DelegateFailure failure ,
			DelegateTimeOut time_out
			)
			: base( failure , time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// Event 4 gives api/event/4/guild when param.url_ carries the template.
			param.url_ = string.Format(param.url_, req.eventId);

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success(UnityEngine.WWW www)
		{
			base.Success(www);

			eventGvgGetGuildListResponse response = ParseResponse<eventGvgGetGuildListResponse>(json);
			response.update();
			del_success(response, this.error);
		}

		public override WebClient.Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<eventGvgGetGuildListResponse>(json);
		}
	}

	public class eventGvgGetGuildListAPI : AppAPIRequest<eventGvgGetGuildListResponse>
	{
		public eventGvgGetGuildListAPI()
		{

		}

		public void Request( int eventId )
		{
			Request<eventGvgGetGuildList>(new eventGvgGetGuildList(new eventGvgGetGuildListRequest(eventId), Success, Failure, TimeOut));
		}
	}
}
