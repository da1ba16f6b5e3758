/*
 * Returns how an attacker's range relates to a target's as the target's range value minus the
 * attacker's, raised by 3 when negative, so attacker 2 against target 0 gives 1.
 */
namespace Battle
{
	// バトル用便利機能を集めたクラス
	public static class BattleUtility
	{
		// 攻撃者と対象者の位置による射程相性を返す
		public static BattleDefinitions.RangeCompatibility GetRangeCompatibility(Definitions.CharacterRange attacker_range, Definitions.CharacterRange target_range)
		{
			int result = (int)target_range - (int)attacker_range;
			if (result < 0) result += 3;
			return (BattleDefinitions.RangeCompatibility)result;
		}
	} // class BattleUtility
} // namespace Battle
