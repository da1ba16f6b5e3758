/*
 * Requests "api/battles/quest/{0}/{1}" with a target user id and party number filled into the URL.
 * On success it builds a battleQuestResponse by hand, sets its serverResponse from the JSON, calls
 * update(), and passes the result with the inherited error to the stored delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class battleQuest : ApiRequestBase
    {
        public delegate void DelegateBattleDuel(battleQuestResponse res, ErrorClass error);
        private DelegateBattleDuel del_success;

        protected string requestPath = "api/battles/quest/{0}/{1}";

        public battleQuest(battleQuestlRequest req, DelegateBattleDuel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
            // Slot 0 takes req.targetUserId and slot 1 takes req.partyNo, both inserted as given.
            param.url_ = string.Format(param.url_, req.targetUserId, req.partyNo);
            
            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(WWW www_)
        {
            base.Success(www_);

            // Unlike the other requests, the response object is created directly. Only its
            // serverResponse is filled, parsed from json as Battle.ServerResponse through
            // JsonImporter.
            battleQuestResponse result = new battleQuestResponse();

            result.serverResponse = JsonImporter.ToObject<Battle.ServerResponse>(json);
            result.update();

            del_success(result, error);
        }
        /// <summary>
        /// Takes a different route from Success: it parses the whole json as battleQuestResponse
        /// and does not call update().
        /// </summary>
        public override ApiStructBase GetResponse()
        {
            return ParseResponse<battleQuestResponse>(json);
        }
    }
}
