/*
 * The user's profile, stamina, currency, equipment, stock limits and quest progress, mostly as
 * ints with times kept as strings.
 */
namespace WebClient.Struct
{
	public class UserData
	{
		public int userId;
		public string userName;
		public string userProfile;
		public int userTitleId;
		public int userLevel;
		public int userExp;
		public int userActionPoint;
		public int userActionPointMax;
		/// <summary>
		/// Repair bases are strings here, while DuelData holds userBattlePointRepairBase as an int.
		/// </summary>
		public string userActionPointRepairBase;
		public int userBattlePoint;
		public int userBattlePointMax;
		public string userBattlePointRepairBase;
		public int userfriendNum;
		public int userfriendMax;
		public int manadite;
		public int rareManadite;
		public int rareManaditeFree;
		public int equipWeaponId;
		public int equipCostumeId;
		public int userBondsPoint;
		public int userMaxWeaponStock;
		public int userMaxCostumeStock;
		public string auth;
		public string userNameModifyDatetime;
		public string os;
		/// <summary>
		/// Typed object, so whatever value the deserializer produces is kept without conversion.
		/// </summary>
		public object birthday;
		public string modifyDatetime;
		public string registerDatetime;
		public int questId;
		public int afootQuestId;
		public int afootSetId;
		public int afootFloorId;
		public int questFlontLine;
		public int tutorialProgress;
		public int publicId;
	}
}
