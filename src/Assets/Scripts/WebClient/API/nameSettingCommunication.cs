/*
 * Sends the new user name as a GET path segment and handles the reply. The constructor formats
 * req.name into the single {0} placeholder. Success parses the json into
 * nameSettingCommunicationResponse and updates it only when parsing gave an object. It then always
 * calls the stored callback with the result and the inherited error.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class nameSettingCommunication : ApiRequestBase
    {
        public delegate void DelegateNameSettingCommunication(nameSettingCommunicationResponse res, ErrorClass error);
        private DelegateNameSettingCommunication del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/users/update/user/name/{0}";

        public nameSettingCommunication(nameSettingCommunicationRequest req, DelegateNameSettingCommunication func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;
			// The name Hero, for example, gives a url ending in api/users/update/user/name/Hero.
			param.url_    = string.Format(param.url_, req.name);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            nameSettingCommunicationResponse res_ = ParseResponse<nameSettingCommunicationResponse>(json);

            // A null parse result skips update but still reaches the callback as null.
            if (res_ != null)
            {
                res_.update();
            }

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<nameSettingCommunicationResponse>(json);
        }

        #endregion
    }

}
