/*
 * Strengthens a costume with a GET to "api/costume/strength/{0}/{1}", with the costume id and
 * level step in the path. The reply carries a CostumeLvUpData. costumeStrengthAPI builds the
 * request, and Success parses, updates and hands the reply to the bound delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///コスチュームの強化Api
	///ベースコスチュームID
	///コスチュームの数
	/// </summary>
    public class costumeStrengthRequest {
		/// <summary>
		/// costumeId fills slot 0 and upLv fills slot 1.
		/// </summary>
		public int costumeId;
		public int upLv;

		public costumeStrengthRequest(int in_costumeId, int in_upLv)	{
			costumeId = in_costumeId;
			upLv = in_upLv;
		}
	}
	 
	/// <summary>
	/// Uses the same CostumeLvUpData payload as both skill calls.
	/// </summary>
	public class costumeStrengthRespons : WebClient.Struct.ApiStructBase {
		public WebClient.Struct.CostumeLvUpData costumeList;
	}

    public class costumeStrength : ApiRequestBase
    {
        public delegate void DelegateCostumeStrength(costumeStrengthRespons res, ErrorClass error);
        private DelegateCostumeStrength del_success;
        
        protected string requestPath = "api/costume/strength/{0}/{1}";

        public costumeStrength(costumeStrengthRequest req, DelegateCostumeStrength func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, costume 20 with upLv 2 produces "strength/20/2".
			param.url_ = string.Format(param.url_, req.costumeId, req.upLv);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// update() runs on the parsed object before the callback.
			costumeStrengthRespons result = ParseResponse<costumeStrengthRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Fresh parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeStrengthRespons>(json);
        }
    }    
}
