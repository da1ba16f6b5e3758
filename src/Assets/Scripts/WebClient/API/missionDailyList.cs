/*
 * Builds a GET job for the daily mission list and handles its reply. The path has no placeholders,
 * so the constructor only sets the GET method and the success callback. Success parses the json
 * into missionDailyListResponse, calls update and passes it with the inherited error to the stored
 * callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionDailyList : ApiRequestBase
    {
        public delegate void DelegatemissionDailyList(missionDailyListResponse res, ErrorClass error);
        private DelegatemissionDailyList del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/mission/dailyList";

        public missionDailyList(missionDailyListRequest req, DelegatemissionDailyList func, DelegateFailure failure, DelegateTimeOut time_out)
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
            base.Success(www_);

            missionDailyListResponse res_ = ParseResponse<missionDailyListResponse>(json);

            res_.update();

            del_success(res_, error);
        }

        /// <summary>
        /// Returns a new parse of json, without the update call that Success makes.
        /// </summary>
        public override ApiStructBase GetResponse()
        {
            return ParseResponse<missionDailyListResponse>(json);
        }

        #endregion
    }

}
