/*
 * Plain data classes for server and master-table records. The master-table rows keep every field
 * as a string, counts, flags, ids and datetimes included, so numeric or time use needs parsing,
 * and most carry created and modified. The later classes use int fields instead; PresentEquip and
 * SkillCreate hold lists of PresentWeapon and PresentCostume entries, each an id with a cnt, and
 * PartnerProfile nests one character, costume and weapon record. Three classes carry
 * [System.Serializable]: PresentEquip, SkillCreate and TreasureBox.
 */
namespace WebClient.Struct
{
    public class ShopItemData
    {
        /// <summary>
        /// Keeps separate product ids and prices for iOS and Android in one row, all as text.
        /// </summary>
        public string shopItemId;
        public string shopId;
        public string itemId;
        public string iosProductId;
        public string androidProductId;
        public string iosPrice;
        public string androdPrice;
        public string salesCount;
        public string needRaremanadites;
        public string limitedTime;
        public string limitedDay;
        public string limitedSales;
        public string maxSalesCount;
        public string extensibleId;
        public string description;
        public string deleted;
        public string created;
        public string modified;
    }

    public class SkillData
    {
        public string skillId;
        public string type;
        public string skillName;
        public string description;
        public string distanceJudgement;
        public string stageJudgement;
        public string targetParameters;
        public string timing;
        public string action;
        public string probability;
        public string created;
        public string modified;
    }

    public class SkillLevelUpData
    {
        /// <summary>
        /// skillId shares its name with the key field of SkillData; level and the point fields are
        /// text and need parsing before arithmetic.
        /// </summary>
        public string skillLevelId;
        public string skillId;
        public string level;
        public string needReinforcePoint;
        public string multiplPoint;
        public string addPoint;
        public string created;
        public string modified;
    }

    public class SkillSuccessRateData
    {
        public string skillSuccessRateId;
        public string minPoint;
        public string maxPoint;
        /// <summary>
        /// Rates and skills come in three parallel tiers, normal, great and super, each tier with
        /// one rate field and one skill field.
        /// </summary>
        public string normalSuccessRate;
        public string greatSuccessRate;
        public string superSuccessRate;
        public string paramType;
        public string normalSuccessSkill;
        public string greatSuccessSkill;
        public string superSuccessSkill;
        public string created;
        public string modified;
        public string deleteFlg;
    }

    public class SpecialEffectData
    {
        public string specialEffectId;
        public string itemId;
        public string itemType;
        public string skillId;
        public string equipType;
        public string equipId;
        public string deleted;
        /// <summary>
        /// startDatetime and endDatetime are strings, so comparing them as times requires parsing
        /// them first.
        /// </summary>
        public string startDatetime;
        public string endDatetime;
        public string created;
        public string modified;
    }

    public class UserLevelUpData
    {
        public string userLevel;
        public string userExperiencePoint;
        public string userActionPointMax;
        public string needReinforcePoint;
        public string userFriendMax;
        public string created;
        public string modified;
    }

    public class VersionData
    {
        public string type;
        public string version;
        public string created;
        public string modified;
    }

    public class WhiteListWordData
    {
        public string wordId;
        public string ngWordId;
        public string whiteWord;
        public string beforeFlag;
        public string enable;
        public string created;
        public string modified;
    }

    public class CharacterReactionData
    {
        /// <summary>
        /// Field names mix camelCase with snake_case (message_script, body_state, face_state);
        /// renaming any of them changes which key it matches when filled by name.
        /// </summary>
        public string characterId;
        public string type;
        public string emotionId;
        public string message_script;
        public string body_state;
        public string face_state;
        public string created;
        public string modified;
    }

    public class DuelBeginnerRankData
    {
        public string duelClassRank;
        public string rankName;
        public string needPoint;
        public string created;
        public string modified;
    }

    public class DuelRewardEffectData
    {
        public string duelClassRank;
        public string rewardValue;
        public string rankName;
        public string targetRank;
        public string created;
        public string modified;
    }

    public class MasterApp
    {
        /// <summary>
        /// Pairs a table name with a version string, one row per table.
        /// </summary>
        public string tableName;
        public string version;
        public string created;
        public string modified;
    }

