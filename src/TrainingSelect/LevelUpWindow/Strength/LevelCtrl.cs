/*
 * Shows the current level, the maximum level and, when a gain label is assigned, the level
 * increase.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// レベルのカスタムオブジェクト.
    /// </summary>
    public class LevelCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _NowLevel;
        [SerializeField]
        private UILabel _MaxLevel;
        [SerializeField]
        private UILabel _DiffLevel;

        //================================
        // public function.
        //================================
        public void SetParam(int nowLevel, int maxLevel, int diffLevel)
        {
            _NowLevel.text = nowLevel.ToString();
            _MaxLevel.text = maxLevel.ToString();
            // The gain label is optional; when it is unassigned the gain is ignored, so the same
            // component can serve a display without one. A diffLevel of 4 renders as (+4).
            if (_DiffLevel != null) { _DiffLevel.text = "(+" + diffLevel.ToString() + ")"; }
        }
    }
}
