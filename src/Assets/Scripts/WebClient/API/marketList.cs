/*
 * Builds a GET job listing a market's items for one event and handles its reply. The constructor
 * fills the single {0} placeholder with event_id. Success parses the json into marketListRespons,
 * calls update and passes it with the inherited error to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketList : ApiRequestBase
    {
        public delegate void DelegateMarketList(marketListRespons res, ErrorClass error);
        private DelegateMarketList del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/market/list/{0}";

        public marketList(marketListRequest req, DelegateMarketList func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            param.url_ = string.Format(param.url_, req.event_id);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            marketListRespons res_ = ParseResponse<marketListRespons>(json);

            res_.update();

            // The callback gets error alongside the parsed result, even on this success path.
            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<marketListRespons>(json);
        }

        #endregion
    }

}
