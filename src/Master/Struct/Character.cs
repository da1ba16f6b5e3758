using System;

namespace WebClient.Struct
{
	[Serializable]
	public class Character
	{
		public int characterId;					// キャラクターID
		public int enabled;						// 取得フラグ
		public int level;						// レベル
		public int weaponId;					// 武器ID
		public int costumeId;					// 制服ID
		public int equipWeaponId;				// 装備武器ID
		public int equipCostumeId;				// 装備制服ID
		public int prana;						// プラーナ
		public int reinforcePoint;				// 強化ポイント
		public int pArtsParsonalLevel;			// 個人能力レベル
		public int pArtsWreinforceLevel;		// 武器強化能力レベル
		public int pArtsCreinforceLevel;		// 制服強化能力レベル
		public int skillOne;					// スキル1
		public int skillTwo;					// スキル2
		public int skillThree;					// スキル3
		public int newFlag;						// 新規取得フラグ
		public CostumeInfo[] costumeList;		// 所持制服リスト
		public WeaponInfo[] weaponList;			// 所持武器リスト
	}

	[Serializable]
	public class CostumeInfo
	{
		public int id;							// 制服ID
		public int level;						// 制服レベル
		public int artsLevel;					// 制服能力レベル
		public int skillId1;					// 制服武器スキル1
		public int skillLv1; 					// 制服武器スキル1レベル
		public int skillId2;					// 制服武器スキル2
		public int skillLv2;					// 制服武器スキル2レベル
	}

	[Serializable]
	public class WeaponInfo
	{
		public int id;							// 武器ID
		public int level;						// 武器レベル
		public int artsLevel;					// 武器能力レベル
		public int skillId1;					// 武器スキル1
		public int skillLv1;					// 武器スキル1レベル
		public int skillId2;					// 武器スキル2
		public int skillLv2;					// 武器スキル2レベル
		public int evolution;					// 進化回数
	}
}
