/*
 * Fetches user profiles with a GET to the server root plus the fixed path below. Success relies on
 * base.Success running first to fill json, then maps it to usersProfilesRespons, calls update and
 * passes it on with the error field.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class usersProfiles : ApiRequestBase
    {
        public delegate void DelegateUsersProfiles(usersProfilesRespons res, ErrorClass error);

        private DelegateUsersProfiles del_success;

        /// <summary>
        /// Field initializers run before the base constructor, so Path already returns this value
        /// when the constructor calls GetJobParam.
        /// </summary>
        protected string requestPath = "api/users/profiles";

        public usersProfiles(usersProfilesRequest req, DelegateUsersProfiles func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            param = GetJobParam;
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

        public override void Success(WWW www_)
        {
            base.Success(www_);

            usersProfilesRespons res = ParseResponse<usersProfilesRespons>(json);
            res.update();

            del_success(res, error); // コール
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<usersProfilesRespons>(json);
        }
    }
}
