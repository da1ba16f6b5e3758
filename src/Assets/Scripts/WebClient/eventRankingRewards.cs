/*
 * Fetches an event's reward data over GET. eventRankingRewardsAPI.Request puts the event id into
 * the {0} slot of the path. Success parses json as RankingDatas and stores it in the response
 * field of a new eventRankingRewardsResponse, then runs update and calls the delegate. The file
 * also declares a second request and response pair of the same shape.
 */
namespace WebClient.API
{
	public class eventRankingRewardsRequest
	{
		public int		event_id	= 0;

		public eventRankingRewardsRequest( int in_event_id ) {	event_id = in_event_id; }
	}

	public class eventRankingRewardsResponse : WebClient.Struct.ApiStructBase
	{
		public RankingDatas response;
	}

	public class eventRankingRewards : ApiRequestBase
	{
		public delegate void DelegateRewards( eventRankingRewardsResponse res , ErrorClass error );
		private DelegateRewards	del_success;

		protected string requestPath = "api/event/{0}/reward";

		public eventRankingRewards(
				eventRankingRewardsRequest req ,
				DelegateRewards func ,
				DelegateFailure failure ,
				DelegateTimeOut time_out )
			:base(failure,time_out)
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

			eventRankingRewardsResponse res = new eventRankingRewardsResponse();
			// The reply is parsed as RankingDatas itself, not as the wrapper, so its top-level
			// keys fill RankingDatas. GetResponse instead parses json as
			// eventRankingRewardsResponse, whose only field is named response.
			res.response = ParseResponse<RankingDatas>(json);
			res.update();

			del_success( res , this.error );
		}

		public override WebClient.Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<eventRankingRewardsResponse>(json);
		}
	}

	public class eventRankingRewardsAPI : AppAPIRequest<eventRankingRewardsResponse>
	{
		public eventRankingRewardsAPI()
		{

		}

		public void Request( int in_id )
		{
			Request<eventRankingRewards>( new eventRankingRewards( new eventRankingRewardsRequest( in_id ) , Success , Failure , TimeOut ) );
		}
	}

	/// <summary>
	/// eventRewardsRequest stores an event id the same way eventRankingRewardsRequest does, and
	/// eventRewardsRespons wraps RankingDatas like eventRankingRewardsResponse.
	/// </summary>
	public class eventRewardsRequest
	{
		public int event_id = 0;

		public eventRewardsRequest( int in_id ) {	event_id = in_id; }
	}

	public class eventRewardsRespons : WebClient.Struct.ApiStructBase
	{
		public RankingDatas response;
	}
}
