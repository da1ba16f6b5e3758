/*
 * Request takes no arguments. It passes a missionDailyList job, built from an empty
 * missionDailyListRequest and this object's inherited Success, Failure and TimeOut handlers, to
 * the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class missionDailyListAPI : AppAPIRequest<missionDailyListResponse>
    {

        // リクエスト送信
        public void Request()
        {
            Request<missionDailyList>(new missionDailyList(new missionDailyListRequest(),
                                           new missionDailyList.DelegatemissionDailyList(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
