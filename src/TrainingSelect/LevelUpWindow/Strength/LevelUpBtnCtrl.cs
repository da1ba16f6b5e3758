/*
 * Sets up one level-up cost button: its label shows the point cost, and when the button is enabled
 * a click stores that cost and then runs the caller's callback.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// レベルアップ時に使用するポイントを算出する為の個別のボタンに紐づくカスタムオブジェクト
    /// </summary>
    public class LevelUpBtnCtrl : MonoBehaviour
    {
        [SerializeField]
        private UIButton _BtnCtrl;
        [SerializeField]
        private UILabel _LabelCtrl;

        private int _UsePoint;

        //===========================================
        public int UsePoint { get { return _UsePoint; } }

        //===========================================
        public void SetParam(int in_point, bool in_flag, System.Action in_env)
        {
            // A cost of 50 renders as 50pt.
            _LabelCtrl.text = in_point + "pt";
            _BtnCtrl.isEnabled = in_flag;
            // Returning early leaves onClick as it was; only an enabled button gets a new handler.
            if (in_flag == false) { return; }
            // EventDelegate.Set replaces any earlier onClick delegates, so repeated SetParam calls
            // don't stack handlers; _UsePoint is written before the callback runs, so the callback
            // can read UsePoint.
            EventDelegate.Set(_BtnCtrl.onClick, () =>
            {
                _UsePoint = in_point;
                if (in_env != null) { in_env(); }
            });
        }
    }
}
