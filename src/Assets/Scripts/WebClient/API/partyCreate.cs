/*
 * Builds a POST job that sends a party to api/parties and handles the reply. The url is not
 * formatted; instead the constructor serializes req.party with LitJson as the post body. Success
 * parses the json into partyCreateRespons, calls update and passes it with the inherited error to
 * the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class partyCreate : ApiRequestBase
    {
        public delegate void DelegatePartyCreate(partyCreateRespons res, ErrorClass error);
        private DelegatePartyCreate del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/parties";

        public partyCreate(partyCreateRequest req, DelegatePartyCreate func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.POST;

            // The whole Party object becomes the body, so its public members decide which JSON
            // keys are sent.
            param.setPostParam( LitJson.JsonMapper.ToJson(req.party) );
            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            partyCreateRespons res_ = ParseResponse<partyCreateRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<partyCreateRespons>(json);
        }

        #endregion
    }

}
