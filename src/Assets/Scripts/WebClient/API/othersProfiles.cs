/*
 * Builds a GET job that fetches another user's profile by id and handles its reply. The
 * constructor places the userId string into the {0} placeholder. Success parses the json into
 * othersProfilesRespons, calls update and hands the result and the inherited error to the stored
 * callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class othersProfiles : ApiRequestBase
    {
        public delegate void DelegateUsersProfiles(othersProfilesRespons res, ErrorClass error);
        private DelegateUsersProfiles del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/users/others/profiles/{0}";

        public othersProfiles(othersProfilesRequest req, DelegateUsersProfiles func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // The id is a string and goes into the path as it is, so an id of 1001 yields
            // api/users/others/profiles/1001.
            param.url_ = string.Format(param.url_, req.userId);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            othersProfilesRespons res_ = ParseResponse<othersProfilesRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<othersProfilesRespons>(json);
        }

        #endregion
    }

}
