/*
 * Asks the server for the next step of a quest. questNextAPI.Request builds a questNextRequest
 * from a type and a stage id, the questNext constructor formats those two into a GET URL, and the
 * inherited Request sends the job. On success the JSON is parsed into questNextRespons, update()
 * runs, and the stored callback gets the response with the current error. The response nests a
 * random event with separate adventure, battle, friend and raid parts, before and after quest
 * status snapshots, a reward list, episode ids and a treasure box.
 */
using UnityEngine;
using System.Collections.Generic;
using Quest;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	public class questNextRequest
    {
		public int type;
		public int stageId;
		public int mapId;
		public int areaId;
		/// <summary>
		/// Only type and stageId are set here; mapId and areaId keep their default 0 and are not
		/// part of the URL.
		/// </summary>
		public questNextRequest(int type, int stage_id)
        {
			this.type = type;
			this.stageId = stage_id;
        }
    }

	//レスポンス情報
	//お勧めクエストAPI
	//獲得したドロップ類と、討伐記録数・合計討った数を返してくれる

	public class questNextRespons : WebClient.Struct.ApiStructBase
    {
		public randomEventData randomEvent;
		public questStatusesData questStatuses;
		public List<rewardData> reward;
		public List<int> episode;
		/// <summary>
		/// Uses Struct.TreasureBox, a different type from the nested TreasureBox of
		/// questOpenTreasureBoxRespons.
		/// </summary>
		public Struct.TreasureBox treasureBox;

		public class randomEventData
        {
			public int eventId;

			public advData adv;

			public battleData battle;

			public friendData friend;

			public Raid raid;

			public int time;
			
			public class advData
			{
				public string script;
				public int advId;
			}
			/// <summary>
			/// user is a list of userData entries, while enemy is a single object that describes
			/// two enemy slots through fields suffixed 1 and 2.
			/// </summary>
			public class battleData
			{
				public int battleId;
				public List<userData> user;
				public enemyData enemy;
				public int partyType;

				public class enemyData
				{
					public string userName;
					public int userTitleId;
					public int AttackPoint1;
					public int AttackPoint2;
					public int characterId1;
					public int weaponId1;
					public int costumeId1;
					public int maxArmor1;
					public int armor1;
					public int prana1;
					public int characterId2;
					public int weaponId2;
					public int costumeId2;
					public int maxArmor2;
					public int prana2;
					public int armor2;
					public int raidEscapeTime;
				}
				/// <summary>
				/// Each entry describes a deck through four member slots whose fields are suffixed
				/// _1 to _4, plus the team name and deck number.
				/// </summary>
				public class userData
				{
					public int userWeaponId;
					public int userCostumeId;
					public int characterId_1;
					public int weaponId_1;
					public int costumeId_1;
					public int partnerLv_1;
					public int weaponLevel_1;
					public int costumeLevel_1;
					public int characterId_2;
					public int weaponId_2;
					public int costumeId_2;
					public int partnerLv_2;
					public int weaponLevel_2;
					public int costumeLevel_2;
					public int characterId_3;
					public int weaponId_3;
					public int costumeId_3;
					public int partnerLv_3;
					public int weaponLevel_3;
					public int costumeLevel_3;
					public int characterId_4;
					public int weaponId_4;
					public int costumeId_4;
					public int partnerLv_4;
					public int weaponLevel_4;
					public int costumeLevel_4;
					public string teamName;
                    public int deckNo;
                }
			}
			/// <summary>
			/// Describes one character setup of a friend user, with single character, weapon and
			/// costume fields rather than numbered slots.
			/// </summary>
			public class friendData
			{
				public int userId;
				public string name;
				public string profile;
				public int level;
				public int characterId;
				public int weaponId;
				public int costumeId;
				public int partnerLv;
				public int weaponLevel;
				public int costumeLevel;
			}
			public class Raid
            {			
				public int bp;            // BP変動量：(-)BP使用+fukabetaAP, (+)BP回復+BP
				public int joinNum;            //参加人数
				public int repairBpTime;
				public int times;                    // 討伐記録
				public int support;                // 協力支援の参加可否
				public int attackCount;
				public int bossLv;                    // Boss Level
				public int rewardUserTitleId;
				public int remainRewardTimes;   //残り参加数
				public int supportTimes;        //日課として呼び出すことができるカウント
				public int supportMax;			//日課助けの上限
				/// <summary>
				/// Each attackType entry pairs a BP cost and a weapon affinity correction with a
				/// weight.
				/// </summary>
				public List<AttackTypeData> attackType;
			}
			public class AttackTypeData
			{
				public int bpUse;        // 特性ごとに変わるBP値　
				public int correctionValue;    //武器相性補正値
				public int weight;
			}

		}

		/// <summary>
		/// beforeStatus and afterStatus share the same fields, so comparing them field by field
		/// shows what changed across this call; only afterStatus adds repairTime.
		/// </summary>
		public class questStatusesData
        {
			public beforeStatusData beforeStatus;
			public afterStatusData afterStatus;
			public class beforeStatusData
			{
				public int ap;
				public int exe;
				public int lv;
				public int stageId;
				public int qstSet;
				public int turn;
				public int czPlay;
				public int czTurn;
				public int czRank;
				public int czStage;
				public int czQstSet;
				public int time;
				public int preEventId;
				public int needExp;
			}
			public class afterStatusData
			{
				public int ap;
				public int exe;
				public int lv;
				public int stageId;
				public int qstSet;
				public int turn;
				public int czPlay;
				public int czTurn;
				public int czRank;
				public int czStage;
				public int czQstSet;
				public int time;
				public int preEventId;
				public int needExp;
				public int repairTime;

			}
		}
		/// <summary>
		/// itemId is an int here, while the adventure and greeting rewards declare it as a string.
		/// </summary>
		public class rewardData
        {
			public int cnt;
			public int itemId;
			public int messageId;
			public int type;
        }


	}

	//サーバに問い合わせ
	public class questNext : ApiRequestBase
	{
		protected string requestPath = "api/quests/next/{0}/{1}";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegateQuestNext(questNextRespons res, ErrorClass error);
		private DelegateQuestNext quest_success;
		
		public questNext(questNextRequest req, DelegateQuestNext func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
		{
			this.param = this.GetJobParam;
			this.param.method_ = MethodType.GET;
			// Type 1 and stage 101 give api/quests/next/1/101.
			this.param.url_ = string.Format(this.param.url_, req.type, req.stageId);
			this.quest_success = func;
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);
			questNextRespons respons = ParseResponse<questNextRespons>(json);
			respons.update();
			quest_success(respons, this.error);
		}

		public override void Failure(UnityEngine.WWW www_)
		{
			base.Failure(www_);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<questNextRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class questNextAPI : AppAPIRequest<questNextRespons>
	{
		public questNextAPI()
        {
        }

		public void Request(int type, int stage_id)
        {
			Request<questNext>(new questNext(new questNextRequest(type, stage_id), Success, Failure, TimeOut));
        }
	}
}
