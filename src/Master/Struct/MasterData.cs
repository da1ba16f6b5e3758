/*
 * Master table rows, one class per table. Every field is a string except in LoginBonusData, whose
 * counters and ids are ints, so callers parse numeric and flag columns themselves. Many tables
 * carry id fields named like another table's key, such as questSetId, lotteryGroupId, rewardId and
 * messageId.
 */
namespace WebClient.Struct
{
	////
	//　アイテム情報データ
	public class ItemData
	{
		/// <summary>
		/// Numeric-looking columns such as rarity, value and fesCoinValue arrive as text and need
		/// parsing before use.
		/// </summary>
		public string itemId;
		public string type;
		public string itemName;
		public string img;
		public string description;
		public string rarity;
		public string useType;
		public string value;
		public string fesCoinValue;
		public string limitDatetime;
	}

	////
	//　ヘッダーキャラクター組み合わせデータ
	public class CharacterCombinationData
	{
		/// <summary>
		/// Each row pairs characterId at needLevel with characterIdCombi at needLevelCombi.
		/// </summary>
		public string characterId;
		public string needLevel;
		public string characterIdCombi;
		public string needLevelCombi;
		public string registerDatetime;
		public string modifiedDatetime;
	}

	////
	//　キャラクター制服データ
	public class CharacterCostumeData
	{
		/// <summary>
		/// Text key; CostumeData holds costumeId as an int, so parse before matching the two.
		/// </summary>
		public string costumeId;
		public string characterId;
		public string skillId1;
		public string skillId2;
		public string costumeName;
		public string costumeText;
		public string rarity;
		public string addReforcePoint;
		public string combinationAttributeA;
		public string combinationAttributeB;
		public string combinationAttributeC;
		public string modelBody;
		public string modelHead;
		public string specialMultiplePoint;
		public string specialStart;
		public string specialEnd;
		/// <summary>
		/// Base and up stats come in pairs: baseEndurancePoint with upEndurancePoint and
		/// baseAgilityPoint with upAgilityPoint.
		/// </summary>
		public string baseEndurancePoint;
		public string baseAgilityPoint;
		public string upEndurancePoint;
		public string upAgilityPoint;
		public string evolution;
	}

	//// 
	//　キャラクター武器データ
	public class CharacterWeaponData
	{
		/// <summary>
		/// Text key; WeaponData holds weaponId as an int, so parse before matching the two.
		/// </summary>
		public string weaponId;
		public string characterId;
		public string skillId1;
		public string skillId2;
		public string weaponName;
		public string weaponText;
		public string rarity;
		public string addReforcePoint;
		public string weaponType;
		public string modelData;
		public string animator;
		public string specialMultiplePoint;
		public string specialStart;
		public string specialEnd;
		/// <summary>
		/// baseAttackPoint pairs with upAttackPoint below.
		/// </summary>
		public string baseAttackPoint;
		public string upAttackPoint;
	}

	////
	//　マスターキャラクターデータ
	public class MasterCharaData
	{
		/// <summary>
		/// Attack, endurance and agility each have a base and an up value, as in the costume and
		/// weapon tables.
		/// </summary>
		public string characterId;
		public string characterFullName;
		public string characterFirstName;
		public string characterLastName;
		public string alphabetName;
		public string characterAlias;
		public string characterTitle;
		public string characterSex;
		public string characterSchool;
		public string characterSchoolId;
		public string characterBirthday;
		public string characterConstellation;
		public string characterBloodtype;
		public string characterProfile;
		public string characterHeightType;
		public string characterAbility;
		public string characterRegeneration;
		public string characterMiasma;
		public string characterFortitude;
		public string characterPerception;
		public string baseAttackPoint;
		public string baseEndurancePoint;
		public string baseAgilityPoint;
		public string upAttackPoint;
		public string upEndurancePoint;
		public string upAgilityPoint;
		public string characterJoin;
		/// <summary>
		/// Same id columns as weaponId in CharacterWeaponData and costumeId in
		/// CharacterCostumeData, held as text.
		/// </summary>
		public string initWeaponId;
		public string initCostumeId;
		/// <summary>
		/// Three skill ids kept as text, one per pArts field.
		/// </summary>
		public string pArtsParsonalSkillId;
		public string pArtsWreinforceSkillId;
		public string pArtsCreinforceSkillId;
	}

	////
	//　ヘッダーユーザー称号データ
	public class UserTitleData
	{
		/// <summary>
		/// userTitleId is text here, while UserData and DuelUserData hold userTitleId as an int.
		/// </summary>
		public string userTitleId;
		public string userTitleBody;
		public string registerDatetime;
		public string modifiedDatetime;
	}

