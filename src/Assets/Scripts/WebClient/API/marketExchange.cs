/*
 * Builds a GET job for a market exchange and handles its reply. The constructor puts the event and
 * market ids into the job's url and stores the callback. Success parses json into
 * marketExchangeRespons, runs update, and calls that callback with the result and the inherited
 * error.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketExchange : ApiRequestBase
    {
        public delegate void DelegateMarketExchange(marketExchangeRespons res, ErrorClass error);
        private DelegateMarketExchange del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/market/exchange/{0}/{1}";

        public marketExchange(marketExchangeRequest req, DelegateMarketExchange func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // Event 5 with market 41 turns the {0}/{1} tail into 5/41.
            param.url_ = string.Format(param.url_, req.event_id, req.market_id);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        /// <summary>
        /// requestPath is a field initializer, so it is already set before the base constructor
        /// runs.
        /// </summary>
        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            marketExchangeRespons res_ = ParseResponse<marketExchangeRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<marketExchangeRespons>(json);
        }

        #endregion
    }

}
