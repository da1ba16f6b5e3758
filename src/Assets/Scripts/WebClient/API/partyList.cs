/*
 * Builds a GET job for party data and handles its reply. The constructor puts req.type into the
 * {0} placeholder. Success parses the json into partyListRespons, runs update and passes the
 * result with the inherited error to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class partyList : ApiRequestBase
    {
        public delegate void DelegatePartyList(partyListRespons res, ErrorClass error);
        private DelegatePartyList del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/parties/{0}";

        public partyList(partyListRequest req, DelegatePartyList func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // A type of 1 gives api/parties/1, next to the bare api/parties path that partyCreate
            // posts to.
            param.url_ = string.Format(param.url_, req.type);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            partyListRespons res_ = ParseResponse<partyListRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<partyListRespons>(json);
        }

        #endregion
    }

}