	////
	//　マスター基本バッジデータ
	public class BadgeData
	{
		/// <summary>
		/// The four Flg columns and deleteFlg are text, so test them as strings or after parsing.
		/// </summary>
		public string masterBaseBadgeId;
		public string characterSchoolId;
		public string rarity;
		public string pointLimit;
		public string struggleFlg;
		public string enduranceFlg;
		public string pranaFlg;
		public string limitedFlg;
		public string createTime;
		public string updateTime;
		public string deleteFlg;
	}

	////
	//　リソースデータ
	public class ResourcesData
	{
		/// <summary>
		/// version and resourceUrl are plain text; nothing here compares versions or fetches the
		/// url.
		/// </summary>
		public string resourceId;
		public string version;
		public string resourceName;
		public string resourceUrl;
		public string resourceType;
		public string groupId;
		public string created;
		public string modified;
	}

	////
	//　インフォメーションデータ
	public class InfoData
	{
		/// <summary>
		/// Holds a text informationId and infoUrl, where InformationData uses an int infoId and
		/// webUrl, and adds start and end times.
		/// </summary>
		public string informationId;
		public string title;
		public string banner;
		public string infoUrl;
		public string infoType;
		public string eventType;
		public string days;
		public string startDateTime;
		public string endDateTime;
	}

	////
	//　ヘッダーキャラクター台詞データ
	public class CharacterMessageData
	{
		/// <summary>
		/// msgType is kept as text, so filtering a character's lines by type compares strings.
		/// </summary>
		public string messageId;
		public string characterId;
		public string msgType;
		public string message;
		public string registerDateTime;
		public string modifiedDateTime;
	}

	////
	//　ヘッダーキャラクターサポート情報データ
	public class CharacterSupportData
	{
		/// <summary>
		/// Same shape as CharacterCombinationData, pairing characterId at needLevel with
		/// characterIdSupport at needLevelSupport, plus skillLevelId and comment.
		/// </summary>
		public string skillLevelId;
		public string characterId;
		public string needLevel;
		public string characterIdSupport;
		public string needLevelSupport;
		public string comment;
		public string registerDateTime;
		public string modifiedDateTime;
	}

	////
	//　ヘッダーボスデータ
	public class BossData
	{
		/// <summary>
		/// characterId, costumeId and weaponId share names with the character, costume and weapon
		/// tables; the stat columns are text.
		/// </summary>
		public string bossId;
		public string characterId;
		public string costumeId;
		public string weaponId;
		public string attack;
		public string endurance;
		public string agility;
		public string fortitude;
		public string perception;
		public string prana;
		public string message;
		public string registerDateTime;
		public string modifiedDateTime;
	}

	////
	//　デュエル決闘者ランク報酬データ
	public class DuelBeginnerRewardData
	{
		/// <summary>
		/// duelClassRank is text here while DuelData holds duelClassRank as an int, so parse before
		/// comparing.
		/// </summary>
		public string duelClassRank;
		public string rewardItemId;
		public string rewardValues;
		public string created;
		public string modified;
	}

	////
	//　エピソード制服データ
	public class EpisodeCostumeData
	{
		/// <summary>
		/// All five Episode tables share episodeId, title, enable, script, created and modified;
		/// this one adds characterId, costumeId and level.
		/// </summary>
		public string episodeId;
		public string characterId;
		public string costumeId;
		public string level;
		public string title;
		public string rewardId;
		public string skillLvUpFlg;
		public string enable;
		public string script;
		public string created;
		public string modified;
	}

	////
	//　エピソードイベントデータ
	public class EpisodeEventData
	{
		/// <summary>
		/// Adds eventId, status and cnt, and has no rewardId, unlike the costume, main, personal
		/// and weapon episode tables.
		/// </summary>
		public string episodeId;
		public string eventId;
		public string status;
		public string cnt;
		public string title;
		public string enable;
		public string script;
		public string created;
		public string modified;
	}

	////
	//　エピソードメインデータ
	public class EpisodeMainData
	{
		/// <summary>
		/// questStageId shares its name with QuestStageData's key.
		/// </summary>
		public string episodeId;
		public string questStageId;
		public string status;
		public string title;
		public string rewardId;
		public string enable;
		public string script;
		public string created;
		public string modified;
	}

	////
	//　エピソード個人データ
	public class EpisodePersonalData
	{
		/// <summary>
		/// The only episode table with both level and needLevel, and with rewardType and rewardNum
		/// beside rewardId.
		/// </summary>
		public string episodeId;
		public string characterId;
		public string level;
		public string needLevel;
		public string title;
		public string rewardType;
		public string rewardId;
		public string rewardNum;
		public string skillLvUpFlg;
		public string enable;
		public string script;
		public string created;
		public string modified;
	}

