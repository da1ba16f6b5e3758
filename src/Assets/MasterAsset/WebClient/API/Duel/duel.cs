/*
 * Fetches duel (ranking) data with a GET to "api/duel", optionally followed by one extra path
 * segment. duelRequest turns a non-empty id into "/id", and the constructor appends that to the
 * URL. The reply carries a DuelData. duelAPI starts the call, and Success parses, updates and
 * forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///決闘情報取得(ランキング)
	/// </summary>
    public class duelRequest {
		public string id;

		public duelRequest(string in_id)	{
			// A null or empty id is kept as is, so no segment and no slash are added. Any other id
			// gets a leading slash, so "42" becomes "/42".
			if ( string.IsNullOrEmpty(in_id)) {
				id = in_id;
			} else {
				id = string.Format("/{0}", in_id );
			}
		}
	}
	 
	/// <summary>
	/// Carries one DuelData in duelData.
	/// </summary>
	public class duelRespons : WebClient.Struct.ApiStructBase {
		public WebClient.Struct.DuelData duelData;
	}

    public class duel : ApiRequestBase
    {
        public delegate void DelegateDuel(duelRespons res, ErrorClass error);
        private DelegateDuel del_success;
        
        protected string requestPath = "api/duel";

        public duel(duelRequest req, DelegateDuel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// The URL is built by concatenation, not by format slots. An empty or null id leaves
			// the URL unchanged, because C# concatenation treats null as empty. "/42" makes it end
			// in "duel/42".
			param.url_ = param.url_ + req.id;

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed, updated and forwarded with the inherited error.
			duelRespons result = ParseResponse<duelRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Separate parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<duelRespons>(json);
        }
    }    
}
