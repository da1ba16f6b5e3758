/*
 * Requests one page of the duel ranking over GET. duelRankingRequest turns the page id into a path
 * suffix, and the constructor appends that suffix to the URL. Success parses the reply into
 * duelRankingRespons, runs update and passes the result, with the error, to the stored delegate.
 */
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	public class duelRankingRequest
	{
		public string pageId = string.Empty;													//!<	ページID

		/// <summary>
		/// The slash is always added, so "3" becomes "/3", and the default empty page id from
		/// Request still appends a lone "/".
		/// </summary>
		public duelRankingRequest( string in_pageId )	{ pageId = "/" + in_pageId; }
	}

	public class duelRankingRespons : ApiStructBase
	{
		public List<DuelUserData>	userList;
		public string				countTime;
		public int					maxPageCount;
		public int					duelClassRank;
		public int					duelRank;
	}

	public class duelRanking : ApiRequestBase
	{
		public delegate void DelegateDuelRanking( duelRankingRespons res , ErrorClass error );
		private DelegateDuelRanking	del_success;

		protected string requestPath = "api/duel/ranking";

		public duelRanking(
			duelRankingRequest req,
			DelegateDuelRanking func,
			DelegateFailure failure,
			DelegateTimeOut time_out )
			: base( failure , time_out)
		{
			param			= GetJobParam;
			param.method_	= MethodType.GET;
			// This uses plain concatenation, not string.Format, because requestPath has no
			// placeholder to fill.
			param.url_		= param.url_ + req.pageId;

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success( UnityEngine.WWW www_ )
		{
			base.Success(www_);

			duelRankingRespons res = ParseResponse<duelRankingRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<duelRankingRespons>(json);
		}
	}

	public class duelRankingAPI : AppAPIRequest<duelRankingRespons>
	{
		public duelRankingAPI()
		{

		}

		public void Request( string in_pageId = "")
		{
			Request<duelRanking>( new duelRanking( new duelRankingRequest( in_pageId ) , Success , Failure , TimeOut ) );
		}
	}
}
