/*
 * Shows an experience value as plain digits and can show or hide its whole GameObject; UpperUICtrl
 * hides it whenever it shows remaining experience instead.
 */
using UnityEngine;

namespace TrainingSelect_Common.StatusWindow.UpperUI
{
    /// <summary>
    /// レベル横の経験値を操作
    /// </summary>
    public class ExpCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _ExpLabel = null;


        /// <summary>
        /// 表示/非表示切り替え
        /// </summary>
        /// <param name="in_flag"></param>
        public void SetEnable( bool in_flag )
        {
            transform.gameObject.SetActive( in_flag );
        }


        /// <summary>
        /// 経験値ラベルセット
        /// </summary>
        public void SetParam( int in_exp )
        {
            _ExpLabel.text = in_exp.ToString();
        }
        
    }
}
