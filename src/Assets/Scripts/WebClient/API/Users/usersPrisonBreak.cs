/*
 * Sends a GET to the server root plus the fixed prisonBreak path, with no URL arguments. After the
 * base decrypts the body, Success maps it to usersPrisonBreakRespons, calls update only when the
 * mapping is not null, and invokes the success delegate in every case, so a handler can receive
 * null as the response.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersPrisonBreak : ApiRequestBase
    {
		public delegate void DelegateUsersPrisonBreak(usersPrisonBreakRespons res, ErrorClass error);

		private DelegateUsersPrisonBreak del_success;

		protected string requestPath = "api/users/prisonBreak";

        public usersPrisonBreak(usersPrisonBreakRequest req, DelegateUsersPrisonBreak func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			del_success = func;
        }

	    public override string Path
	    {
		    get
		    {
				return requestPath;
			}
		}

		public override void Success (WWW www_)
		{
			base.Success (www_);

			usersPrisonBreakRespons res = ParseResponse<usersPrisonBreakRespons> (json);
			if (res != null) {
				res.update ();
			}
		
			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<usersPrisonBreakRespons>(json);
		}
    }
}
