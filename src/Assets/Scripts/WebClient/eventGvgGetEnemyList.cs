/*
 * Fetches the members of one enemy guild in a guild event over GET. Request takes the event id and
 * the enemy guild id, and the constructor formats both into the path. Success parses the reply
 * into eventGvgGetEnemyListResponse, runs update and hands it, with the error, to the stored
 * delegate. The response carries a guild id and an array of EnemyData, each with stats, weapons, a
 * killed value and a Grade.
 */
namespace WebClient.API
{
	public class eventGvgGetEnemyListRequest
	{
		public int eventId;
		public int enemyGuildId;

		public eventGvgGetEnemyListRequest( int eventId, int enemyGuildId )
		{
			this.eventId = eventId;
			this.enemyGuildId = enemyGuildId;
		}

	}

	public class eventGvgGetEnemyListResponse : WebClient.Struct.ApiStructBase
	{
		public int guildId;
		public EnemyData[] enemyList;

		/// <summary>
		/// No values are assigned, so kHidden is 0 and kExLeader is 4; reordering the members
		/// changes the numbers they stand for.
		/// </summary>
		public enum Grade
		{
			kHidden       ,	/// 非公開
			kMember		  ,	/// 隊員
			kSubLeader    ,	/// 副隊長
			kLeader       ,	/// 隊長
			kExLeader     ,	/// 元隊長
		}

		public class EnemyData
		{
			public int userId;
			public string userName;
			public int userTitleId;
			public int userLevel;
			public int attack;
			public int defense;
			/// <summary>
			/// A single weapon and a weapons array are declared side by side as independent fields.
			/// </summary>
			public WeaponData	weapon;
			public WeaponData[]	weapons;
			public int killed;
			public Grade grade;

			public class WeaponData
			{
				public int id;
				public int level;
				public int evolution;
			}
		}
	}

	public class eventGvgGetEnemyList : ApiRequestBase
	{
		public delegate void DelegateFunc( eventGvgGetEnemyListResponse res , ErrorClass error );
		private DelegateFunc del_success;

		/// <summary>
		/// {eventId} {guildId}
		/// </summary>
		protected string requestPath = "api/event/{0}/guild/{1}/enemy";

		public eventGvgGetEnemyList(
			eventGvgGetEnemyListRequest req ,
			DelegateFunc func ,
			DelegateFailure failure ,
			DelegateTimeOut time_out
			)
			: base( failure , time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// enemyGuildId fills the {1} slot that the path comment calls guildId, so event 4 and
			// guild 9 give api/event/4/guild/9/enemy.
			param.url_ = string.Format(param.url_, req.eventId, req.enemyGuildId);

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

			eventGvgGetEnemyListResponse response = ParseResponse<eventGvgGetEnemyListResponse>(json);
			response.update();
			del_success(response, this.error);
		}

		public override WebClient.Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<eventGvgGetEnemyListResponse>(json);
		}
	}

	public class eventGvgGetEnemyListAPI : AppAPIRequest<eventGvgGetEnemyListResponse>
	{
		public eventGvgGetEnemyListAPI()
		{

		}

		public void Request( int eventId, int enemyGuildId )
		{
			Request<eventGvgGetEnemyList>( new eventGvgGetEnemyList( new eventGvgGetEnemyListRequest( eventId, enemyGuildId ) , Success , Failure , TimeOut ) );
		}
	}
}
