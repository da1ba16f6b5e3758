/*
 * Shows a guard value after an upgrade and a gain the caller has already worked out, in two
 * labels, in the same format as the agility display.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class AfterGardCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Gard;
        [SerializeField]
        private UILabel _GardNum;

        //= = = = = = = = = = = = = = = = = = = =
        public void SetParam(int point, int diffPoint)
        {
            _Gard.text      = point.ToString();
            // diffPoint 5 renders as (+5).
            _GardNum.text   = "(+" + diffPoint + ")";
        }
    }
}
