/*
 * Lets the player pick how many units of a market item to exchange, from 1 up to a given maximum,
 * inside the shared popup window. The count changes through the slider or through plus and minus
 * buttons. Each button steps once per click and auto-repeats while held, getting faster the longer
 * it is held. Every change updates the count label and the material point window, which shows the
 * per-unit costs multiplied by the count. Open must be called first: it enables the component so
 * Update polls the buttons, and OK or Cancel disables it again and reports the chosen count, or 0
 * on cancel, through the callback.
 */
using UnityEngine;
using System;


namespace Trade
{
    public class ItemTradeWindow : MonoBehaviour
    {
        [SerializeField]
        private Vector2 window_size_;
        [SerializeField]
        private UILabel title_label_;
        [SerializeField, TextArea]
        private string title_format_;
        [SerializeField]
        private UILabel sell_count_label_;
        [SerializeField]
        private UILabel min_sell_count_label_;
        [SerializeField]
        private UILabel max_sell_count_label_;
        [SerializeField]
        private UIEventTrigger plus_button_;
        [SerializeField]
        private UIEventTrigger minus_button_;
        [SerializeField]
        private IntSlider slider_;
        /// <summary>
        /// Hold timing: repeat_delay_ seconds pass before the first repeat step, and steps then
        /// come every repeat_interval_ seconds. After every repeat_interval_change_count_ steps,
        /// the interval drops by repeat_interval_change_value_, never below zero.
        /// </summary>
        [SerializeField]
        private float repeat_delay_;
        [SerializeField]
        private float repeat_interval_;
        [SerializeField]
        private int repeat_interval_change_count_;
        [SerializeField]
        private float repeat_interval_change_value_;
        [SerializeField]
        private UIEventTrigger close_button_;
        [SerializeField]
        private Transform window_root_;
        [SerializeField]
        private MaterialPointWindow material_point_window_;


        /// <summary>
        /// Current choice, kept within 1..max_count_ while the window is open; only cancel sets it
        /// to 0, so the callback can tell a cancel apart.
        /// </summary>
        private int sell_count_;
        private int max_count_;
        /// <summary>
        /// Per-unit costs of the two base materials, multiplied by sell_count_ for the point
        /// display.
        /// </summary>
        private int item_value_a_;
        private int item_value_b_;

        // work
        private Common.ItemIcon icon_;
        /// <summary>
        /// Receives the final count; it is cleared on close so a second close reports nothing.
        /// </summary>
        private Action<int> callback_;

        /// <summary>
        /// Separate hold state per button; Update turns each button's value_ into a +1 or -1 step.
        /// </summary>
        private InputData plus_ = new InputData();
        private InputData minus_ = new InputData();

        public MaterialPointWindow material_point_window { get { return material_point_window_; } }

