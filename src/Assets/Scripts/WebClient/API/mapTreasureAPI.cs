/*
 * Request packs the event and map ids into a mapTreasureRequest. It passes a mapTreasure job,
 * whose success, failure and timeout go to this object's inherited handlers, to the generic
 * Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTreasureAPI : AppAPIRequest<mapTreasureRespons>
    {

        // リクエスト送信
        public void Request(int eventId, int mapId)
        {
            Request<mapTreasure>(new mapTreasure(new mapTreasureRequest(eventId, mapId),
                                           new mapTreasure.DelegateMapTreasure(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
