/*
 * Builds a GET job that carries a character id, a present type and one more integer in the path,
 * and handles the reply. Success parses the json into presentAddRespons, calls update and hands it
 * with the inherited error to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAdd : ApiRequestBase
    {
        public delegate void DelegatePresentAdd(presentAddRespons res, ErrorClass error);
        private DelegatePresentAdd del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/present/add/{0}/{1}/{2}";

        public presentAdd(presentAddRequest req, DelegatePresentAdd func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // Character 7, type 2 and param 15 produce api/present/add/7/2/15; param always fills
            // the last slot.
            param.url_ = string.Format(param.url_, req.characterId, req.presentType, req.param);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            presentAddRespons res_ = ParseResponse<presentAddRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<presentAddRespons>(json);
        }

        #endregion
    }

}
