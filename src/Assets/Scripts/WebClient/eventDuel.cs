/*
 * Loads the top-screen data of a duel event by its numeric event id over GET. eventDuelAPI.Request
 * passes the id through eventDuelRequest into the path. Success parses the reply into
 * eventDuelRespons, which holds the user's event data, a party list and battle point values, runs
 * update and hands it, with the error, to the stored delegate.
 */
using WebClient.Struct;

namespace WebClient.API
{
	public class eventDuelRequest
	{
		public int event_id = 0;

		public eventDuelRequest( int in_id ) { event_id = in_id; }
	}

	public class eventDuelRespons : ApiStructBase
	{
		public EventDuelData	userData;
		public System.Collections.Generic.List<int> parties;
		public int userBattlePoint;
		public int userBattlePointMax;
		public int userBattlePointRepairBase;
		public int eventOpenFlg;
	}

	public class eventDuel : ApiRequestBase
	{
		public delegate void DelegateDuel( eventDuelRespons res , ErrorClass error );
		private DelegateDuel del_success;

		protected string requestPath = "api/eventDuel/top/{0}";

		public eventDuel(
			eventDuelRequest req,
			DelegateDuel func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam ;
			param.method_ = MethodType.GET ;
			// The int is written in decimal, so event id 5 gives api/eventDuel/top/5.
			param.url_ = string.Format( param.url_ , req.event_id );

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

			eventDuelRespons res = ParseResponse<eventDuelRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<eventDuelRespons>(json);
		}
	}

	public class eventDuelAPI : AppAPIRequest<eventDuelRespons>
	{

		public eventDuelAPI()
		{

		}

		public void Request( int id )
		{
			Request<eventDuel>( new eventDuel( new eventDuelRequest( id ) , Success , Failure , TimeOut ) );
		}
	}

}
