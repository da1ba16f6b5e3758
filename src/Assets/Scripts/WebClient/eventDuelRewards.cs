/*
 * Loads the reward table and the user's ranking position for a duel event over GET. The event id
 * goes through eventDuelRewardsRequest into the {0} slot of the path. Success parses the reply
 * into eventDuelRewardsRespons, runs update and passes it, with the error, to the stored delegate.
 */
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	public class eventDuelRewardsRequest
	{
		public int event_id = 0;

		public eventDuelRewardsRequest( int in_id ) { event_id = in_id; }
	}

	public class eventDuelRewardsRespons : ApiStructBase
	{
		public List<EventDuelReward>	rewardData;
		public int						userRank;
		public int						userPoint;
		public int						nextRank;
		public int						borderPoint;
		/// <summary>
		/// This is a RankingDatas.ScoreRewardId object, parsed from the same reply as rewardData
		/// and the rank fields.
		/// </summary>
		public RankingDatas.ScoreRewardId	scoreRewardId;
	}

	public class eventDuelRewards : ApiRequestBase
	{
		public delegate void DelegateDuelRewards( eventDuelRewardsRespons res , ErrorClass error );
		private DelegateDuelRewards	del_success;

		protected string requestPath = "api/eventDuel/rewards/{0}";

		public eventDuelRewards(
			eventDuelRewardsRequest req,
			DelegateDuelRewards	func,
			DelegateFailure		failure,
			DelegateTimeOut		time_out )
			: base(failure,time_out)
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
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

			eventDuelRewardsRespons res = ParseResponse<eventDuelRewardsRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<eventDuelRewardsRespons>(json);
		}
	}

	public class eventDuelRewardsAPI : AppAPIRequest<eventDuelRewardsRespons>
	{
		public eventDuelRewardsAPI()
		{

		}

		/// <summary>
		/// The argument is named type but is stored as event_id and fills the {0} slot, so
		/// Request(3) asks for api/eventDuel/rewards/3.
		/// </summary>
		public void Request( int type )
		{
			Request<eventDuelRewards>( new eventDuelRewards( new eventDuelRewardsRequest( type ) , Success , Failure , TimeOut ) );
		}
	}
}
