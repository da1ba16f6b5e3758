/*
 * Fetches the quest list for one event and map. questTravelListAPI.Request builds a
 * questTravelListRequest from the event id and map id, the questTravelList constructor formats
 * both into a GET URL, and the inherited Request sends the job. The reply is parsed into
 * questListRespons, the same response type the parameterless quest list uses. update() runs before
 * the stored callback receives the response with the current error.
 */
using WebClient;
using WebClient.Struct;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class questTravelListRequest
    {
        public questTravelListRequest(int event_id, int map_id)
        {
            this.event_id = event_id;
            this.map_id = map_id;
        }

        public int event_id { get; private set; }
        public int map_id { get; private set; }
    }

    //サーバに問い合わせ
    public class questTravelList : ApiRequestBase
    {
        protected string requestPath = "api/quests/list/{0}/{1}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateQuestList(questListRespons res, ErrorClass error);
        private DelegateQuestList quest_success;

        public questTravelList(questTravelListRequest req, DelegateQuestList func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            // Event 5 and map 2 give api/quests/list/5/2, which extends the plain api/quests/list
            // path with two segments.
            this.param.url_ = string.Format(this.param.url_, req.event_id, req.map_id);
            this.quest_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            questListRespons respons = ParseResponse<questListRespons>(json);
            respons.update();
            quest_success(respons, this.error);
        }

        public override void Failure(WWW www_)
        {
            base.Failure(www_);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<questListRespons>(json);
        }
    }

    //ゲーム側から使用するWebApi呼び出しクラス
    public class questTravelListAPI : AppAPIRequest<questListRespons>
    {
        public questTravelListAPI()
        { }

        public void Request(int eventId, int mapId)
        {
            Request<questTravelList>(new questTravelList(new questTravelListRequest(eventId, mapId), Success, Failure, TimeOut));
        }
    }
}
