/*
 * Holds an additive and a multiplicative modifier, defaulting to 0 and 1 so that they change
 * nothing, plus a saved lasting copy of both. Each real change calls the OnChangeBufferValue hook
 * so subclasses can recompute.
 */
namespace Battle.ServerDummy
{
    /// <summary>
    /// 効果対象パラメータのベースクラス
    /// </summary>
    public class BufferTargetParameter
    {
        private int additional_value_ = 0;
        private int lasting_additional_value_ = 0;
        private float multiplication_value_ = 1.0f;
        private float lasting_multiplication_value_ = 1.0f;

        public BufferTargetParameter()
        {
        }

        public int additional_value
        {
            get
            {
                return additional_value_;
            }
            set
            {
                if (additional_value_ != value)
                {
                    additional_value_ = value;
                    OnChangeBufferValue();
                }
            }
        }

        public float multiplication_value
        {
            get
            {
                return multiplication_value_;
            }
            set
            {
                if (multiplication_value_ != value)
                {
                    multiplication_value_ = value;
                    OnChangeBufferValue();
                }
            }
        }

        /// <summary>
        /// Snapshots the current modifiers without notifying, since the live values do not change.
        /// </summary>
        public void SetLastingValue()
        {
            lasting_additional_value_ = additional_value_;
            lasting_multiplication_value_ = multiplication_value_;
        }

        public void LoadLastingValue()
        {
            // Restores the snapshot and notifies once, only when at least one modifier differs
            // from it.
            if (additional_value_ != lasting_additional_value_ ||
                multiplication_value_ != lasting_multiplication_value_)
            {
                additional_value_ = lasting_additional_value_;
                multiplication_value_ = lasting_multiplication_value_;
                OnChangeBufferValue();
            }
        }

        /// <summary>
        /// Empty by default; the setters and LoadLastingValue call it after the fields are updated.
        /// </summary>
        protected virtual void OnChangeBufferValue()
        {
        }
    }
}
