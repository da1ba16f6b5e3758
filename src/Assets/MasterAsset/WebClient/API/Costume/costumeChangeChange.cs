/*
 * Applies a costume change to a character with a GET to "api/costumeChange/change/{0}/{1}/". The
 * character id and costume id become the two segments. The reply type has no fields of its own.
 * costumeChangeChangeAPI builds the request, and Success parses, updates and forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///コスチュームチェンジをご主人に付けるApi
	/// </summary>
    public class costumeChangeChangeRequest {
		/// <summary>
		/// characterId fills slot 0 and costumeId fills slot 1.
		/// </summary>
		public int characterId;
		public int costumeId;

		public costumeChangeChangeRequest(int in_characterId, int in_costumeId)	{
			characterId = in_characterId;
			costumeId = in_costumeId;
		}
	}
	 
	public class costumeChangeChangeRespons : WebClient.Struct.ApiStructBase {
	}

    public class costumeChangeChange : ApiRequestBase
    {
        public delegate void DelegateCostumeChangeChange(costumeChangeChangeRespons res, ErrorClass error);
        private DelegateCostumeChangeChange del_success;
        
        /// <summary>
        /// This template ends with a slash after the second slot, unlike the other paths here.
        /// </summary>
        protected string requestPath = "api/costumeChange/change/{0}/{1}/";

        public costumeChangeChange(costumeChangeChangeRequest req, DelegateCostumeChangeChange func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, character 2 and costume 40 produce "change/2/40/".
			param.url_ = string.Format(param.url_, req.characterId, req.costumeId);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed and updated before the delegate receives it with the inherited error.
			costumeChangeChangeRespons result = ParseResponse<costumeChangeChangeRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Re-parses json without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeChangeChangeRespons>(json);
        }
    }    
}
