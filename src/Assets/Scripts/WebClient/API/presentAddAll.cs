/*
 * Builds a GET job whose path carries four integers: character id, present type, rare and filter
 * type. It also handles the reply. Success parses the json into presentAddAllRespons, calls update
 * and passes it with the inherited error to the stored callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddAll : ApiRequestBase
    {
        public delegate void DelegatePresentAddAll(presentAddAllRespons res, ErrorClass error);
        private DelegatePresentAddAll del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/present/add/all/{0}/{1}/{2}/{3}";

        public presentAddAll(presentAddAllRequest req, DelegatePresentAddAll func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // Arguments fill the slots in order, so values 7, 2, 3 and 0 yield
            // api/present/add/all/7/2/3/0.
            param.url_ = string.Format(param.url_, req.characterId, req.presentType, req.rare, req.filterType);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            presentAddAllRespons res_ = ParseResponse<presentAddAllRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<presentAddAllRespons>(json);
        }

        #endregion
    }

}
