/*
 * Builds a GET job for the mission list at a fixed path and handles its reply. The constructor
 * sets only the method and the success callback. Success parses the json into missionListRespons,
 * calls update and passes the result with the inherited error to that callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionList : ApiRequestBase
    {
        public delegate void DelegatemissionList(missionListRespons res, ErrorClass error);
        private DelegatemissionList del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/mission/list";

        public missionList(missionListRequest req, DelegatemissionList func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            // The base handler runs before json and error are read below.
            base.Success(www_);

            missionListRespons res_ = ParseResponse<missionListRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<missionListRespons>(json);
        }

        #endregion
    }

}
