/*
 * Fetches the new-style episode list for one user over GET. Request wraps the user id in
 * episodeIndexRequest, and the constructor formats it into the path. Success parses the reply into
 * a list of EpisodeData.Episode_New, runs update and hands it, with the error, to the stored
 * delegate.
 */
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	public class episodeIndexRequest
	{
		public string userID		= string.Empty;

		public episodeIndexRequest(string userId)
		{

			this.userID = userId;
		}
	}

	/// <summary>
	/// エピソードリストの返り値(New)
	/// </summary>
	public class episodeIndexRespons : ApiStructBase
	{
		public List<EpisodeData.Episode_New> episodeList;
	}

	public class episodeIndexNew : ApiRequestBase
	{
		public delegate void DelegateEpisodeIndex(episodeIndexRespons res , ErrorClass error );
		private DelegateEpisodeIndex del_success;

		protected string requestPath = "api/episodes/{0}/index/new";

		public episodeIndexNew(
			episodeIndexRequest req,
			DelegateEpisodeIndex func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam ;
			param.method_ = MethodType.GET ;
			// Only {0} is filled here; user id "42" yields api/episodes/42/index/new when
			// param.url_ carries the template.
			param.url_ = string.Format( param.url_, req.userID);

			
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

			episodeIndexRespons res = ParseResponse<episodeIndexRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<episodeIndexRespons>(json);
		}
	}
	public class episodeIndexAPI : AppAPIRequest<episodeIndexRespons>
	{
		public episodeIndexAPI()
		{
		}

		public void Request( string userID)
		{
			Request<episodeIndexNew>(
				new episodeIndexNew(
					new episodeIndexRequest(userID) , Success , Failure  ,
					TimeOut ) );
		}
	}
}
