/*
 * Clears a character's new flag by issuing a GET to "api/character/offNewFlag/{0}" with the
 * character id in the path. The response type has no fields of its own. Success parses it, calls
 * update() and passes it with the inherited error to the callback that characterOffNewFlagAPI
 * bound.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///NewFlagをOffにするAPI
	/// </summary>
    public class characterOffNewFlagRequest {
		/// <summary>
		/// The only value sent; it becomes the single path segment.
		/// </summary>
		public int characterId;

		public characterOffNewFlagRequest(int in_characterId)	{
			characterId = in_characterId;
		}
	}
	 
	public class characterOffNewFlagRespons : WebClient.Struct.ApiStructBase {
	}

    public class characterOffNewFlag : ApiRequestBase
    {
        public delegate void DelegateCharacterOffNewFlag(characterOffNewFlagRespons res, ErrorClass error);
        private DelegateCharacterOffNewFlag del_success;
        
        protected string requestPath = "api/character/offNewFlag/{0}";

        /// <summary>
        /// For example, characterId 7 fills the slot so the path ends in "offNewFlag/7".
        /// </summary>
        public characterOffNewFlag(characterOffNewFlagRequest req, DelegateCharacterOffNewFlag func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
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

			// Parsed and updated before the callback, even though the response type declares no
			// fields.
			characterOffNewFlagRespons result = ParseResponse<characterOffNewFlagRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Fresh parse of json; update() is not called here.
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<characterOffNewFlagRespons>(json);
        }
    }    
}
