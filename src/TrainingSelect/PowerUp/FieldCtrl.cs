/*
 * Lets the player pick a whole number from 1 up to a maximum, using a slider, two buttons that
 * jump to either end, and a label that shows the choice. Initialize must run first. After that,
 * each frame Update handles button presses, recomputes the number from the slider and clamps it.
 */
using UnityEngine;

/*
FieldCtrl
input用にfieldとsliderを載せます
*/
namespace TrainingSelect_PowerUp
{
    public class FieldCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _NumLabel;
        [SerializeField]
        NumBaseCtrl _MinNumBase;
        [SerializeField]
        NumBaseCtrl _MaxNumBase;
        [SerializeField]
        SliderCtrl _Slider;

        int _maxNum;
        int _nowNum;

        public int NowNum{
            get{return _nowNum;}
        }

        public void Initialize( int maxNum)
        {
            _nowNum = 1;
            _maxNum = maxNum;
            _NumLabel.text = "1";
            _Slider.MinValue();
            _MaxNumBase.SetParam(maxNum);
            _MinNumBase.SetParam(1);
        }

        void Update()
        {
            //最小値を選んだ
            if (_MinNumBase.isPush == true)
            {
                _nowNum = 1;
                // Moving the slider to an end makes the recomputation below give the same bound,
                // because that recomputation overwrites _nowNum.
                _Slider.MinValue();
                _MinNumBase.isPush = false;
            }

            //最大値を選んだ
            if (_MaxNumBase.isPush == true)
            {
                _nowNum = _maxNum;
                _Slider.MaxValue();
                _MaxNumBase.isPush = false;
            }

            //スライダーの値を取得して計算
            _nowNum = (int)(_maxNum * _Slider.GetParam());

            // The slider product is truncated toward zero: with a maximum of 10, a slider value of
            // 0.55 gives 5, and 0.0 gives 0, which this raises to 1.
            if (_nowNum < 1)
            {
                _nowNum = 1;
            }

            if (_nowNum > _maxNum)
            {
                _nowNum = _maxNum;
            }

            _NumLabel.text = _nowNum.ToString();
        }
    }
}
