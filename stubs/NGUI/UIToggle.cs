// Part of the NGUI stand-in: UIToggle, a check box whose onChange list runs when its value changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A click flips the value.
/// </summary>
public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool value_;

	public bool value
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
	/// Sets the value; when it changes and notify is true, runs onChange.
	/// </summary>
	public void Set(bool state, bool notify)
	{
		if (value_ == state)
		{
			return;
		}
		value_ = state;
		if (notify)
		{
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
