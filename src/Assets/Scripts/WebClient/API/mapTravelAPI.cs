/*
 * Request wraps the event and map ids in a mapTravelRequest. It passes a mapTravel job, wired to
 * this object's inherited Success, Failure and TimeOut handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTravelAPI : AppAPIRequest<mapTravelRespons>
    {

        // リクエスト送信
        public void Request(int eventId, int mapId)
        {
            Request<mapTravel>(new mapTravel(new mapTravelRequest(eventId, mapId),
                                           new mapTravel.DelegateMapTravel(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
