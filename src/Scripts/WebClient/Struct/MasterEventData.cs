/*
 * Event master rows, all strings: MasterEventDatas carries rankingRewardId, scoreRewardId and
 * upRewardId, which share their names with the key columns of the three reward classes below.
 */
namespace WebClient.Struct
{
	public class MasterEventDatas
	{
		public string eventId;
		public string eventName;
		public string eventType;
		public string partyType;
		public string banner;
		public string startAdv;
		public string endAdv;
		public string rankingRewardId;
		public string scoreRewardId;
		public string upRewardId;
		public string startTime;
		public string endTime;
		public string description;
		public string created;
		public string modified;
	}

	public class MasterEventRankingRewards 
	{
		public string rankingRewardId;
		/// <summary>
		/// Ranking, score and up rewards share the classRank, limitValue and rewardId columns.
		/// </summary>
		public string classRank;
		public string limitValue;
		public string rewardId;
		public string created;
		public string modified;
	}

	public class MasterEventScoreRewards
	{
		public string scoreRewardId;
		public string classRank;
		public string limitValue;
		public string rewardId;
		public string created;
		public string modified;
	}

	public class MasterEventUpRewards
	{
		/// <summary>
		/// Besides the shared upRewardId, each row has its own upRewardMasterId and adds an image
		/// and a msg.
		/// </summary>
		public string upRewardMasterId;
		public string upRewardId;
		public string classRank;
		public string limitValue;
		public string rewardId;
		public string image;
		public string msg;
		public string created;
		public string modified;
	}
}
