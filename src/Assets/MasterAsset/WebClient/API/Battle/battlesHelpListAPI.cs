/*
 * Fetches "api/battles/help/list" with a plain GET. The URL has no parameters and the request
 * object carries no data. The parsed response holds a list of parties and an array of help
 * entries. battlesHelpListAPI.Request starts the call, and Success parses, updates and forwards
 * the result to the bound delegate.
 */
using System.Collections.Generic;

namespace WebClient.API
{
	/// <summary>
	///ヘルプリストの取得API
	///同じゲストクエストを音の送ってくれた人のリストの取得
	/// </summary>
    public class battlesHelpListRequest {
		public battlesHelpListRequest()	{
		}
	}
	 
	/// <summary>
	/// parties is a List while helpList is an array; code that reads them must use Count and Length
	/// respectively.
	/// </summary>
	public class battlesHelpListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.Party> parties;
		public WebClient.Struct.BattlesHelpList[] helpList;
	}

    public class battlesHelpList : ApiRequestBase
    {
        public delegate void DelegateBattlesHelpList(battlesHelpListRespons res, ErrorClass error);
        private DelegateBattlesHelpList del_success;
        
        protected string requestPath = "api/battles/help/list";

        /// <summary>
        /// req is accepted but not read, and the URL is not formatted because requestPath has no
        /// placeholders.
        /// </summary>
        public battlesHelpList(battlesHelpListRequest req, DelegateBattlesHelpList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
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

			// Parses json after base.Success has run, then calls update() before handing the
			// object to the delegate.
			battlesHelpListRespons result = ParseResponse<battlesHelpListRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Re-parses json on each call; update() is not applied to this copy.
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<battlesHelpListRespons>(json);
        }
    } 

    public class battlesHelpListAPI : AppAPIRequest<battlesHelpListRespons>
    {
        public void Request()
        {
            this.Request<battlesHelpList>(new battlesHelpList(new battlesHelpListRequest(), new battlesHelpList.DelegateBattlesHelpList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
}
