/*
 * DuelListData and DuelRankingData both inherit every field of DuelUserData; only DuelListData
 * adds a field, rivalFlg, while DuelRankingData keeps the same shape under another type name.
 */
namespace WebClient.Struct
{
	public class DuelListData : DuelUserData {
		public int rivalFlg;
	}

	public class DuelRankingData : DuelUserData {
	}

	/// <summary>
	/// Five weapon ids in numbered slots, matching the five weaponId slots in Party.
	/// </summary>
	public class DuelPrtyList
	{
		public int weaponId1;
		public int weaponId2;
		public int weaponId3;
		public int weaponId4;
		public int weaponId5;
	}

	public class DuelUserData
	{
		public int userId;
		public string userName;
		public int userTitleId;
		public int userLv;
		public int weaponId;
		public int attack;
		public int defence;
		public int winTotal;
		public int loseTotal;
		public int duelPoint;
		public int duelRank;
		public int duelClass;
		public int duelClassRank;
	}

	public class EventDuelData
	{
		public int duelRank;
		public int duelPoint;
		public int winTotal;
		public int loseTotal;
		public string updateDate;
		public int eventType;
		/// <summary>
		/// Start and end times are raw strings with no parsing here.
		/// </summary>
		public string startTime;
		public string endTime;
		public int deckFlag;
	}

	public class EventDuelReward
	{
		public int masterRewardId;
		public int topRank;
		public int bottomRank;
	}
}
