/*
 * Fetches the player's current quest state with a parameterless GET. questListAPI.Request builds a
 * questList job, and Success parses the reply into questListRespons, runs update() and calls the
 * stored callback with the response and the current error. The response holds the current stage
 * for each quest type, the list of interrupted quests with their chance-zone and event details,
 * and the user's AP, experience and level figures.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	public class questListRequest
	{
		public questListRequest()
        {
        }
	}
	public class questListRespons : WebClient.Struct.ApiStructBase
	{
		public List<CurrentTypeData> currentTypeList;
		/// <summary>
		/// breakQuest is a list, so several interrupted quests can come back at once, each checked
		/// on its own with IsBreak.
		/// </summary>
		public List<breakQuestData> breakQuest;
		public userData user;		

		/// <summary>
		/// Values run from 1 to 5, so 0 has no member here.
		/// </summary>
		public enum QuestType
        {
			kMain = 1,
			kDaily = 2,
			kTreasure = 3,
			kRaid = 4,
			kTower = 5,
        }

		public class CurrentTypeData
        {			
			public int type;
			public int stageId;
			public int episodeId;
			public int newFlg;
		}

		public class breakQuestData
		{
			//type = 5の場合 = 小春ちゃんチャンスゾーン中断中
			public int type;
			public int stageId;
			public int qstSet;
			public int turn;
			public int round;
			public chanceData chance;
			public eventData eventData;
			/// <summary>
			/// Returns true when a turn has been played or the quest has moved past its first set.
			/// Turn 0 with qstSet 1 gives false; turn 0 with qstSet 2, or turn 3 with qstSet 1,
			/// gives true.
			/// </summary>
			public bool IsBreak()
            {
				return ((this.turn > 0) || (this.qstSet > 1));
            }
		}
		public class chanceData
		{
			public int play;
			public int turn;
			public int runk;		
			public int stageId;
			public int qstSet;
			public int time;
		}
		public class eventData
		{
			public int eventId;
			public int raidEscapeTime;
			public int beforeUpgrade;
			public int afterUpgrade;
			public int raidSupport;
			public int partyType;
			public int isEntry;
		}
		public class userData
        {

			public int ap;
			public int exp;
			public int lv;
			public int needExp;
			public int repairTime;
        }
	}
	//サーバに問い合わせ
	public class questList : ApiRequestBase
	{
		protected string requestPath = "api/quests/list";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegateQuestList(questListRespons res, ErrorClass error);
		private DelegateQuestList quest_success;
		
		public questList(questListRequest req, DelegateQuestList func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
		{
			this.param = this.GetJobParam;
			this.param.method_ = MethodType.GET;
			this.quest_success = func;
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);
			questListRespons respons = ParseResponse<questListRespons>(json);
			respons.update();
			quest_success(respons, this.error);
		}

		public override void Failure(UnityEngine.WWW www_)
		{
			base.Failure(www_);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<questListRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class questListAPI : AppAPIRequest<questListRespons>
	{
		public questListAPI()
        {
        }

		public void Request()
        {
			Request<questList>(new questList(new questListRequest(), Success, Failure, TimeOut));
        }
	}
}
