/*
 * Fetches one page of an event ranking over GET. Four ints (event id, ranking type, ranking group
 * and page) travel from eventRankingRankListAPI.Request through eventRankingRankListRequest into
 * the four path slots. Success parses the reply into eventRankingRankListResponse, runs update and
 * passes it, with the error, to the stored delegate. The reply has fields named after the request
 * values, plus a page count, a modified string and a list of RankingData rows.
 */
namespace WebClient.API
{
	public class eventRankingRankListRequest
	{
		public int		event_id_	= 0;
		public int		ranking_	= 0;
		public int		ranking_group_ = 0;
		public int		page_		= 0;

		public eventRankingRankListRequest( int in_event_id , int in_ranking , int in_ranking_group , int in_page )
		{
			event_id_	= in_event_id;
			ranking_	= in_ranking;
			ranking_group_ = in_ranking_group;
			page_		= in_page;
		}
	}

	public class eventRankingRankListResponse : WebClient.Struct.ApiStructBase
	{
		public int eventId;
		public int rankingType;
		public int rankingGroup;
		public int page;
		public int pageCount;
		public string modified;
		/// <summary>
		/// The weapon in each RankingData row is typed as WeaponData, which is declared in the
		/// response class, not inside RankingData.
		/// </summary>
		public System.Collections.Generic.List<RankingData> list;

		public class RankingData
		{
			public int userId; /// ユーザーID
			public int rank; /// 順位
            public int score; /// 貢献度(スコア)
            public string userName; /// ユーザー名
            public int userTitleId; /// 称号ID
            public int userLevel; /// ユーザーレベル
            public int attack; /// 攻撃力合計値
            public int defense; /// 防御力合計値
            public WeaponData weapon; /// 守護武器情報
        }

        public class WeaponData
        {
            public int id; /// ID
            public int level; /// レベル
            public int evolution; /// 進化回数
        }
	}

	public class eventRankingRankList : ApiRequestBase
	{
		/// <summary>
		/// DelegateTitleHome is the success callback type for this class, and it receives the
		/// ranking page.
		/// </summary>
		public delegate void DelegateTitleHome( eventRankingRankListResponse res , ErrorClass error );
		private DelegateTitleHome del_success;

		protected string requestPath = "api/event/{0}/ranking/{1}/group/{2}/page/{3}";

		public eventRankingRankList(
			eventRankingRankListRequest req,
			DelegateTitleHome func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// Arguments follow the path order, so event 7, ranking 1, group 2 and page 0 give
			// api/event/7/ranking/1/group/2/page/0.
			param.url_ = string.Format( param.url_, req.event_id_ , req.ranking_ , req.ranking_group_ , req.page_ );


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

			eventRankingRankListResponse res = ParseResponse<eventRankingRankListResponse>(json);
			res.update();

			del_success( res , this.error );
		}

		public override WebClient.Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<eventRankingRankListResponse>(json);
		}
	}

	public class eventRankingRankListAPI : AppAPIRequest<eventRankingRankListResponse>
	{
		public eventRankingRankListAPI()
		{

		}

		public void Request( int in_event_id , int in_ranking , int in_ranking_group , int in_page )
		{
			Request<eventRankingRankList>( new eventRankingRankList( new eventRankingRankListRequest( in_event_id , in_ranking , in_ranking_group , in_page ) , Success , Failure , TimeOut ) );
		}
	}
}
