/*
 * Fetches the player's character list from "api/character/list" with a parameterless GET. The
 * reply is parsed into characterListRespons, whose response field is a list of
 * WebClient.Struct.Character. update() is called on it, and the result is forwarded to the stored
 * callback. characterListAPI is the entry point.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class characterListRequest {
		public characterListRequest()	{
		}
	}
	 
	/// <summary>
	/// The list lives in a field named response, so the JSON must carry a key of that name.
	/// </summary>
	public class characterListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.Character> response;
	}

    public class characterList : ApiRequestBase
    {
        public delegate void DelegateCharacterList(characterListRespons res, ErrorClass error);
        private DelegateCharacterList del_success;
        
        protected string requestPath = "api/character/list";

        /// <summary>
        /// req is not read and the URL needs no formatting.
        /// </summary>
        public characterList(characterListRequest req, DelegateCharacterList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// update() runs before the delegate, so the receiver sees the post-update state.
			characterListRespons result = ParseResponse<characterListRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Returns a new parse each time, without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<characterListRespons>(json);
        }
    }    
}
