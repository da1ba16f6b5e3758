/*
 * Drives two ItemExpUpCtrl rows, one for the values before an experience change and one for after.
 * The two setters are independent, so either side can be refreshed alone, and neither computes a
 * difference.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // アイテム系の経験値上昇（レベルなしも）
    public class ItemExpUpMng : MonoBehaviour
    {

        [SerializeField]
        ItemExpUpCtrl _BeforeExp;
        [SerializeField]
        ItemExpUpCtrl _AfterExp;

        /// <summary>
        /// 経験値の変化前
        /// </summary>
        public void SetBeforeParam(int in_level, int in_exp)
        {
            _BeforeExp.SetParam(in_level, in_exp);
        }

        /// <summary>
        /// 経験値の変化後
        /// </summary>
        public void SetAfterParam(int in_level, int in_exp)
        {
            _AfterExp.SetParam(in_level, in_exp);
        }
    }
}
