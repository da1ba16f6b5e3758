/*
 * Nested duel state: DuelData carries the user's duel standing and battle points and embeds a
 * GvGData, which in turn holds a guild list and the user's own guild data.
 */
using System.Collections.Generic;

namespace WebClient.Struct
{
	public class DuelData
	{
		public int userId;
		public int duelPoint;
		public int duelRank;
		public int duelClass;
		public int duelClassRank;
		public int winTotal;
		public int loseTotal;
		public int rankUp;
		public List<int> parties;
		public int userBattlePoint;
		public int userBattlePointMax;
		/// <summary>
		/// An int here, while UserData keeps userBattlePointRepairBase as a string.
		/// </summary>
		public int userBattlePointRepairBase;
		public int tutorialFlg;
		public GvGData gvgData;
	}

	public class GvGData {
		public List<GuildList> guildList;
		public GvgUserData userData;
		public int userRanking;
		public int duelPoint;
		public string adv;
		public int eventOpenFlg;
	}

	public class GuildList
	{
		public int guildId;
		public string guildName;
		/// <summary>
		/// Score is text here, unlike the int ranking beside it.
		/// </summary>
		public string score;
		public int ranking;
		public string background;
		public string sprite;
	}

	public class GvgUserData
	{
		public int guildId;
		public int feverTimeLimitDate;
		public int feverTimeLimitFlg;
	}
}
