/*
 * Builds a GET job for mission acquisition and handles its reply. The constructor writes
 * receiptType and groupId into the url. Success parses the json into missionAcquisitionRespons,
 * calls update, then invokes the stored callback with the result and the inherited error.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionAcquisition : ApiRequestBase
    {
        public delegate void DelegatemissionAcquisition(missionAcquisitionRespons res, ErrorClass error);
        private DelegatemissionAcquisition del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/mission/acquisition/{0}/{1}";

        public missionAcquisition(missionAcquisitionRequest req, DelegatemissionAcquisition func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // Order matters: receiptType fills {0} and groupId fills {1}, so type 2 with group 10
            // gives 2/10.
            param.url_ = string.Format(param.url_, req.receiptType, req.groupId);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            missionAcquisitionRespons res_ = ParseResponse<missionAcquisitionRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            // Parses json afresh and returns it without calling update.
            return ParseResponse<missionAcquisitionRespons>(json);
        }

        #endregion
    }

}
