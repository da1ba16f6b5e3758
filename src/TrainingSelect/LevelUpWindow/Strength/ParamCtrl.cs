/*
 * Shows a stat value and, if a gain label is assigned, its increase as (+n); without that label
 * the diff argument is ignored.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    public class ParamCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Num;
        [SerializeField]
        private UILabel _Diff;

        //==========================
        //==========================
        public void SetParam(int num, int diff)
        {
            _Num.text = num.ToString();
            if (_Diff != null) { _Diff.text = "(+" + diff.ToString() + ")"; }
        }
    }
}
