/*
 * Loads the opponent list and the user's standing for a duel event type over GET. The int type is
 * formatted into the path. Success parses the reply into eventDuelListRespons, which holds enemy
 * entries, the user's parties, rank, points, an update date and battle point values. It then runs
 * update and passes the result, with the error, to the stored delegate.
 */
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	public class eventDuelListRequest
	{
		public int		event_type	= 0;

		public eventDuelListRequest( int in_type ) { event_type = in_type; }
	}

	public class eventDuelListRespons : ApiStructBase
	{
		/// <summary>
		/// Each opponent is a DuelListData entry, while the user's own parties come separately in
		/// userData as Party entries.
		/// </summary>
		public List<DuelListData>	enemyList;
		public List<Party>			userData;
		public int					userRank;
		public int					userPoint;
		public string				updateDate;
		public int userBattlePoint;
		public int userBattlePointMax;
		public int userBattlePointRepairBase;
	}

	public class eventDuelList : ApiRequestBase
	{
		public delegate void DelegateDuelList( eventDuelListRespons res , ErrorClass error );
		private DelegateDuelList del_success;

		protected string requestPath = "api/eventDuel/list/{0}";

		public eventDuelList(
			eventDuelListRequest req,
			DelegateDuelList func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param		= GetJobParam;
			param.method_	= MethodType.GET;
			// Type 2, for instance, gives api/eventDuel/list/2.
			param.url_		= string.Format( param.url_, req.event_type );

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);

			eventDuelListRespons res = ParseResponse<eventDuelListRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<eventDuelListRespons>(json);
		}
	}

	public class eventDuelListAPI : AppAPIRequest<eventDuelListRespons>
	{

		public eventDuelListAPI()
		{

		}

		public void Request( int type )
		{
			Request<eventDuelList>( new eventDuelList( new eventDuelListRequest( type ) , Success , Failure , TimeOut ) );
		}
	}
}
