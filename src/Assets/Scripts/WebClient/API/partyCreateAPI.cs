/*
 * Request wraps the caller's Party in a partyCreateRequest. It passes a partyCreate job, using
 * this object's inherited Success, Failure and TimeOut as callbacks, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class partyCreateAPI : AppAPIRequest<partyCreateRespons>
    {

        // リクエスト送信
        public void Request(WebClient.Struct.Party in_party)
        {
            Request<partyCreate>(new partyCreate(new partyCreateRequest(in_party),
                                           new partyCreate.DelegatePartyCreate(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
