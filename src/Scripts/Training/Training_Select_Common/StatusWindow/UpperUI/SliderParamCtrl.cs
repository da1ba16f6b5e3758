/*
 * Sets a slider to the ratio of current to target experience, so 30 of 120 gives 0.25.
 */
using UnityEngine;

namespace TrainingSelect_Common.StatusWindow.UpperUI
{
    /// <summary>
    /// キャラクターの転生までの進捗度を操作
    /// </summary>
    public class SliderParamCtrl : MonoBehaviour
    {
		[SerializeField]
		private UISlider _Slider = null;


		/// <summary>
		/// 経験値セット
		/// </summary>
		public void SetParam( int in_nowExp, int in_afterExp )
		{
            //試合経験値が0になった際の処理
            if( in_afterExp == 0 )
            {
                // A zero target would divide by zero. It is replaced by the current value, which
                // fills the slider to 1.0, or by 1 when both are zero, which leaves it at 0.0.
                if( in_nowExp != 0 )
                {
                    in_afterExp = in_nowExp;
                }
                else
                {
                    in_afterExp = 1;
                }
            }

			//現在の経験値、レベル上昇後の経験値の分数でセットする
			float value = (float)in_nowExp / (float)in_afterExp;

			_Slider.value = value;	
		}
    }
}
