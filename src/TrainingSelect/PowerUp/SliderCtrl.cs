/*
 * Wraps a UI slider whose value runs from 0 to 1, so it can jump to either end or report its
 * position for FieldCtrl to scale.
 */
using UnityEngine;

/*
SliderCtrl
入力された数値を視覚的にわかりやすく表すために使用します
*/
namespace TrainingSelect_PowerUp
{
    public class SliderCtrl : MonoBehaviour
    {
        [SerializeField]
        UISlider _Slider;

        public void MaxValue()
        {
            _Slider.value = 1.0f;
        }

        public void MinValue()
        {
            _Slider.value = 0.0f;
        }

        public float GetParam()
        {
            return _Slider.value;
        }
    }
}
