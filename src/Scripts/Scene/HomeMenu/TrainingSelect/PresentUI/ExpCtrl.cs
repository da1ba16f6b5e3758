/*
 * Shows one integer on a UILabel as text, overwriting whatever the label showed before.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 数値表示
    public class ExpCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _Num;         // 数値

        /// <summary>
        /// 数値を設定し表示する
        /// </summary>
        /// <param name="in_exp"></param>
        public void SetParam(int in_exp)
        {
            // Uses the default integer format, so negative values keep their minus sign.
            _Num.text = in_exp.ToString();
        }
    }
}
