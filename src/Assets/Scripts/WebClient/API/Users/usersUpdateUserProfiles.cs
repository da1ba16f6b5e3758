/*
 * Sends profile text inside the URL of a GET to the server root plus the profiles update path,
 * with the text filling the single placeholder. Success lets the base decrypt the reply, maps it
 * to usersUpdateUserProfilesRespons, calls update only on a non-null result and invokes the
 * success delegate either way.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersUpdateUserProfiles : ApiRequestBase
    {
        public delegate void DelegateUsersUpdateUserProfiles(usersUpdateUserProfilesRespons res, ErrorClass error);

        private DelegateUsersUpdateUserProfiles del_success;

        protected string requestPath = "api/users/update/user/profiles/{0}";

        public usersUpdateUserProfiles(usersUpdateUserProfilesRequest req, DelegateUsersUpdateUserProfiles func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;

            // Escaping keeps the profile text inside one path segment; all of the text travels in
            // the URL because the method is GET with no body.
            param.url_ = string.Format(param.url_, WWW.EscapeURL(req.userProfile));

            del_success = func;
        }

        public override string Path
        {
            get
            {
                return requestPath;
            }
        }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            usersUpdateUserProfilesRespons res = ParseResponse<usersUpdateUserProfilesRespons>(json);
            if (res != null)
            {
                res.update();
            }

            del_success(res, error); // コール
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<usersUpdateUserProfilesRespons>(json);
        }
    }
}
