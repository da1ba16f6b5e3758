/*
 * Requests travel data for an event and a map with a GET to api/map/travel/{0}/{1}. Success parses
 * mapTravelRespons, calls update() and passes it with the error value to the delegate given to the
 * constructor.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTravel : ApiRequestBase
    {
        public delegate void DelegateMapTravel(mapTravelRespons res, ErrorClass error);
        /// <summary>
        /// Set only by the constructor, so it stays null if a null func is passed.
        /// </summary>
        private DelegateMapTravel del_success = null; // リクエスト成功デリゲート

        // リクエストするURLパス
        protected string requestPath = "api/map/travel/{0}/{1}";

        public mapTravel(mapTravelRequest req, DelegateMapTravel func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
        {
            param = GetJobParam;

            param.method_ = MethodType.GET;

            // event_id fills {0} and map_id fills {1}; both are ints, which string.Format turns
            // into text with ToString.
            param.url_ = string.Format(param.url_, req.event_id, req.map_id);

            del_success = func;
        }

        #region ApiRequestBase Override Methods

        public override string Path { get { return requestPath; } }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            mapTravelRespons res_ = ParseResponse<mapTravelRespons>(json);

            res_.update();

            del_success(res_, error);
        }

        public override ApiStructBase GetResponse()
        {
            return ParseResponse<mapTravelRespons>(json);
        }

        #endregion
    }

}
