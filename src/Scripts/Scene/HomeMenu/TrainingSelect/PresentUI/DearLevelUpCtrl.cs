/*
 * Handles one before/after row: writes both values as text and, if a diff label is assigned, the
 * change between them.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 絆演出で作るやつ
    public class DearLevelUpCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _BeforeLabel;  // 変化前
        [SerializeField] UILabel _AfterLabel;   // 変化後
        [SerializeField] UILabel _DiffLabel;    // 差分

        /// <summary>
        /// 変化前・後の値をいれる
        /// </summary>
        /// <param name="before">変化前の値</param>
        /// <param name="after">変化後の値</param>
        public void SetParam(int before, int after)
        {
            _BeforeLabel.text = before.ToString();
            _AfterLabel.text = after.ToString();
            if (_DiffLabel != null)
            {
                // The label gets "(" followed by after minus before; e.g. 12 to 15 gives "(3", and
                // a drop gives a negative number.
                _DiffLabel.text = "(" + (after - before);
            }
        }
    }
}
