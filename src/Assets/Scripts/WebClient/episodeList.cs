/*
 * Fetches the episode list for one episode type over GET. The type string goes through
 * episodeListRequest into the {0} slot of the path. Success parses the reply into
 * episodeListRespons, which holds EpisodeData.Episode_List entries, runs update and passes it,
 * with the error, to the stored delegate.
 */
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	public class episodeListRequest
	{
		public string tapEpisodeType = string.Empty;

		public episodeListRequest(string episodeType)
		{
			this.tapEpisodeType = episodeType;
		}
	}

	/// <summary>
	/// エピソードリストの返り値(New)
	/// </summary>
	public class episodeListRespons : ApiStructBase
	{
		public List<EpisodeData.Episode_List> episodeList;
	}

	public class episodeList : ApiRequestBase
	{
		public delegate void DelegateEpisodeList(episodeListRespons res , ErrorClass error );
		private DelegateEpisodeList del_success;

		protected string requestPath = "api/episodes/lists/{0}";

		public episodeList(
			episodeListRequest req,
			DelegateEpisodeList func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam ;
			param.method_ = MethodType.GET ;
			// The type is inserted as given, so "main" becomes api/episodes/lists/main. An empty
			// type leaves the path ending in a slash when param.url_ carries the template.
			param.url_ = string.Format( param.url_,req.tapEpisodeType);

			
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

			episodeListRespons res = ParseResponse<episodeListRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<episodeListRespons>(json);
		}
	}
	public class episodeListAPI : AppAPIRequest<episodeListRespons>
	{
		public episodeListAPI()
		{
		}

		public void Request( string episodeType)
		{
			Request<episodeList>(
				new episodeList(
					new episodeListRequest(episodeType) , Success , Failure  ,
					TimeOut ) );
		}
	}
}
