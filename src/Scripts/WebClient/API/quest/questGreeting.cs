/*
 * Sends a greeting type and result to the server and reads back one reward.
 * questGreetingAPI.Request builds a questGreetingRequest, the questGreeting constructor formats
 * both values into a GET URL, and the inherited Request sends the job. On success the reply is
 * parsed into questGreetingRespons, update() runs, and the stored callback receives it with the
 * current error. Failure simply defers to the base class.
 */
using UnityEngine;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	public class questGreetingRequest
	{
		public int type;
		public int result;
		public questGreetingRequest(int type, int result)
        {
			this.type = type;
			this.result = result;
        }
	}
	public class questGreetingRespons : WebClient.Struct.ApiStructBase
	{
		public Reward reward;
		
		/// <summary>
		/// Has the same shape as the adventure reward, with itemId kept as a string.
		/// </summary>
		public class Reward
		{
			public int cnt;
			public string itemId;
			public int messageId;
			public int type;
		}
	}

	//サーバに問い合わせ
	public class questGreeting : ApiRequestBase
	{
		protected string requestPath = "api/quests/greeting/{0}/{1}";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegateQuestGreeting(questGreetingRespons res, ErrorClass error);
		private DelegateQuestGreeting quest_success;
		
		public questGreeting(questGreetingRequest req, DelegateQuestGreeting func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// Type 1 with result 0 gives api/quests/greeting/1/0.
			param.url_ = string.Format(param.url_, req.type, req.result);
			quest_success = func;
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);
			questGreetingRespons respons = ParseResponse<questGreetingRespons>(json);
			respons.update();
			quest_success(respons, this.error);
		}

		public override void Failure(UnityEngine.WWW www_)
		{
			base.Failure(www_);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<questGreetingRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class questGreetingAPI : AppAPIRequest<questGreetingRespons>
	{
		public questGreetingAPI()
        {
        }

		public void Request(int type, int result)
        {
			Request<questGreeting>(new questGreeting(new questGreetingRequest(type, result), Success, Failure, TimeOut));
        }
	}
}
