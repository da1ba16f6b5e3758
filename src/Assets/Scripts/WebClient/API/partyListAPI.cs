/*
 * Request wraps the integer type in a partyListRequest. It passes a partyList job, bound to this
 * object's inherited Success, Failure and TimeOut, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class partyListAPI : AppAPIRequest<partyListRespons>
    {

        // リクエスト送信
        public void Request(int in_type)
        {
            Request<partyList>(new partyList(new partyListRequest(in_type),
                                           new partyList.DelegatePartyList(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
