/*
 * Sends a type, an adventure id and a result value to the server and reads back one reward.
 * questAdvAPI.Request packs the three values into a questAdvRequest, the questAdv constructor
 * formats them into a GET URL, and the inherited Request sends the job. On success the JSON is
 * parsed into questAdvRespons, update() runs, and the stored callback receives the response with
 * the current error. The Failure override only defers to the base class.
 */
using UnityEngine;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	public class questAdvRequest
	{
		public int type;
		public int adv_id;
		public int result;
		public questAdvRequest(int type, int adv_id, int result)
        {
			this.type = type;
			this.adv_id = adv_id;
			this.result = result;
        }
	}
	public class questAdvRespons : WebClient.Struct.ApiStructBase
	{
		public Reward reward;
		
		public class Reward
		{
			public int cnt;
			public string itemId;
			public int messageId;
			public int type;
		}
	}

	//サーバに問い合わせ
	public class questAdv : ApiRequestBase
	{
		protected string requestPath = "api/quests/adv/{0}/{1}/{2}";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegateQuestAdv(questAdvRespons res, ErrorClass error);
		private DelegateQuestAdv quest_success;
		
		public questAdv(questAdvRequest req, DelegateQuestAdv func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
		{
			this.param = this.GetJobParam;
			this.param.method_ = MethodType.GET;
			// Arguments go into the path in constructor order, so type 1, adv id 20 and result 0
			// give api/quests/adv/1/20/0.
			this.param.url_ = string.Format(this.param.url_, req.type, req.adv_id, req.result);
			this.quest_success = func;
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);
			questAdvRespons respons = ParseResponse<questAdvRespons>(json);
			respons.update();
			quest_success(respons, this.error);
		}

		public override void Failure(UnityEngine.WWW www_)
		{
			base.Failure(www_);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<questAdvRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class questAdvAPI : AppAPIRequest<questAdvRespons>
	{
		public questAdvAPI()
        {
        }

		public void Request(int type, int adv_id, int result)
        {
			this.Request<questAdv>(new questAdv(new questAdvRequest(type, adv_id, result), Success, Failure, TimeOut));
        }
	}
}
