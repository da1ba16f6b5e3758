/*
 * Lets the player choose how many of an owned item to sell, from 1 up to the owned count, and
 * reports the choice through a callback. Open fills the title, range and unit price from master
 * data, resets both buttons and shows the layout in the common popup with OK and Cancel. While
 * enabled, Update turns plus and minus presses into steps, with auto-repeat that speeds up while
 * held, and the slider sets the count directly; both paths keep the count label, price label and
 * slider in step. OK reports the current count and Cancel reports 0.
 */
using UnityEngine;
using WebClient.Struct;

namespace ItemList
{
    public class ItemSellWindow : MonoBehaviour
    {

        /// <summary>
        /// Per-button press state read by Update: value_ is the step to apply this frame, 0 or 1,
        /// time_ measures the hold, and repeated_ marks that auto-repeat has begun.
        /// </summary>
        class InputData
        {
            public bool press_;
            public float time_;
            public bool repeated_;
            public float repeat_interval_;
            public int repeat_count_;
            public int value_;

            public void OnPress()
            {
                Reset();
                press_ = true;
            }

            public void OnRelease()
            {
                press_ = false;
                value_ = 0;
            }

            /// <summary>
            /// A click counts as one step only if auto-repeat never started during that press.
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
        [SerializeField]
        private UILabel sell_item_value_label_;
        [SerializeField]
        private float repeat_delay_;
        [SerializeField]
        private float repeat_interval_;
        /// <summary>
        /// After this many repeat steps the repeat interval shrinks by
        /// repeat_interval_change_value_ seconds, and it is never lowered below zero.
        /// </summary>
        [SerializeField]
        private int repeat_interval_change_count_;
        [SerializeField]
        private float repeat_interval_change_value_;
        [SerializeField]
        private UIEventTrigger close_button_;
		[SerializeField]
		private Transform window_root_;
		

        //売却アイテムの所持数から選択できるように
        private int sell_count_;        //売却する個数
        private int max_count_;         //売却できるアイテムの最大値
        private int item_value_;        //アイテムの価値

        private InputData plus_ = new InputData();
        private InputData minus_ = new InputData();

        /// <summary>
        /// Set by Open and cleared after its call in OnClose, so each opening reports at most once.
        /// </summary>
        private System.Action<int> callback_;

        private Common.ItemIcon icon_;

        public void Open(WebClient.Struct.Item in_item, System.Action<int> callback)
        {
            enabled = true;
            string name = in_item.id.ToString() + "_" + in_item.type.ToString();
            MasterItemData data = GameSystem.instance.master_data_service.masterItems[name];
            title_label_.text = string.Format(title_format_, data.itemName);
            // The range is set and item_value_ assigned before SetSellCount(1), so the first count
            // is clamped against this item's owned count and the price label uses this item's
            // price.
            SetItemCount(in_item.cnt);
			item_value_ = data.fesCoinValue;
            callback_ = callback;

            // Starts at 1, and the plus and minus state from an earlier opening is cleared so a
            // held button does not carry over.
            SetSellCount(1);
            plus_.Reset();
            minus_.Reset();

            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_data = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            button_data.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, OnOk));
            button_data.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, OnCancel));
			GameSystem.instance.common_popup_window.Open(window_root_, button_data, true, window_size_);
        }

        private void SetItemCount(int in_count)
        {
            max_count_ = in_count;
            max_sell_count_label_.text = max_count_.ToString();
            slider_.min = 1;
            slider_.max = max_count_;
            slider_.UpdateMinMax();
        }

        private void SetSellCount(int in_count)
        {
            SetSellCountWithoutSlider(in_count);
            // sell_count_ is already updated when the slider is written, so the slider's change
            // event reaches OnSliderChange with an equal value and neither replays the sound nor
            // sets the count again.
            slider_.value = sell_count_;
        }

        private void SetSellCountByInput(int in_count)
        {
            // Clamped to 1..max_count_ before comparing, e.g. with 5 owned a request for 6 stays
            // at 5 and plays no sound.
            in_count = Mathf.Clamp(in_count, 1, max_count_);

            if (sell_count_ != in_count)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                SetSellCount(in_count);
            }
        }

        private void SetSellCountWithoutSlider(int in_count)
        {
            sell_count_ = in_count;
            sell_count_label_.text = sell_count_.ToString();
            // The price shown is count times unit price, e.g. 3 items worth 20 each show 60.
            sell_item_value_label_.text = (sell_count_ * item_value_).ToString();
        }

        void Start()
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

        void Update()
        {
            InputDataUpdate(plus_);
            InputDataUpdate(minus_);

            // Plus and minus steps from the same frame cancel out; both are cleared afterwards so
            // each press or repeat tick counts once.
            SetSellCountByInput(sell_count_ + plus_.value_ - minus_.value_);

            plus_.value_ = 0;
            minus_.value_ = 0;
        }

        /// <summary>
        /// Example with repeat_delay_ 0.5, repeat_interval_ 0.2, change count 3 and change value
        /// 0.1: the first automatic step comes 0.5 s into the hold, then one every 0.2 s; after the
        /// third repeat step the interval drops to 0.1 s, and each later group of three steps
        /// lowers it again until it is clamped at 0, where a step is produced every frame.
        /// </summary>
        private void InputDataUpdate(InputData in_input_data)
        {
            if (in_input_data.press_)
            {
                in_input_data.time_ += Time.deltaTime;

                if (!in_input_data.repeated_)
                {
                    // 押した瞬間からrepeat_delay_秒後にリピート開始
                    if (in_input_data.time_ >= repeat_delay_)
                    {
                        in_input_data.time_ = 0.0f;
                        in_input_data.repeated_ = true;
                        in_input_data.repeat_count_ = 1;
                        in_input_data.repeat_interval_ = repeat_interval_;
                        in_input_data.value_ = 1;
                    }
                }
                else
                {
                    // repeat_interval_秒ごとに値を上げる
                    if (in_input_data.time_ >= in_input_data.repeat_interval_)
                    {
                        in_input_data.time_ = 0.0f;
                        in_input_data.value_ = 1;
                        in_input_data.repeat_count_++;

                        if (in_input_data.repeat_count_ >= repeat_interval_change_count_)
                        {
                            // repeat_interval_change_count_回ごとにリピート間隔をrepeat_interval_change_value_秒づつ減らす
                            in_input_data.repeat_count_ = 0;

                            // Once the interval is zero it stays there for the rest of the hold.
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
        }

        private void OnSliderChange()
        {
            int value = slider_.value;
            if (sell_count_ != value)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                // The slider already holds this value, so only the count and labels are updated.
                SetSellCountWithoutSlider(slider_.value);
            }
        }

        private void OnCloseButton()
        {
            GameSystem.instance.common_popup_window.CancelClose();
        }

        private void OnClose()
		{
			// Disabling stops Update from polling the buttons until the next Open.
			enabled = false;
            if (callback_ != null)
            {
                callback_(sell_count_);
            }
            callback_ = null;
		}

        private void OnOk()
        {
			OnClose();
        }

        private void OnCancel()
        {
            // 0 lies outside the range the count otherwise takes, so the callback can tell a
            // cancel from a sale.
            sell_count_ = 0;
            OnClose();
        }
    }
}