    public class EvolutionData
    {
        /// <summary>
        /// Carries both weaponId and costumeId beside rarity, range and evolution, all as strings.
        /// </summary>
        public string rarity;
        public string range;
        public string evolution;
        public string itemId;
        public string cnt;
        public string created;
        public string modified;
        public string id;
        public string weaponId;
        public string costumeId;
    }

    public class DistanceFormationData
    {
        public string distanceFormationId;
        /// <summary>
        /// Five weapon type slots, then two target parameters, each paired by its number with a
        /// multiplPoint field.
        /// </summary>
        public string weaponType1;
        public string weaponType2;
        public string weaponType3;
        public string weaponType4;
        public string weaponType5;
        public string targetParameter1;
        public string targetParameter2;
        public string multiplPoint1;
        public string multiplPoint2;
        public string created;
        public string modified;
    }

    public class BattleMessageData
    {
        public string msgId;
        public string message;
        public string characterId;
        public string action;
        public string value;
        public string file;
        public string time;
        public string deleted;
        public string created;
        public string modified;
    }

    [System.Serializable]
    public class PresentEquip
    {
        /// <summary>
        /// Neither list has an initializer, so each stays null until assigned and must be checked
        /// before iterating.
        /// </summary>
        public int baseId;
        public System.Collections.Generic.List<PresentWeapon> weapon;
        public System.Collections.Generic.List<PresentCostume> costume;
    }

    [System.Serializable]
    public class SkillCreate
    {
        /// <summary>
        /// Same weapon and costume lists as PresentEquip, with character, target, baseId and
        /// paramType as ints.
        /// </summary>
        public int characterId;
        public int target;
        public int baseId;
        public int paramType;
        public System.Collections.Generic.List<PresentWeapon> weapon;
        public System.Collections.Generic.List<PresentCostume> costume;
    }

    public class PresentWeapon
    {
        public int weaponId;
        public int cnt;
    }

    public class PresentCostume
    {
        public int costumeId;
        public int cnt;
    }

    public class BattlesHelpList
    {
        /// <summary>
        /// Numbers here are ints, unlike the master rows, while userName and endTime stay strings.
        /// </summary>
        public int battleId;
        public int eventId;
        public int isFirst;
        public int bossLv;
        public string userName;
        public int maxArmor;
        public int armor;
        public string endTime;
    }

    public class SpecialEffect
    {
        public int id;
        public int type;
        public string endDateTime;
    }

    public class PartnerProfile
    {
        /// <summary>
        /// All three references start null until assigned, so each must be checked before use.
        /// </summary>
        public CharacterInformation characterInfo;
        public CharacterCostume characterCostume;
        public CharacterWeapon characterWeapon;
    }

    public class CharacterInformation
    {
        public int characterId;
        public int level;
    }

    public class CharacterCostume
    {
        /// <summary>
        /// Mirrors CharacterWeapon field for field except armor in place of attack.
        /// </summary>
        public int costumeId;
        public int armor;
        public int evolution;
        public int level;
        public int skillLevelId1;
        public int skillLevelId2;
    }

    public class CharacterWeapon
    {
        public int weaponId;
        public int attack;
        public int evolution;
        public int level;
        public int skillLevelId1;
        public int skillLevelId2;
    }

    [System.Serializable]
    public class TreasureBox
    {
        /// <summary>
        /// hashCode is a plain string field; it does not override object.GetHashCode.
        /// </summary>
        public string hashCode;
        public int needKirastoneCount;
        public int userKirastoneCount;
    }

    public class EventGuildData
    {
        public string eventId;
        public string guildId;
        public string guildName;
        public string emblemIcon;
        public string color;
        /// <summary>
        /// positionX and positionY are strings, so placing anything by them requires parsing to
        /// numbers first.
        /// </summary>
        public string positionX;
        public string positionY;
        public string areaIcon;
        public string characterIcon;
        public string created;
        public string modified;
    }

    public class EventGuildRankWordData
    {
        /// <summary>
        /// Shares eventId and guildId with EventGuildData, adding a rank and a word per guild.
        /// </summary>
        public string eventId;
        public string guildId;
        public string rank;
        public string word;
        public string created;
        public string modified;
    }
}
