/*
 * Sends a new user name as the last path segment of a GET, filling the placeholder in the path
 * below. Success maps the decrypted reply, calls update only on a non-null result and invokes the
 * success delegate either way.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersUpdateUserName : ApiRequestBase
    {
		public delegate void DelegateUsersUpdateUserName(usersUpdateUserNameRespons res, ErrorClass error);

		private DelegateUsersUpdateUserName del_success;

		protected string requestPath = "api/users/update/user/name/{0}";

        public usersUpdateUserName(usersUpdateUserNameRequest req, DelegateUsersUpdateUserName func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			// The name is URL-escaped first, so a slash or space in it cannot split or break the
			// path segment.
			param.url_ = string.Format(param.url_ , WWW.EscapeURL(req.userName));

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

			usersUpdateUserNameRespons res = ParseResponse<usersUpdateUserNameRespons> (json);
			if (res != null) {
				res.update ();
			}

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<usersUpdateUserNameRespons>(json);
		}
    }
}
