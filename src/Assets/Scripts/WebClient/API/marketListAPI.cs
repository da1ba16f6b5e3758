/*
 * Request wraps event_id in a marketListRequest. It passes a marketList job, whose callbacks are
 * this object's inherited Success, Failure and TimeOut, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class marketListAPI : AppAPIRequest<marketListRespons>
    {

        // リクエスト送信
        public void Request(int event_id)
        {
            Request<marketList>(new marketList(new marketListRequest(event_id),
                                           new marketList.DelegateMarketList(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
