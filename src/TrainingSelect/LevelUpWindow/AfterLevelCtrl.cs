/*
 * Shows the level after an upgrade, its maximum, and the number of levels gained over a base level
 * the caller passes in.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 変更後武装のパラメータを表示するレベル
    /// </summary>
    public class AfterLevelCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _AfterLevel;
        [SerializeField]
        private UILabel _AfterLevelMax;
        [SerializeField]
        private UILabel _AfterLevelUpNum;

        /// <summary>
        /// パラメータのセット
        /// </summary>
        /// <param name="level"></param>
        /// <param name="maxLevel"></param>
        public void SetParam(int level, int maxLevel, int baseLevel)
        {
            _AfterLevel.text = level.ToString();
            _AfterLevelMax.text = maxLevel.ToString();
            // The gain is worked out here: level 12 over baseLevel 10 renders as (+2), so
            // baseLevel must be the level before the upgrade for the gain to be right.
            _AfterLevelUpNum.text = "(+" + ( level - baseLevel ) + ")";
        }
    }
}
