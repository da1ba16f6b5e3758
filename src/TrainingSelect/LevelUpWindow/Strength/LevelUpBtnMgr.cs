/*
 * Sets up the level-up cost buttons and records which cost the player picked. SetParam stores the
 * level and point state, resets the choice to -1, and enables the one-level button only if
 * isActive allows it. A click on that button copies its cost into UsePoint through onClickBtnOne.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    public class LevelUpBtnMgr : MonoBehaviour
    {
        [SerializeField]
        private LevelUpBtnCtrl _One;
        [SerializeField]
        private LevelUpBtnCtrl _Five;
        [SerializeField]
        private LevelUpBtnCtrl _Max;
        /// <summary>
        /// -1 means no button has been pressed since the last SetParam.
        /// </summary>
        private int _UsePoint = -1;
        private int maxLevel;
        private int myLevel;
        private int myPoint;

        //================================
        // public function
        //================================
        public int UsePoint { get { return _UsePoint; } }

        public void SetParam(int in_myLevel, int in_maxLevel, int in_myPoint, int in_point1, int in_point2, int in_point3)
        {
            _UsePoint = -1;
            myPoint = in_myPoint;
            myLevel = in_myLevel;
            maxLevel = in_maxLevel;

            bool flag = false;
            flag = isActive(1, in_point1);
            _One.SetParam(in_point1, flag,onClickBtnOne);
        }

        private bool isActive(int in_upLevel, int in_point)
        {
            // Worked case: level 8 of a maximum of 10 gives a balance of 2, so a one-level raise
            // passes the level checks and a five-level raise fails; at the maximum level the
            // balance is 0 and every raise is refused.
            int balance = maxLevel - myLevel;
            if (balance <= 0) { return false; }
            if (balance < in_upLevel) { return false; }
            // The player must hold at least the cost: 30 points against a cost of 30 passes, and
            // 29 fails.
            if (myPoint < in_point) { return false; }
            return true;
        }

        private void onClickBtnOne()
        {
            // Reads the cost that the button stored just before it called this method.
            _UsePoint = _One.UsePoint;
        }

        private void onClickBtnFive()
        {
            _UsePoint = _Five.UsePoint;
        }

        private void onClickBtnMax()
        {
            _UsePoint = _Max.UsePoint;
        }
    }
}
