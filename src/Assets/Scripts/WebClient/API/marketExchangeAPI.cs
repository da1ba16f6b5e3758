/*
 * Request stores event_id and market_id in a marketExchangeRequest. It passes a marketExchange
 * job, tied to this object's inherited Success, Failure and TimeOut, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class marketExchangeAPI : AppAPIRequest<marketExchangeRespons>
    {

        // リクエスト送信
        public void Request(int event_id, int market_id)
        {
            Request<marketExchange>(new marketExchange(new marketExchangeRequest(event_id, market_id),
                                           new marketExchange.DelegateMarketExchange(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
