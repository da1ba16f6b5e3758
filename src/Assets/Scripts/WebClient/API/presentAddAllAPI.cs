/*
 * Request forwards character id, present type, rare and filter type, in that order, into a
 * presentAddAllRequest. It passes a presentAddAll job, bound to this object's inherited Success,
 * Failure and TimeOut, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddAllAPI : AppAPIRequest<presentAddAllRespons>
    {

        // リクエスト送信
        public void Request(int in_characterId, int in_presentType, int in_rare, int in_filterType)
        {
            Request<presentAddAll>(new presentAddAll(new presentAddAllRequest(in_characterId, in_presentType, in_rare, in_filterType),
                                           new presentAddAll.DelegatePresentAddAll(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
