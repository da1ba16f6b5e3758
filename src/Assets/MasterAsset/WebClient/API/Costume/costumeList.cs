/*
 * Fetches the costume list for one character with a GET to "api/costume/list/{0}", with the
 * character id in the path. The reply is a list of CostumeListData, the same element type that
 * costumeAllList returns. costumeListAPI starts the call, and Success parses, updates and forwards
 * the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///特定キャラのコスチュームリストの取得
	/// </summary>
    public class costumeListRequest {
		public int characterId;

		public costumeListRequest(int in_characterId)	{
			characterId = in_characterId;
		}
	}
	 
	/// <summary>
	/// Shares its element type with costumeAllListRespons, but has none of that type's tutorial or
	/// special-effect fields.
	/// </summary>
	public class costumeListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.CostumeListData> costumeList;
	}

    public class costumeList : ApiRequestBase
    {
        public delegate void DelegateCostumeList(costumeListRespons res, ErrorClass error);
        private DelegateCostumeList del_success;
        
        protected string requestPath = "api/costume/list/{0}";

        public costumeList(costumeListRequest req, DelegateCostumeList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, characterId 4 makes the path "api/costume/list/4" when the template is
			// filled; without an id the path matches the all-costumes call.
			param.url_ = string.Format(param.url_, req.characterId);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// update() runs before the callback.
			costumeListRespons result = ParseResponse<costumeListRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Fresh parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeListRespons>(json);
        }
    }    
}
