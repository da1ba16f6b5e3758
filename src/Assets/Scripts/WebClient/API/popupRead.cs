/*
 * Builds a POST job to api/popup that carries a set of ids, and handles the reply. The constructor
 * takes the comma-joined id string from popupReadRequest, wraps it in abs<string> and serializes
 * that with LitJson as the body. Success parses json into popupReadRespons, calls update and calls
 * the stored callback with it and the inherited error.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class popupRead : ApiRequestBase
    {
        public delegate void DelegatePopupRead(popupReadRespons res, ErrorClass error);
        private DelegatePopupRead del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/popup";

        public popupRead(popupReadRequest req, DelegatePopupRead func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.POST;

            // req.reads is already a single string such as 3,7,9, not a list.
            abs<string> abs_ = new abs<string>(req.reads);

            param.setPostParam( LitJson.JsonMapper.ToJson(abs_) );
            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            popupReadRespons res_ = ParseResponse<popupReadRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<popupReadRespons>(json);
        }

        #endregion
    }

}
