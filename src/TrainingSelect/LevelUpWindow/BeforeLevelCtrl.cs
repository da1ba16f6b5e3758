/*
 * Shows the level before an upgrade and its maximum as plain numbers; unlike the after-side level
 * control it shows no gain, so it needs no base value.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 変更前武装のパラメータを表示するレベル
    /// </summary>
    public class BeforeLevelCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _BeforeLevel;
        [SerializeField]
        private UILabel _BeforeMaxLevel;

        /// <summary>
        /// パラメータをセットする
        /// </summary>
        /// <param name="level"></param>
        /// <param name="maxLevel"></param>
        public void SetParam(int level, int maxLevel)
        {
            _BeforeLevel.text = level.ToString();
            _BeforeMaxLevel.text = maxLevel.ToString();
        }
    }
}
