/*
 * Sends a chance-zone call for one type with a GET. questChanceZoneAPI.Request wraps the type in a
 * questChanceZoneRequest, the questChanceZone constructor formats it into the URL, and the
 * inherited Request sends the job. The response type adds no fields to ApiStructBase. Success
 * parses the reply and hands it directly to the stored callback with the current error.
 */
using UnityEngine;
using Quest;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	//questChanceZoneで使用するためnew不使用
	public class questChanceZoneRespons : WebClient.Struct.ApiStructBase
	{
	}

	//サーバに問い合わせ
	public class questChanceZone : ApiRequestBase
	{
		protected string requestPath = "api/quests/chanceZone/{0}";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegateQuestChanceZone(questChanceZoneRespons res, ErrorClass error);
		private DelegateQuestChanceZone quest_success;
		
		public questChanceZone(questChanceZoneRequest req, DelegateQuestChanceZone func, DelegateFailure failur, DelegateTimeOut time_out)
			: base(failur, time_out)
		{
			this.param = this.GetJobParam;
			this.param.method_ = MethodType.GET;
			// Type 2 gives api/quests/chanceZone/2.
			this.param.url_ = string.Format(this.param.url_, req.type);
			this.quest_success = func;
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);
			questChanceZoneRespons respons = ParseResponse<questChanceZoneRespons>(json);
			
			quest_success(respons, this.error);
		}

		public override void Failure(UnityEngine.WWW www_)
		{
			base.Failure(www_);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<questChanceZoneRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class questChanceZoneAPI : AppAPIRequest<questChanceZoneRespons>
	{
		public questChanceZoneAPI()
        {
        }

		public void Request(int type)
        {
			this.Request<questChanceZone>(new questChanceZone(new questChanceZoneRequest(type), Success, Failure, TimeOut));
        }
	}
}
