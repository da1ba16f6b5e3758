/*
 * Sets the user's title by a GET whose last path segment is the title id. Success lets the base
 * decrypt the reply, maps it to usersUpdateUserTitleRespons, calls update on it and passes it with
 * the error field to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersUpdateUserTitle : ApiRequestBase
    {
        public delegate void DelegateUsersUpdateUserTitle(usersUpdateUserTitleRespons res, ErrorClass error);

        private DelegateUsersUpdateUserTitle del_success;

        protected string requestPath = "api/users/update/user/title/{0}";

        public usersUpdateUserTitle(usersUpdateUserTitleRequest req, DelegateUsersUpdateUserTitle func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;

            // The id is an int, so no escaping is needed; for example id 7 makes the path end in
            // "user/title/7".
            param.url_ = string.Format(param.url_, req.userTitleId);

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

            usersUpdateUserTitleRespons res = ParseResponse<usersUpdateUserTitleRespons>(json);
            res.update();

            del_success(res, error); // コール
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<usersUpdateUserTitleRespons>(json);
        }
    }
}
