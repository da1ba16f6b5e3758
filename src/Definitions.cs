/*
 * Game-wide caps and enums: maximum values for stones, prana, turns, level and skill level, then
 * enumerations for attacks, battle kinds, character states, ids and ranges, quest events, gacha
 * options, rarity and skill-effect parameters. Several come in pairs, a plain index enum and a
 * [Flags] enum whose bits follow from it, so the two must change together. Description attributes
 * hold display text, and HideShowEnumDescriptionFieldAttribute tags catch-all or sentinel members
 * such as kAll, kNone and kMax.
 */
using System;
using System.ComponentModel;

public static class Definitions
{
	////////
	/// 最大値
	////////
	public	const	int		kMaxKiraStone			= 9999999;
	public	const	int		kMaxPrana				= 1000;
	public	const	int		kMaxTurn				= 3;
	public	const	int		kMaxLevel				= 100;
	public	const	int		kMaxSkillLevel			= 10;

	////////
	/// 汎用定義
	////////
	public enum	AttackTargetReaction
	{
		[Description("何もしない")]						kNone									=   0,
		[Description("回避")]							kAvoid									=   1,
		[Description("防御")]							kGuard									=   2,
	};

	public enum AttackType
	{
		[Description("小攻撃")]							kLow									= 0,
		[Description("中攻撃")]							kMiddle									= 1,
		[Description("大攻撃")]							kHi										= 2,
		[Description("流星闘技")]						kMeteorArt								= 3,
	};
	
	/// <summary>バトル種別.</summary>
	public enum BattleKind
	{
		/// <summary>
		/// kUndefined is pinned to 0 and each later member takes the next number: kGateBoss1 to 6
		/// are 1 to 6, kUnofficialDuel1 to 6 are 7 to 12, kDuel 13, kPhoenix 14, kGriffith 15 and
		/// kRaidBoss1 to 6 are 16 to 21; inserting a member shifts every value after it.
		/// </summary>
		kUndefined					= 0,	//!< 未定義

		kGateBoss1					,		//!< 素材集め1
		kGateBoss2					,		//!< 素材集め2
		kGateBoss3					,		//!< 素材集め3
		kGateBoss4					,		//!< 素材集め4
		kGateBoss5					,		//!< 素材集め5
		kGateBoss6					,		//!< 素材集め6

		kUnofficialDuel1			,		//!< 非公認デュエル1
		kUnofficialDuel2			,		//!< 非公認デュエル2
		kUnofficialDuel3			,		//!< 非公認デュエル3
		kUnofficialDuel4			,		//!< 非公認デュエル4
		kUnofficialDuel5			,		//!< 非公認デュエル5
		kUnofficialDuel6			,		//!< 非公認デュエル6

		kDuel						,		//!< デュエル

		kPhoenix					,		//!< 聖殿決戦
		kGriffith					,		//!< 聖殿決戦

		kRaidBoss1					,		//!< クランバトル1
		kRaidBoss2					,		//!< クランバトル2
		kRaidBoss3					,		//!< クランバトル3
		kRaidBoss4					,		//!< クランバトル4
		kRaidBoss5					,		//!< クランバトル5
		kRaidBoss6					,		//!< クランバトル6

		/// <summary>
		/// kMax ends up 22, one past the last kind, so it works as a count or size for arrays
		/// indexed by BattleKind.
		/// </summary>
		kMax						,
	};

	[Flags]
	public enum	BattleKindFlag
	{
		/// <summary>
		/// Each flag's shift equals the matching BattleKind value, so a kind converts as 1 &lt;&lt;
		/// (int)kind: kDuel is 13 and its flag is 1 &lt;&lt; 13 = 8192; bit 0 has no member because
		/// kUndefined has no flag.
		/// </summary>
		kGateBoss1					= (1 <<  1),		//!< 素材集め1
		kGateBoss2					= (1 <<  2),		//!< 素材集め2
		kGateBoss3					= (1 <<  3),		//!< 素材集め3
		kGateBoss4					= (1 <<  4),		//!< 素材集め4
		kGateBoss5					= (1 <<  5),		//!< 素材集め5
		kGateBoss6					= (1 <<  6),		//!< 素材集め6
		kUnofficialDuel1			= (1 <<  7),		//!< 非公認デュエル1
		kUnofficialDuel2			= (1 <<  8),		//!< 非公認デュエル2
		kUnofficialDuel3			= (1 <<  9),		//!< 非公認デュエル3
		kUnofficialDuel4			= (1 << 10),		//!< 非公認デュエル4
		kUnofficialDuel5			= (1 << 11),		//!< 非公認デュエル5
		kUnofficialDuel6			= (1 << 12),		//!< 非公認デュエル6
		kDuel						= (1 << 13),		//!< デュエル
		kPhoenix					= (1 << 14),		//!< 聖殿決戦
		kGriffith					= (1 << 15),		//!< 聖殿決戦
		kRaidBoss1					= (1 << 16),		//!< クランバトル1
		kRaidBoss2					= (1 << 17),		//!< クランバトル2
		kRaidBoss3					= (1 << 18),		//!< クランバトル3
		kRaidBoss4					= (1 << 19),		//!< クランバトル4
		kRaidBoss5					= (1 << 20),		//!< クランバトル5
		kRaidBoss6					= (1 << 21),		//!< クランバトル6

