/*
 * Shows a remaining-experience amount with a trailing ▲, always in one fixed colour with red 1,
 * green 0 and blue 171/255, so 30 is shown as 30▲.
 */
using UnityEngine;

namespace TrainingSelect_Common.StatusWindow.UpperUI
{
	/// <summary>
	/// UpperUI用の余剰経験値ラベルを操作
	/// </summary>
    public class RemainingExpCtrl : MonoBehaviour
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

		
		public void SetParam( int in_exp )
		{
			_ExpLabel.text = in_exp + "▲";
			_ExpLabel.color = new Color( 1, 0, 171.0f / 255.0f );
		}
        
    }
}
