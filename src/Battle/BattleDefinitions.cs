using UnityEngine;

namespace Battle
{
public static class BattleDefinitions
{
	/// <summary>
	/// 適正距離.
	/// </summary>
	public enum	RangeCompatibility
	{
		kNormal			= 0,	//!< 通常ダメージ.
		kWeak			= 1,	//!< 弱点ダメージ.
		kResist			= 2,	//!< 耐性ダメージ.
	};
}

}
