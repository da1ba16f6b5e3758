/*
 * Shows a point value before and after a change, and the difference between them.
 */
using UnityEngine;

/*
使用する強化ポイントの入力と、振り分けるパラメータを選択での
必要ポイントの表示
*/
namespace TrainingSelect_PowerUp
{
    public class EmblemLabelCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _BeforeLabel;
        [SerializeField]
        UILabel _AfterLabel;
        [SerializeField]
        UILabel _DiffLabel;

        public void SetParam(int before, int after)
        {
            _BeforeLabel.text = before.ToString();
            _AfterLabel.text = after.ToString();
            // The difference has no plus sign: 3 to 5 shows (2), and 5 to 3 shows (-2).
            _DiffLabel.text = "(" + (after - before).ToString() + ")";
        }

    }
}
