/*
 * Request turns the List<int> into a popupReadRequest, which joins the ids with commas. It passes
 * a popupRead job, bound to this object's inherited handlers, to the generic Request.
 */
using WebClient.Struct;
using System.Collections.Generic;

namespace WebClient.API
{
    public class popupReadAPI : AppAPIRequest<popupReadRespons>
    {

        // リクエスト送信
        public void Request(List<int> in_reads)
        {
            Request<popupRead>(new popupRead(new popupReadRequest(in_reads),
                                           new popupRead.DelegatePopupRead(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
