/*
 * Lists the costume changes available to one character with a GET to "api/costumeChange/list/{0}",
 * with the character id in the path. The reply is a list of CostumeChangeData. Success parses it,
 * updates it and passes it to the callback that costumeChangeListAPI bound.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///コスチュームチェンジリスト
	/// </summary>
    public class costumeChangeListRequest {
		public int characterId;

		public costumeChangeListRequest(int in_characterId)	{
			characterId = in_characterId;
		}
	}
	 
	/// <summary>
	/// The list is the only field; it holds CostumeChangeData entries rather than the
	/// CostumeListData used by the costume list calls.
	/// </summary>
	public class costumeChangeListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.CostumeChangeData> costumeList;
	}

    public class costumeChangeList : ApiRequestBase
    {
        public delegate void DelegateCostumeChangeList(costumeChangeListRespons res, ErrorClass error);
        private DelegateCostumeChangeList del_success;
        
        protected string requestPath = "api/costumeChange/list/{0}";

        public costumeChangeList(costumeChangeListRequest req, DelegateCostumeChangeList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, characterId 9 makes the path end in "list/9".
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

			// update() precedes the callback, so listeners get the updated list.
			costumeChangeListRespons result = ParseResponse<costumeChangeListRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Fresh parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeChangeListRespons>(json);
        }
    }    
}
