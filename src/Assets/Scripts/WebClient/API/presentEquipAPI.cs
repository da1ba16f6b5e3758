/*
 * Request wraps the caller's PresentEquip in a presentEquipRequest. It passes a presentEquip job,
 * using this object's inherited Success, Failure and TimeOut handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class presentEquipAPI : AppAPIRequest<presentEquipRespons>
    {

        // リクエスト送信
        public void Request(WebClient.Struct.PresentEquip in_presentEquip)
        {
            Request<presentEquip>(new presentEquip(new presentEquipRequest(in_presentEquip),
                                           new presentEquip.DelegatePresentEquip(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
