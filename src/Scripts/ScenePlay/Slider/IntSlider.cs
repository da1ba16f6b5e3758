/*
 * Maps a UIProgressBar's 0..1 value onto an integer between min and max, and raises on_change
 * whenever that integer changes. While the bar is dragged the integer follows without moving the
 * bar; when the drag ends the bar snaps to the chosen step.
 */
using UnityEngine;

public class IntSlider : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar bar_;

    private int min_;
    private int max_;
    private int value_;

    public event System.Action on_change;

    public int value
    {
        get { return value_; }
        set { SetValue(value); }
    }

    public int min
    {
        get { return min_; }
        set { min_ = value; }
    }

    public int max
    {
        get { return max_; }
        set { max_ = value; }
    }

    public void UpdateMinMax()
    {
        UIScrollBar scroll_bar = bar_ as UIScrollBar;
        if (scroll_bar != null)
        {
            int range = max_ - min_;
            // The bar handle covers one step of the range, e.g. min 1 and max 10 give a range of 9
            // and a size of 0.1; an empty range fills the whole bar.
            float bar_size = range <= 0 ? 1.0f : 1.0f / (1 + range);
            scroll_bar.barSize = bar_size;
        }
    }

    void Start()
    {
        EventDelegate.Add(bar_.onChange, OnSliderChange);
        bar_.onDragFinished += OnSliderDragFinished;
    }

    private void SetValue(int value)
    {
        SetValueWithoutSlider(value);
        SetSliderValue(value_);
    }

    private void SetValueWithoutSlider(int value)
    {
        value = Mathf.Clamp(value, min_, max_);

        if (value_ != value)
        {
            value_ = value;

            if (on_change != null)
            {
                on_change();
            }
        }
    }

    private int GetSliderValue()
    {
        int range = max_ - min_;
        // E.g. min 1, max 10 and a bar at 0.52 give 1 + round(4.68) = 6; with no range the result
        // is min.
        return min_ + (range <= 0 ? 0 : Mathf.RoundToInt(bar_.value * range));
    }

    private void SetSliderValue(int value)
    {
        value -= min_;
        int range = max_ - min_;
        bar_.value = range <= 0 ? 0.0f : (float)value / range;
    }

    private void OnSliderChange()
    {
        SetValueWithoutSlider(GetSliderValue());
    }

    private void OnSliderDragFinished()
    {
        SetValue(GetSliderValue());
    }
}