		/// <summary>
		/// ~0 is -1 with all 32 bits set, so kAll contains every flag above and also the unused
		/// bits 0 and 22 to 31.
		/// </summary>
		[HideShowEnumDescriptionFieldAttribute]	kAll			= ~((int)0),
	};
	

	/// <summary>キャラクター状態.</summary>
	[Flags]
	public enum CharacterFlag
	{
		[HideShowEnumDescriptionFieldAttribute]	kNone			= 0,						//!< なし
		/// <summary>
		/// Shifts match CharacterFlagKind, so kRegeneration is 1 &lt;&lt; 1 = 2 and kMiasma is 1
		/// &lt;&lt; 2 = 4, leaving bit 0 unused and kNone as zero.
		/// </summary>
		[Description("再生")]						kRegeneration	= (1 << 1),					//!< 再生
		[Description("瘴気")]						kMiasma			= (1 << 2),					//!< 瘴気
	};

	/// <summary>キャラクター状態.</summary>
	public enum CharacterFlagKind
	{
		kNone					= 0,								//!< なし
		kRegeneration			,									//!< 再生
		kMiasma					,									//!< 瘴気
	};

	/// <summary>キャラクターID.</summary>
	public enum CharacterID
	{
		/// <summary>
		/// Ids run 1 to 26 without gaps, with kInvalid at 0 meaning no character.
		/// </summary>
		[Description("該当無し")]		kInvalid		= 0,			//!< 該当無し
		[Description("ユリス")]		kJulis			= 1,			//!< ユリス
		[Description("紗夜")]		kSaya			= 2,			//!< 紗夜
		[Description("クローディア")]	kClaudia		= 3,			//!< クローディア
		[Description("綺凛")]		kKirin			= 4,			//!< 綺凛 きりん
		[Description("エルネスタ")]	kErnesta		= 5,			//!< エルネスタ
		[Description("カミラ")]		kCamilla		= 6,			//!< カミラ
		[Description("リムシィ")]		kRMC			= 7,			//!< リムシィ
		[Description("イレーネ")]		kIrene			= 8,			//!< イレーネ
		[Description("プリシラ")]		kPriscilla		= 9,			//!< プリシラ
		[Description("星露")]		kXinglou		= 10,			//!< 星露
		[Description("沈華")]		kShenhua		= 11,			//!< 沈華
		[Description("オーフェリア")]	kOphelia		= 12,			//!< オーフェリア
		[Description("レティシア")]	kLaetitia		= 13,			//!< レティシア
		[Description("シルヴィア")]	kSylvia			= 14,			//!< シルヴィア
		[Description("ヴァイオレット")]kViolet			= 15,			//!< ヴァイオレット
		[Description("レイシエル")]	kReiciel		= 16,			//!< レイシエル
		[Description("綾斗")]		kAyato			= 17,			//!< 綾斗
		[Description("レスター")]		kLester			= 18,			//!< レスター
		[Description("ランディ")]		kRandy			= 19,			//!< ランディ
		[Description("匡子")]		kKyouko			= 20,			//!< 匡子
		[Description("沈雲")]		kShenyun		= 21,			//!< 沈雲
		[Description("アーネスト")]	kErnest			= 22,			//!< アーネスト
		[Description("ルーフ")]		kRoof			= 23,			//!< ルーフ
		[Description("アーベント")]	kAbend			= 24,			//!< アーベント
		[Description("主人公")]		kHero			= 25,			//!< 主人公
		[Description("パペット")]		kPuppet			= 26,			//!< パペット
	};

	/// <summary>キャラクター距離.</summary>
	public enum CharacterRange
	{
		[Description("近距離")]		kShort			= 0,			//!< 近距離
		[Description("中距離")]		kMiddle			= 1,			//!< 中距離
		[Description("遠距離")]		kLong			= 2,			//!< 遠距離
	};

	/// <summary>キャラクター距離.</summary>
	[Flags]
	public enum CharacterRangeFlag
	{
		/// <summary>
		/// Unlike the battle and state flags, range flags start at bit 0, so a CharacterRange
		/// converts as 1 &lt;&lt; (int)range: kShort 0 gives 1, kLong 2 gives 4.
		/// </summary>
		[Description("近距離")]		kShort			= (1 << 0),		//!< 近距離
		[Description("中距離")]		kMiddle			= (1 << 1),		//!< 中距離
		[Description("遠距離")]		kLong			= (1 << 2),		//!< 遠距離

