/*
 * Fills a before/after comparison panel of four DearLevelUpCtrl rows (level, attack, defence,
 * speed) for a level change. Each entry point works out stat values for the old and new level
 * through Common.CharaParamUtility and passes each pair to its row, which shows both values and
 * their difference. The character version fills all four rows. The costume version fills only
 * level, defence and speed, and the weapon version only level and attack. Rows a method does not
 * touch keep whatever they showed before.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 絆演出の管理
    public class DearLevelUpMgr : MonoBehaviour
    {
        [SerializeField]
        private DearLevelUpCtrl _Level;        // レベル
        [SerializeField]
        private DearLevelUpCtrl _Attack;            // 攻撃力
        [SerializeField]
        private DearLevelUpCtrl _Defence;           // 防御力
        [SerializeField]
        private DearLevelUpCtrl _Speed;             // 回避

        /// <summary>
        /// 進化前・後のキャラ情報を設定する
        /// </summary>
        /// <param name="charaId">キャラID</param>
        /// <param name="beforeLevel">絆進化前</param>
        /// <param name="afterLevel">絆進化後</param>
        public void SetParam(int charaId, int beforeLevel, int afterLevel)
        {
            // Stats are read at both levels for the same character ID, so each row gets a before
            // and an after value; e.g. levels 3 to 5 give the level row 3 and 5.
            int beforeAtk = Common.CharaParamUtility.GetAttack(charaId, beforeLevel);
            int beforeDefence = Common.CharaParamUtility.GetEndurance(charaId, beforeLevel);
            int beforeSpeed = Common.CharaParamUtility.GetAgility(charaId, beforeLevel);

            int afterAtk = Common.CharaParamUtility.GetAttack(charaId, afterLevel);
            int afterDefence = Common.CharaParamUtility.GetEndurance(charaId, afterLevel);
            int afterSpeed = Common.CharaParamUtility.GetAgility(charaId, afterLevel);

            _Level.SetParam(beforeLevel, afterLevel);
            _Attack.SetParam(beforeAtk, afterAtk);
            _Defence.SetParam(beforeDefence, afterDefence);
            _Speed.SetParam(beforeSpeed, afterSpeed);
        }

        /// <summary>
        /// 衣装表示（絆なくていいやつ）
        /// </summary>
        /// <param name="in_costumeId"></param>
        /// <param name="in_beforeLevel"></param>
        /// <param name="in_afterLevel"></param>
        public void SetCostumeParam(int in_costumeId, int in_beforeLevel, int in_afterLevel)
        {
            // Costume values come from EnduranceParam and AgilityParam rather than the
            // per-character getters, and _Attack is not set here.
            int before_Defence = Common.CharaParamUtility.EnduranceParam(in_costumeId, in_beforeLevel);
            int before_Speed = Common.CharaParamUtility.AgilityParam(in_costumeId, in_beforeLevel);

            int after_Defence = Common.CharaParamUtility.EnduranceParam(in_costumeId, in_afterLevel);
            int after_Speed = Common.CharaParamUtility.AgilityParam(in_costumeId, in_afterLevel);

            _Level.SetParam(in_beforeLevel, in_afterLevel);
            _Defence.SetParam(before_Defence, after_Defence);
            _Speed.SetParam(before_Speed, after_Speed);
        }

		/// <summary>
		/// 武器表示 （絆ないバージョン）
		/// </summary>
		/// <param name="in_weaponId"></param>
		/// <param name="in_beforeLevel"></param>
		/// <param name="in_afterLevel"></param>
		public void SetWeaponParam(int in_weaponId, int in_beforeLevel, int in_afterLevel)
		{
			// Only attack is derived for a weapon; _Defence and _Speed are left as they were.
			int before_Attack = Common.CharaParamUtility.AttackParam(in_weaponId, in_beforeLevel);

			int after_Attack = Common.CharaParamUtility.AttackParam(in_weaponId, in_afterLevel);

			_Level.SetParam(in_beforeLevel, in_afterLevel);
			_Attack.SetParam(before_Attack, after_Attack);
		}
    }
}
