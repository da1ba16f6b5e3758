/*
 * Fetches every owned costume from "api/costume/list" with no path parameters. The reply carries a
 * list of costume entries, a tutorial flag and a list of special-effect ids. Success parses and
 * updates it before calling the bound delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///所持コスチュームリストの全取得
	/// </summary>
    public class costumeAllListRequest {
		public costumeAllListRequest()	{
		}
	}
	 
	/// <summary>
	/// tutorialFlg is an int and specialEffects holds only an id per entry.
	/// </summary>
	public class costumeAllListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.CostumeListData> costumeList;
		public int tutorialFlg;
		public class SpecialEffects {
			public int id;
		}
		public List<SpecialEffects> specialEffects;
	}

    public class costumeAllList : ApiRequestBase
    {
        public delegate void DelegateCostumeAllList(costumeAllListRespons res, ErrorClass error);
        private DelegateCostumeAllList del_success;
        
        protected string requestPath = "api/costume/list";

        public costumeAllList(costumeAllListRequest req, DelegateCostumeAllList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// Called with no arguments, so param.url_ passes through as long as it holds no
			// placeholder slots.
			param.url_ = string.Format(param.url_);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// base.Success runs first, then the inherited json is parsed, updated and forwarded.
			costumeAllListRespons result = ParseResponse<costumeAllListRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Separate parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeAllListRespons>(json);
        }
    }    
}
