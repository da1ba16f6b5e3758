/*
 * Request forwards character id, present type and param, in that order, into a presentAddRequest.
 * It passes a presentAdd job, wired to this object's inherited handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddAPI : AppAPIRequest<presentAddRespons>
    {

        // リクエスト送信
        public void Request(int in_characterId, int in_presentType, int in_param)
        {
            Request<presentAdd>(new presentAdd(new presentAddRequest(in_characterId, in_presentType, in_param),
                                           new presentAdd.DelegatePresentAdd(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
