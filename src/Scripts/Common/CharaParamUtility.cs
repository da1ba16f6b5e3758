/*
 * Computes character, weapon and costume stats from master data, with each stat growing linearly
 * from its base value as level rises, and returns 0 when the master record is null. Experience
 * amounts are pure formulas built on kExpStep.
 */
namespace Common
{
	/// <summary>
	/// キャラクター・武装・衣装の能力値と必要経験値
	/// 能力値はマスターの基本値にレベルごとの上昇値を足したもの
	/// </summary>
	public static class CharaParamUtility
	{
		// レベルが 1 上がるごとに増える必要経験値
		private const int kExpStep = 10;

		/// <summary>
		/// 武装の攻撃力
		/// </summary>
		public static int AttackParam( int weapon_id, int level )
		{
			MasterCharacterWeaponsData data = GameSystem.instance.master_data_service.masterCharacterWeapons[weapon_id];
			// Level 1 yields the base value. For example, base 100, up 5 and level 10 give 100 + 5
			// * 9 = 145. A level of 0 or below falls under the base.
			return data == null ? 0 : data.baseAttackPoint + data.upAttackPoint * ( level - 1 );
		}

		/// <summary>
		/// 衣装の耐久力
		/// </summary>
		public static int EnduranceParam( int costume_id, int level )
		{
			MasterCharacterCostumeData data = GameSystem.instance.master_data_service.masterCharacterCostumes[costume_id];
			return data == null ? 0 : data.baseEndurancePoint + data.upEndurancePoint * ( level - 1 );
		}

		/// <summary>
		/// 衣装の敏捷
		/// </summary>
		public static int AgilityParam( int costume_id, int level )
		{
			MasterCharacterCostumeData data = GameSystem.instance.master_data_service.masterCharacterCostumes[costume_id];
			return data == null ? 0 : data.baseAgilityPoint + data.upAgilityPoint * ( level - 1 );
		}

		/// <summary>
		/// キャラクターの攻撃力 / 耐久力 / 敏捷
		/// </summary>
		public static int GetAttack( int chara_id, int level )
		{
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[chara_id];
			return data == null ? 0 : data.baseAttackPoint + data.upAttackPoint * ( level - 1 );
		}

		public static int GetEndurance( int chara_id, int level )
		{
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[chara_id];
			return data == null ? 0 : data.baseEndurancePoint + data.upEndurancePoint * ( level - 1 );
		}

		public static int GetAgility( int chara_id, int level )
		{
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[chara_id];
			return data == null ? 0 : data.baseAgilityPoint + data.upAgilityPoint * ( level - 1 );
		}

		/// <summary>
		/// 武装・衣装がそのレベルに上がるのに要る経験値(一つ前のレベルから)
		/// </summary>
		public static int WeaponExp( int level )
		{
			// Level 1 needs 0, and each later level needs 10 more than the one before it, so level
			// 5 needs 10 * 4 = 40.
			return kExpStep * ( level - 1 );
		}

		/// <summary>
		/// キャラクター(絆)がそのレベルになるまでの累計経験値
		/// </summary>
		public static int GirlsExp( int level )
		{
			// This is the sum of WeaponExp from level 1 through level, so level 4 gives 10 * 4 * 3
			// / 2 = 60 = 0 + 10 + 20 + 30. level * (level - 1) is always even, so the division
			// leaves no remainder.
			return kExpStep * level * ( level - 1 ) / 2;
		}
	}
}
