/*
 * Writes the attack value before an upgrade into one label; the matching gain is shown by the
 * after-side attack control, not here.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 変更前武装のパラメータを表示する攻撃力
    /// </summary>
    public class BeforeAttackCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Num;

        /// <summary>
        /// パラメータをセットする
        /// </summary>
        /// <param name="attack"></param>
        public void SetParam(int attack)
        {
            _Num.text = attack.ToString();
        }
    }
}