	////
	//　エピソード武器データ
	public class EpisodeWeaponData
	{
		/// <summary>
		/// Uses needWeaponReinforce where EpisodePersonalData has needLevel.
		/// </summary>
		public string episodeId;
		public string characterId;
		public string level;
		public string needWeaponReinforce;
		public string title;
		public string rewardId;
		public string skillLvUpFlg;
		public string enable;
		public string script;
		public string created;
		public string modified;
	}

	////
	//　固定値データ
	public class FixedValueData
	{
		/// <summary>
		/// Constants held as text; battlePointMax and the repair times must be parsed before
		/// arithmetic.
		/// </summary>
		public string actionPointRepairMaxItem;
		public string actionPointRepairBaseTime;
		public string battlePointMax;
		public string battlePointRepairMaxItem;
		public string battlePointRepairBaseTime;
		public string manaditeMax;
		public string raremanaditeMax;
		public string questBaseProgress;
		/// <summary>
		/// heroCharacterId is text, like the characterId columns elsewhere in this file.
		/// </summary>
		public string heroCharacterId;
		public string created;
		public string modified;
	}

	////
	//　マスターガシャデータ
	public class GashaData
	{
		/// <summary>
		/// firstLotteryGroupId and dailyLotteryGroupId pair by prefix with firstPrice/firstTitleId
		/// and dailyPrice/dailyTitleId; nLotteryGroupId pairs with nLotteryTitleId.
		/// </summary>
		public string gashaId;
		public string step;
		public string lotteryGroupId;
		public string name;
		public string itemType;
		public string tabType;
		public string order;
		public string gashaType;
		public string drawType;
		public string paymentType;
		public string firstLotteryGroupId;
		public string dailyLotteryGroupId;
		public string nLotteryGroupId;
		public string firstPrice;
		public string dailyPrice;
		public string price;
		public string ticket;
		public string itemId;
		public string count;
		public string boxId;
		public string boxType;
		public string eventId;
		/// <summary>
		/// step and maxStep are text; compare them after parsing, since string order puts "10"
		/// before "9".
		/// </summary>
		public string maxStep;
		public string stepType;
		public string banner1;
		public string banner2;
		public string banner3;
		public string banner4;
		public string bonus;
		public string bonusId;
		public string rateFlg;
		public string token;
		public string startDatetime;
		public string endDatetime;
		public string messageId;
		public string normalTitleId;
		public string firstTitleId;
		public string dailyTitleId;
		public string nLotteryTitleId;
		public string groupLocalOrder;
	}

	////
	//　マスターギフトデータ
	public class GiftData
	{
		/// <summary>
		/// Same type and cnt columns as Item in GiftReceiveData, but as text and with the item id
		/// named itemId.
		/// </summary>
		public string giftId;
		public string type;
		public string itemId;
		public string cnt;
		public string messageId;
		public string startDatetime;
		public string endDatetime;
		public string limitDatetime;
		public string created;
		public string modified;
	}

	//// 
	//　ヘッダーキャンペーンデータ
	public class LoginBonusData
	{
		/// <summary>
		/// The only class in this file with int fields, so these counters and ids are numbers after
		/// deserialization while its times stay strings.
		/// </summary>
		public int day;
		public int campaign;
		public int eventId;
		public int itemType;
		public int itemId;
		public int value;
		public int pickup;
		public string startTime;
		public string endTime;
		public string created;
		public string modified;
	}

	//// 
	//　マスター強化抽選データ
	public class LotteryData
	{
		/// <summary>
		/// expectedValue and deleted are text; deleted must be compared as a string or parsed.
		/// </summary>
		public string lotteryId;
		public string objectId;
		public string objectType;
		public string expectedValue;
		public string deleted;
		public string created;
		public string modified;
	}

	////
	//　マスター強化グループデータ
	public class LotteryGroupData
	{
		/// <summary>
		/// Five rate and lottery id pairs, one per prefix n, r, hr, sr and ssr; each LotteryId
		/// column is named after LotteryData's lotteryId key.
		/// </summary>
		public string lotteryGroupId;
		public string step;
		/// <summary>
		/// Rates are text; summing them needs parsing first.
		/// </summary>
		public string nRate;
		public string nLotteryId;
		public string rRate;
		public string rLotteryId;
		public string hrRate;
		public string hrLotteryId;
		public string srRate;
		public string srLotteryId;
		public string ssrRate;
		public string ssrLotteryId;
		public string created;
		public string modified;
	}

	////
	//　マスターメッセージデータ
	public class MessageData
	{
		/// <summary>
		/// messageId matches the messageId columns of GashaData, GiftData and RewardData by name.
		/// </summary>
		public string messageId;
		public string message;
		public string created;
		public string modified;
	}

