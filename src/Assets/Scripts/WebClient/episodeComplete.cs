/*
 * Marks an episode complete for a user, a world type and an id over GET, and returns the reward
 * and skill values in the reply. episodeCompleteAPI.Request builds the request, and the
 * constructor fills the three values into the URL. Success either parses the JSON reply or, when
 * the body is the literal false, builds a zero-filled response instead. Both paths end in the
 * caller's delegate.
 */
using WebClient.Struct;

namespace WebClient.API
{
	public class episodeCompleteRequest
	{
		public string userID		= string.Empty;
		public string type			= string.Empty;
		public string id			= string.Empty;

		public episodeCompleteRequest( string m_userId , string m_type ,string m_id)
		{
			this.userID = m_userId;
			this.type	= m_type;
			this.id		= m_id;
		}
	}

	public class episodeCompleteRespons : ApiStructBase
	{
		public int rewardId;
		public int skillLevel;
		public int skillId;
	}

	public class episodeCompleteNew : ApiRequestBase
	{
		public delegate void DelegateEpisodeComplete(episodeCompleteRespons res , ErrorClass error );
		private DelegateEpisodeComplete del_success;

		protected string requestPath = "api/episodes/{0}/complete/{1}/{2}";

		public episodeCompleteNew(
			episodeCompleteRequest req,
			DelegateEpisodeComplete func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam ;
			param.method_ = MethodType.GET ;
			// {0} takes userID, {1} takes type and {2} takes id. For example, "u1", "2" and "15"
			// give api/episodes/u1/complete/2/15 when param.url_ holds the template.
			param.url_ = string.Format( param.url_, req.userID , req.type , req.id );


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
			// Only a body of exactly false skips parsing; any other text goes to ParseResponse.
			if (json != "false")
			{
				episodeCompleteRespons res = ParseResponse<episodeCompleteRespons>(json);
				res.update();

				del_success( res , this.error );
			}
			else
			{
				// This branch skips update, so the callback sees rewardId, skillLevel and skillId
				// all at 0.
				episodeCompleteRespons res = new episodeCompleteRespons();
				res.skillId = 0;
				res.rewardId = 0;
				res.skillLevel = 0;

				del_success( res , this.error );
			}
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<episodeCompleteRespons>(json);
		}
	}
	public class episodeCompleteAPI : AppAPIRequest<episodeCompleteRespons>
	{
		public episodeCompleteAPI()
		{

		}

		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="userID">ユーザーＩＤ</param>
		/// <param name="m_type">ワールドタイプ</param>
		/// <param name="m_Id">ワールドＩＤ</param>
		public void Request( string userID , string m_type , string m_Id )
		{
			Request<episodeCompleteNew>(
				new episodeCompleteNew(
					new episodeCompleteRequest(userID , m_type , m_Id ) , Success , Failure ,
					TimeOut ) );
		}
	}
}
