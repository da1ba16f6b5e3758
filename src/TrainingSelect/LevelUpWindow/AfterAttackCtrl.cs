/*
 * Shows an attack value after an upgrade and its gain over a base value, working out the gain
 * itself from the two arguments.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 変更後武装のパラメータを表示する攻撃力
    /// </summary>
    public class AfterAttackCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _attack;
        [SerializeField]
        private UILabel _attackNum;

        /// <summary>
        /// パラメータをセットする
        /// </summary>
        /// <param name="attack"></param>
        /// <param name="baseAttack"></param>
        public void SetParam(int attack, int baseAttack)
        {
            _attack.text = attack.ToString();
            // The gain is attack minus baseAttack, so attack 120 with baseAttack 100 renders as
            // (+20).
            _attackNum.text = "(+" + (attack - baseAttack) + ")";
        }
    }
}