	////
	//　ヘッダーNGワードデータ
	public class NgWordData
	{
		/// <summary>
		/// whiteListFlag and enable are text; nothing here applies the word filter.
		/// </summary>
		public string ngWordId;
		public string ngWord;
		public string whiteListFlag;
		public string enable;
		public string created;
		public string modified;
	}

	////
	//　ヘッダークエストアドベンチャーデータ
	public class QuestAdvData
	{
		/// <summary>
		/// script plus four text columns, first through fourth; nothing here orders or parses them.
		/// </summary>
		public string advId;
		public string characterId;
		public string script;
		public string first;
		public string second;
		public string third;
		public string fourth;
		public string created;
		public string modified;
	}

	////
	//　クエストセットデータ
	public class QuestSetData
	{
		/// <summary>
		/// bossId, rewardId and eventLotteryId share their names with the keys of BossData,
		/// RewardData and RandomEventLotteryData.
		/// </summary>
		public string questSetId;
		/// <summary>
		/// apCost, experiencePoint and turnCnt are text and must be parsed before arithmetic.
		/// </summary>
		public string apCost;
		public string experiencePoint;
		public string turnCnt;
		public string eventLotteryId;
		public string bossId;
		public string bossPattern;
		public string rewardId;
		public string background;
		public string banner;
		public string bgmSheet;
		public string bgmQue;
		public string created;
		public string modified;
	}

	////
	//　クエストステージデータ
	public class QuestStageData
	{
		/// <summary>
		/// questSetId shares its name with QuestSetData's key, and setCnt is text.
		/// </summary>
		public string questStageId;
		public string setCnt;
		public string questSetId;
		public string bossIdLast;
		public string questSectionId;
		public string questSectionNo;
		public string sectionReward;
		public string type;
		/// <summary>
		/// stageAdv, sectionAdv, bossBfAdv and bossAfAdv are text; QuestAdvData's key is advId.
		/// </summary>
		public string stageAdv;
		public string sectionAdv;
		public string bossBfAdv;
		public string bossAfAdv;
		public string subtitle;
		public string created;
		public string modified;
	}

	////
	//　マスタークエスト情報データ
	public class QuestStateData
	{
		/// <summary>
		/// Rate, score and stage columns come in plain and Hige pairs, such as rate with higeRate
		/// and czStageId with higeCzStageId.
		/// </summary>
		public string eventId;
		public string questType;
		public string scoreBase;
		public string addScore;
		public string attackCorrection;
		public string enduranceCorrection;
		public string rate;
		public string higeRate;
		public string rewardRate;
		public string rewardHigeRate;
		public string scoreRate;
		public string scoreHigeRate;
		public string czStageId;
		public string higeCzStageId;
		public string czRewardId;
		public string higeCzRewardId;
		public string created;
		public string modified;
	}

	////
	//　マスター期間制クエストデータ
	public class QuestDailyData
	{
		/// <summary>
		/// week and runk are text, so checks against them compare strings or parse first.
		/// </summary>
		public string type;
		public string week;
		public string runk;
		public string questStageId;
		public string startDatetime;
		public string endDatetime;
		public string created;
		public string modified;
	}

	////
	//　マスター期間制クエスト種別データ
	public class QuestTypeData
	{
		/// <summary>
		/// type and questStageId are text, and the time columns are strings with no parsing here.
		/// </summary>
		public string type;
		public string questStageId;
		public string startDatatime;
		public string endDatatime;
		public string created;
		public string modified;
	}

	////
	//　ヘッダーランダムイベント抽選データ
	public class RandomEventLotteryData
	{
		/// <summary>
		/// The four Weight columns are text and need parsing before any weighted use.
		/// </summary>
		public string eventLotteryId;
		public string friendWeight;
		public string talkWeight;
		public string nadeWeight;
		public string chanceWeight;
		public string created;
		public string modified;
	}

	////
	//　ヘッダー報酬データ
	public class RewardData
	{
		/// <summary>
		/// Rows carry both rewardId and rewardNo; type, itemId and cnt follow Item's type, id and
		/// cnt in text form.
		/// </summary>
		public string rewardId;
		public string rewardNo;
		public string messageId;
		public string type;
		public string itemId;
		public string cnt;
		public string limitDatetime;
		public string periodTime;
		public string created;
		public string modified;
	}

	////
	//　ショップ情報データ
	public class ShopInfoData
	{
		/// <summary>
		/// deleted is text, so a deleted check compares strings or parses first.
		/// </summary>
		public string shopId;
		public string shopName;
		public string description;
		public string deleted;
		public string created;
		public string modified;
	}
}
