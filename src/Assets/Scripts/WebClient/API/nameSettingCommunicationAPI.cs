/*
 * Request wraps the given name in a nameSettingCommunicationRequest. It passes a
 * nameSettingCommunication job, bound to this object's inherited Success, Failure and TimeOut
 * handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class nameSettingCommunicationAPI : AppAPIRequest<nameSettingCommunicationResponse>
    {

        // リクエスト送信
        public void Request(string m_name)
        {
            Request<nameSettingCommunication>(new nameSettingCommunication(new nameSettingCommunicationRequest(m_name),
                                           new nameSettingCommunication.DelegateNameSettingCommunication(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
