/*
 * Shows the reinforcement points before and after a change, together with the signed difference
 * between them.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 変更後強化ポイント
    /// </summary>
    public class ReinforcePointCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _BeforePoint;
        [SerializeField]
        private UILabel _AfterPoint;
        [SerializeField]
        private UILabel _DownPoint;

        /// <summary>
        /// 変更後強化ポイントのセット
        /// </summary>
        /// <param name="beforePoint"></param>
        /// <param name="afterPoint"></param>
        public void SetParam(int beforePoint, int afterPoint)
        {
            _BeforePoint.text = beforePoint.ToString();
            _AfterPoint.text = afterPoint.ToString();
            // Unlike the stat gains, no plus sign is added: spending 30 of 100 (after 70) renders
            // as (-30), and an increase of 5 renders as (5).
            _DownPoint.text = "(" + (afterPoint - beforePoint).ToString() + ")";
        }
    }
}
