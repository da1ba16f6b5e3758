/*
 * Requests an event's travel point list with an HTTP GET and passes the parsed result to a
 * callback. TravelAPI.Request wraps the event id in a TravelRequest and builds a Travel job, which
 * puts the id into the request URL. When the call succeeds, Travel parses the JSON into a
 * TravelResponse, calls update on it and then invokes the stored success delegate. GetResponse
 * parses the same JSON separately.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;
using System;

namespace WebClient.Struct {
    [Serializable]
    public class TravelPointData
    {
        public int id;
        public int status;
        public int type;
        public int icon;
        public int pos_x;
        public int pos_y;
        public int quest_id;
        public int reword_id;
        public int lock_id1;
        public int lock_id2;
        public int lock_id3;
        public int next_id1;
        public int next_id2;
        public int next_id3;
    }
}

namespace WebClient.API {
	/// <summary>
	/// リクエストパラメータ
	/// </summary>
    public class TravelRequest
    {
        public int event_id;            // イベントのID

        public TravelRequest(int in_event_id)
        {
            event_id = in_event_id;
        }
    }

    public class TravelResponse : ApiStructBase
    {
        public List<TravelPointData> list;
    }

    public class Travel : ApiRequestBase
    {
        public delegate void DelegateTravel(TravelResponse res, ErrorClass error);
        private DelegateTravel del_success;

        protected string requestPath = "api/event/{0}";
        
        public Travel(TravelRequest req,
            DelegateTravel func, DelegateFailure failure, DelegateTimeOut time_out
          )
            : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
            // Fills the {0} placeholder in the URL from the job parameters with the event id. For
            // example, an id of 12 turns a URL of "api/event/{0}" into "api/event/12".
            param.url_ = string.Format(param.url_, req.event_id);

            del_success = func;
        }

        public override string Path
        {
            get
            {
                return requestPath;
            }
        }
        public override void Success(WWW www_)
        {
            base.Success(www_);

            // When parsing gives null, update is skipped but the callback is still invoked, so it
            // receives null.
            var res = ParseResponse<TravelResponse>(json);
            if (res != null)
            {
                res.update();
            }

            del_success(res, error);
        }

        public override ApiStructBase GetResponse()
        {
            // Parses the stored json again instead of reusing the object built in Success.
            return ParseResponse<TravelResponse>(json);
        }
    }

    public class TravelAPI : AppAPIRequest<TravelResponse>
    {
        public void Request(int in_event_id)
        {
            // Sends the job's success, failure and timeout to this class's Success, Failure and
            // TimeOut handlers.
            Request<Travel>(
                 new Travel(new TravelRequest(in_event_id),
                 new Travel.DelegateTravel(Success),
                 new DelegateFailure(Failure),
                 new DelegateTimeOut(TimeOut)));

        }
    }
}
