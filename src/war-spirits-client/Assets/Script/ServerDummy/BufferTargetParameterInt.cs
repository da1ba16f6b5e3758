/*
 * Integer parameter whose value is recomputed as floor(original × multiplier) + addition whenever
 * the original or a modifier changes; for example, 15, 1.5 and 3 give 22 + 3 = 25.
 */
using UnityEngine;

namespace Battle.ServerDummy
{
    /// <summary>
    /// 効果対象の整数値パラメータ
    /// </summary>
    public class BufferTargetParameterInt : BufferTargetParameter
    {
        private int value_ = 0;
        private int original_value_ = 0;

        public BufferTargetParameterInt()
        {
        }

        public int value
        {
            get
            {
                return value_;
            }
        }

        public int original_value
        {
            set
            {
                if (original_value_ != value)
                {
                    original_value_ = value;
                    OnChangeBufferValue();
                }
            }
        }

        protected override void OnChangeBufferValue()
        {
            value_ = original_value_;
            // A multiplier of exactly 1 skips the float multiply and floor, so the original passes
            // through unchanged.
            if (multiplication_value != 1.0f)
            {
                value_ = Mathf.FloorToInt(value_ * multiplication_value);
            }

            value_ += additional_value;
        }
    }
}
