/*
 * Request passes a missionList job, made from an empty missionListRequest and this object's
 * inherited Success, Failure and TimeOut handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class missionListAPI : AppAPIRequest<missionListRespons>
    {

        // リクエスト送信
        public void Request()
        {
            Request<missionList>(new missionList(new missionListRequest(),
                                           new missionList.DelegatemissionList(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
