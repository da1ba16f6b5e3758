/*
 * Request places receiptType and groupId, in that order, into a missionAcquisitionRequest. It
 * passes a missionAcquisition job, bound to this object's inherited Success, Failure and TimeOut
 * handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class missionAcquisitionAPI : AppAPIRequest<missionAcquisitionRespons>
    {

        // リクエスト送信
        public void Request(int receiptType, int groupId)
        {
            Request<missionAcquisition>(new missionAcquisition(new missionAcquisitionRequest(receiptType, groupId),
                                           new missionAcquisition.DelegatemissionAcquisition(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
