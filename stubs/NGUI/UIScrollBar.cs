// Part of the NGUI stand-in: UIScrollBar, a slider whose thumb shows what part of a list is seen.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] float bar_size_ = 1f;

	/// <summary>
	/// The size of the thumb (0..1).
	/// </summary>
	public float barSize
	{
		get
		{
			return bar_size_;
		}
		set
		{
			bar_size_ = Mathf.Clamp01(value);
		}
	}
}