		/// <summary>
		/// All bits are set, so kAll passes any test against kShort, kMiddle or kLong.
		/// </summary>
		[HideShowEnumDescriptionFieldAttribute]	kAll	= ~((int)0),
	};

	//----------------------------------------------.

	/// <summary>クエストイベント種別.</summary>
	public enum EventType
	{
		/// <summary>
		/// Values are explicit and skip 7 to 12 and 17 to 20; a new member needs its own number, or
		/// it takes the previous value plus one.
		/// </summary>
		NONE =				0,						/// なし.
		PHOENIX =			1,						/// フェニックス.
		GRIPS =				2,						/// グリフォン.
		TREASURE =			3,						/// 宝箱.
		RAID =				4,						/// ボス.
		TOWER =				5,						/// デュエル塔.
		GVG =				6,						/// ギルド戦
		NEW_TREASURE =		13,						/// 新宝箱.
		FOWER_TOWER =		14,						/// 塔(交換所あり).
		TRAVEL =			15,						/// 旅.
		GVG2 =				16,						/// ギルド戦(イベント)
		AWARD =				21,						/// 大繁盛クエストイベント.
	};

	/// <summary>ガチャ支払い種別.</summary>
	public enum GachaPaymentType
	{
		RAREMANADITE = 0,							//!< レアマナダイト
		MANADITE = 1,								//!< マナダイト
		EVENTPOINT = 2,								//!< 開催限定ポイント
		TICKET = 3,									//!< ガチャチケット
		RAREMANADITE_PAID = 4,						//!< レアマナダイト(有料)
	}

	/// <summary>ガチャタブID.</summary>
	public enum GachaTabID
	{
		COSTUME = 0,								//!< 衣装ガチャ
		WEAPON = 1,									//!< 武器ガチャ
		RAID = 2,
	}
	
	/// <summary>ガチャ種別.</summary>
	public enum GachaType
	{
		NORMAL = 0,									//!< ノーマル
		BOX = 1,									//!< BOX
		STEP = 2,									//!< ステップアップ
		BOX_STEP = 3,								//!< BOXステップアップ
	}

	/// <summary>クエストイベント種別.</summary>
	public enum QuestEventID
	{
		/// <summary>
		/// Numbering starts at 1 with no member for 0, so default(QuestEventID) holds a value that
		/// no member names.
		/// </summary>
		QUESTION		= 1,
		FRIEND			= 2,
		NADE			= 3,
		CHANCE			= 4,
		HIGH_CHANCE		= 5,
		S_BOSS			= 6,
		BOSS			= 7,
		RAID			= 8,
		CLEAR_SET		= 9,
		CLEAR_STAGE		= 10,
		CLEAR_SECTION	= 11,
		CLEAR_CHANCE	= 12,
		CHANCE_TIMEOUT	= 13,
		AP_LACK			= 14,
		CLEAR_TYPE_QUEST= 15,
		CHANCE_FIRST	= 16,
		RAID_LOSE		= 17,
		TALK			= 18,
		RAID_FIRST		= 19,
		FRIEND_CANCEL	= 20,
		GO_CHANCE		= 21,
		CHALLENGE		= 22,
		CHALLENGE_LOSE	= 23,
		EX_BOSS			= 24,
		EX_BOSS_LOSE	= 25,
		BEFOR_RAIDBOSS	= 26,
		CLOSE_RAIDBOSS	= 27,
	}

	//----------------------------------------------.
	public enum	Rarity
	{
		N									= 0,
		R									= 1,
		HR									= 2,
		SR									= 3,
		SSR									= 4,
	};

	//----------------------------------------------.
	/// <summary>スキル効果対象ステータス.</summary>
	public enum	SkillEffectParameterType
	{
		[Description("攻撃力")]			kAttack			= 0,
		[Description("耐久値")]			kArmor			= 1,
		[Description("敏捷")]			kAgility		= 2,
		[Description("星辰力")]			kPrana			= 3,
		[Description("感知値")]			kAvoid			= 4,
		[Description("不屈値")]			kGuard			= 5,
		[Description("被ダメージレート")]	kReceiveDamage
										= 6,
		[Description("応援値")]			kSupport		= 7,
		/// <summary>
		/// kMax is 8, the count of the parameters 0 to 7 above, so it can size arrays indexed by
		/// this enum.
		/// </summary>
		[HideShowEnumDescriptionFieldAttribute]							kMax			= 8,
	};

	//----------------------------------------------.


}