        /// <summary>
        /// Order matters. The maximum is set before SetSellCount(1), so the slider range is 1..max
        /// when its value is written. The costs are stored before SetSellCount, so the first cost
        /// display uses this item. Both input states are reset so a hold left over from an earlier
        /// opening does not keep stepping.
        /// </summary>
        public void Open(TradeAPIData.MarketItem in_data, int in_max_count, Action<int> callback)
        {
            // Turns Update back on after OnClose disabled it.
            enabled = true;

            // Set Data
            string item_name = TradeUtility.GetItemName(in_data.targetItem, true);
            title_label_.text = string.Format(title_format_, item_name);
            SetItemCount(in_max_count);
            item_value_a_ = in_data.baseItemA.cnt;
            item_value_b_ = in_data.baseItemB.cnt;

            callback_ = callback;

            SetSellCount(1);
            plus_.Reset();
            minus_.Reset();

            // Window
            var buttons = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, OnOk));
            buttons.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, OnCancel));
            // OK and Cancel are routed to OnOk and OnCancel, which both end in OnClose.
            GameSystem.instance.common_popup_window.Open(window_root_, buttons, true, window_size_);
        }

        /// <summary>
        /// The slider minimum is always 1, so an in_count of 1 leaves a single selectable value.
        /// </summary>
        private void SetItemCount(int in_count)
        {
            max_count_ = in_count;
            max_sell_count_label_.text = max_count_.ToString();
            slider_.min = 1;
            slider_.max = max_count_;
            slider_.UpdateMinMax();
        }

        /// <summary>
        /// Also writes the count to the slider; used for changes that did not come from the slider.
        /// </summary>
        private void SetSellCount(int in_count)
        {
            SetSellCountWithoutSlider(in_count);
            slider_.value = sell_count_;
        }

        /// <summary>
        /// Clamps button input to 1..max_count_ and plays the select sound only on a real change.
        /// Example: with max 10 and count 10, a plus step gives 11, which clamps to 10, so nothing
        /// happens.
        /// </summary>
        private void SetSellCountByInput(int in_count)
        {
            in_count = Mathf.Clamp(in_count, 1, max_count_);
            if (sell_count_ != in_count)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                SetSellCount(in_count);
            }
        }

        /// <summary>
        /// Updates the label and costs without touching the slider, so a value that came from the
        /// slider is not written back to it. With costs 50 and 20, a count of 3 shows 150 and 60.
        /// </summary>
        private void SetSellCountWithoutSlider(int in_count)
        {
            sell_count_ = in_count;
            sell_count_label_.text = sell_count_.ToString();
            material_point_window_.SetPoint(sell_count_ * item_value_a_, sell_count_ * item_value_b_);
        }


        /// <summary>
        /// Handlers are attached once here, so Open can run many times without adding duplicates.
        /// </summary>
        private void Start()
        {
            SetInputDataEventDelegate(plus_button_, plus_);
            SetInputDataEventDelegate(minus_button_, minus_);
            slider_.on_change += OnSliderChange;
            EventDelegate.Add(close_button_.onClick, OnCloseButton);
        }

        private void SetInputDataEventDelegate(UIEventTrigger event_trigger, InputData data)
        {
            EventDelegate.Add(event_trigger.onPress, data.OnPress);
            EventDelegate.Add(event_trigger.onRelease, data.OnRelease);
            EventDelegate.Add(event_trigger.onClick, data.OnClick);
        }

        /// <summary>
        /// Each frame the two buttons' pending steps are netted, so a plus and a minus in the same
        /// frame cancel out. The values are cleared afterwards so a click or repeat tick is applied
        /// only once.
        /// </summary>
        private void Update()
        {
            InputDataUpdate(plus_);
            InputDataUpdate(minus_);

            SetSellCountByInput(sell_count_ + plus_.value_ - minus_.value_);

            plus_.value_ = 0;
            minus_.value_ = 0;
        }

        /// <summary>
        /// Drives auto-repeat for a held button. Example with delay 0.5, interval 0.2, change count
        /// 5 and change value 0.05: after 0.5 s the first step fires and repeat_count_ becomes 1,
        /// then a step follows every 0.2 s. On the step that brings the count to 5, it resets to 0
        /// and the interval becomes 0.15, then later 0.10, and so on. At an interval of 0 a step
        /// fires every frame.
        /// </summary>
        private void InputDataUpdate(InputData in_input_data)
        {
            if (in_input_data.press_)
            {
                in_input_data.time_ += Time.deltaTime;

                if (!in_input_data.repeated_)
                {
                    if (in_input_data.time_ >= repeat_delay_)
                    {
                        // Time restarts at each step, so intervals are measured from the last step
                        // rather than from the press.
                        in_input_data.time_ = 0.0f;
                        in_input_data.repeated_ = true;
                        in_input_data.repeat_count_ = 1;
                        in_input_data.repeat_interval_ = repeat_interval_;
                        in_input_data.value_ = 1;
                    }
                }
                else if (in_input_data.time_ >= in_input_data.repeat_interval_)
                {
                    in_input_data.time_ = 0.0f;
                    in_input_data.value_ = 1;
                    in_input_data.repeat_count_++;
                    if (in_input_data.repeat_count_ >= repeat_interval_change_count_)
                    {
                        in_input_data.repeat_count_ = 0;
                        // Once the interval reaches 0 it stays there, because the clamp keeps it
                        // from going negative.
                        if (in_input_data.repeat_interval_ > 0.0f)
                        {
                            in_input_data.repeat_interval_ -= repeat_interval_change_value_;
                            if (in_input_data.repeat_interval_ < 0.0f)
                            {
                                in_input_data.repeat_interval_ = 0.0f;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slider moves go through SetSellCountWithoutSlider, skipping the write-back to the
        /// slider; the sound plays only when the count actually changes.
        /// </summary>
        private void OnSliderChange()
        {
            int val = slider_.value;
            if (sell_count_ != val)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                SetSellCountWithoutSlider(slider_.value);
            }
        }

        private void OnCloseButton()
        {
            GameSystem.instance.common_popup_window.CancelClose();
        }

        /// <summary>
        /// Disabling the component stops Update from polling the buttons before the result is
        /// reported.
        /// </summary>
        private void OnClose()
        {
            enabled = false;
            if (null != callback_)
            {
                callback_(sell_count_);
            }
            callback_ = null;
        }

        private void OnOk()
        {
            OnClose();
        }

        /// <summary>
        /// A count of 0 tells the caller the trade was cancelled.
        /// </summary>
        private void OnCancel()
        {
            sell_count_ = 0;
            OnClose();
        }

        /// <summary>
        /// Per-button hold state, fed by the button's press, release and click events and read by
        /// InputDataUpdate.
        /// </summary>
        private class InputData
        {
            public bool press_;
            public float time_;
            public bool repeated_;
            public float repeat_interval_;
            public int repeat_count_;
            public int value_;

            /// <summary>
            /// Reset clears the time and repeat state from any earlier hold before the new one
            /// starts.
            /// </summary>
            public void OnPress()
            {
                Reset();
                press_ = true;
            }

            /// <summary>
            /// Clearing value_ drops any step that Update has not applied yet.
            /// </summary>
            public void OnRelease()
            {
                press_ = false;
                value_ = 0;
            }

            /// <summary>
            /// A click adds a step only if the hold never started repeating, so a long press is not
            /// counted one extra time on release.
            /// </summary>
            public void OnClick()
            {
                if (!repeated_)
                {
                    value_ = 1;
                }
            }

            public void Reset()
            {
                press_ = false;
                time_ = 0.0f;
                repeated_ = false;
                repeat_interval_ = 0.0f;
                repeat_count_ = 0;
                value_ = 0;
            }
        }
    }
}
