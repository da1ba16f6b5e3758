/*
 * Builds a GET job for map treasure data and handles its reply. The constructor formats the event
 * and map ids into the job's url and keeps the success callback. Success parses the json reply
 * into mapTreasureRespons, calls update on it, then hands it and the inherited error to that
 * callback.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTreasure : ApiRequestBase
    {
        public delegate void DelegateMapTreasure(mapTreasureRespons res, ErrorClass error);
        private DelegateMapTreasure del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/map/treasure/{0}/{1}";

        public mapTreasure(mapTreasureRequest req, DelegateMapTreasure func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // For event 3 and map 12, the {0}/{1} placeholders become 3/12.
            param.url_ = string.Format(param.url_, req.event_id, req.map_id);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            mapTreasureRespons res_ = ParseResponse<mapTreasureRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<mapTreasureRespons>(json);
        }

        #endregion
    }

}
