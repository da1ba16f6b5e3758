/*
 * Fetches the user detail with a GET to the server root plus the fixed path below, with no URL
 * arguments. Success lets the base decrypt the body, maps it to usersDetailRespons, calls update
 * on it and passes it, with the error field, to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersDetail : ApiRequestBase
    {
		public delegate void DelegateUsersDetail(usersDetailRespons res, ErrorClass error);

		private DelegateUsersDetail del_success;

		protected string requestPath = "api/users/detail";

        public usersDetail(usersDetailRequest req, DelegateUsersDetail func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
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

			usersDetailRespons res = ParseResponse<usersDetailRespons> (json);
			res.update ();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<usersDetailRespons>(json);
		}
    }
}
