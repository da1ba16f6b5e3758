/*
 * Builds the level-up panel by looking up attack, endurance and agility for one character at two
 * levels. Each before/after pair goes to its own DearLevelUpCtrl row, and the level row gets the
 * raw level numbers.
 */
using UnityEngine;

namespace Present
{
	public class DearLevelUpMgr : MonoBehaviour
	{
		[SerializeField] private DearLevelUpCtrl	_Level		= null;
		[SerializeField] private DearLevelUpCtrl	_Attack		= null;
		[SerializeField] private DearLevelUpCtrl	_Defence	= null;
		[SerializeField] private DearLevelUpCtrl	_Speed		= null;

		public void SetParam(int charaId, int beforeLevel, int afterLevel)
		{
			// The stats are recomputed from the character's levels through CharaParamUtility
			// rather than passed in. For example, levels 3→5 make six lookups: three at level 3
			// and three at level 5.
			int beforeAtk = Common.CharaParamUtility.GetAttack(charaId, beforeLevel);
			int beforesDef = Common.CharaParamUtility.GetEndurance(charaId, beforeLevel);
			int beforesSpd = Common.CharaParamUtility.GetAgility(charaId, beforeLevel);

			int afterAtk = Common.CharaParamUtility.GetAttack(charaId, afterLevel);
			int afterDef = Common.CharaParamUtility.GetEndurance(charaId, afterLevel);
			int afterSpd = Common.CharaParamUtility.GetAgility(charaId, afterLevel);

			_Level.SetParam(beforeLevel, afterLevel);
			_Attack.SetParam(beforeAtk, afterAtk);
			// The defence row shows endurance and the speed row shows agility.
			_Defence.SetParam(beforesDef, afterDef);
			_Speed.SetParam(beforesSpd, afterSpd);
		}
	}
}
