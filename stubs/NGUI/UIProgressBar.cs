// Part of the NGUI stand-in: UIProgressBar, a bar showing a value from 0 to 1.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps its value and runs onChange when it changes.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	[SerializeField] float value_ = 1f;

	public float value
	{
		get
		{
			return value_;
		}
		set
		{
			Set(value, true);
		}
	}

	/// <summary>
	/// The alpha of the bar's widgets.
	/// </summary>
	public float alpha
	{
		get
		{
			var w = GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 1f;
		}
		set
		{
			foreach (var w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = value;
			}
		}
	}

	/// <summary>
	/// Sets the value (clamped to 0..1); when it changes and notify is true, runs onChange.
	/// </summary>
	public void Set(float value, bool notify)
	{
		value = Mathf.Clamp01(value);
		if (value_ == value)
		{
			return;
		}
		value_ = value;
		if (notify)
		{
			EventDelegate.Execute(onChange);
		}
	}
}
