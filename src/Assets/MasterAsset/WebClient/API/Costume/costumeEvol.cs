/*
 * Evolves a costume with a GET to "api/costume/evol/{0}", where the request's id fills the slot.
 * The reply carries a single CostumeData in a field named costumeList. costumeEvolAPI creates the
 * request from one int, and Success parses, updates and forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///コスチュームの進化
	/// </summary>
    public class costumeEvolRespons : WebClient.Struct.ApiStructBase {
		/// <summary>
		/// Holds one CostumeData object, not a list, despite the field name.
		/// </summary>
		public WebClient.Struct.CostumeData costumeList;
	}

    public class costumeEvol : ApiRequestBase
    {
        public delegate void DelegateCostumeEvol(costumeEvolRespons res, ErrorClass error);
        private DelegateCostumeEvol del_success;
        
        protected string requestPath = "api/costume/evol/{0}";

        public costumeEvol(costumeEvolRequest req, DelegateCostumeEvol func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// Only req.id is used; for example, id 15 makes the path end in "evol/15".
			param.url_ = string.Format(param.url_, req.id);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed, updated, then handed to the delegate with the inherited error.
			costumeEvolRespons result = ParseResponse<costumeEvolRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Returns another parse of json without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeEvolRespons>(json);
        }
    }    
}
