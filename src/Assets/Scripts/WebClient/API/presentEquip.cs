/*
 * Builds a POST job to api/present/equip whose body is req.presentEquip serialized by LitJson, and
 * handles the reply. The url has no placeholders and is not formatted. Success parses the json
 * into presentEquipRespons, calls update and passes the result and the inherited error to the
 * stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentEquip : ApiRequestBase
    {
        public delegate void DelegatePresentEquip(presentEquipRespons res, ErrorClass error);
        private DelegatePresentEquip del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/present/equip";

        public presentEquip(presentEquipRequest req, DelegatePresentEquip func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.POST;

            // The public members of the PresentEquip object decide the JSON keys in the body.
            param.setPostParam( LitJson.JsonMapper.ToJson(req.presentEquip) );

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            presentEquipRespons res_ = ParseResponse<presentEquipRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<presentEquipRespons>(json);
        }

        #endregion
    }

}
