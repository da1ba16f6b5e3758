// Part of the NGUI stand-in: UIButtonColor, which colours a widget after the state of a button.
using UnityEngine;

/// <summary>
/// Gives the widget of the object the colour of the state: normal, hover, pressed or disabled.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	Color default_color_;
	[SerializeField] Color hover_ = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	[SerializeField] Color pressed_ = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	[SerializeField] Color disabled_color_ = Color.grey;
	bool has_default_color_;
	State state_ = State.Normal;

	protected UIWidget widget
	{
		get
		{
			return GetComponent<UIWidget>();
		}
	}

	public State state
	{
		get
		{
			return state_;
		}
	}

	/// <summary>
	/// The colour of the normal state: the widget's own colour until it is set.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			InitDefaultColor();
			return default_color_;
		}
		set
		{
			default_color_ = value;
			has_default_color_ = true;
			ApplyColor(State.Normal);
		}
	}

	public Color hover
	{
		get
		{
			return hover_;
		}
		set
		{
			hover_ = value;
			ApplyColor(State.Hover);
		}
	}

	public Color pressed
	{
		get
		{
			return pressed_;
		}
		set
		{
			pressed_ = value;
			ApplyColor(State.Pressed);
		}
	}

	public Color disabledColor
	{
		get
		{
			return disabled_color_;
		}
		set
		{
			disabled_color_ = value;
			ApplyColor(State.Disabled);
		}
	}

	/// <summary>
	/// Puts the button in a state (instantly: nothing is drawn, so immediate changes nothing).
	/// </summary>
	public virtual void SetState(State state, bool immediate)
	{
		InitDefaultColor();
		state_ = state;
		ApplyColor(state);
	}

	void InitDefaultColor()
	{
		if (!has_default_color_)
		{
			var w = widget;
			default_color_ = w != null ? w.color : Color.white;
			has_default_color_ = true;
		}
	}

	void ApplyColor(State state)
	{
		var w = widget;
		if (state != state_ || w == null)
		{
			return;
		}
		switch (state)
		{
			case State.Normal: w.color = defaultColor; break;
			case State.Hover: w.color = hover_; break;
			case State.Pressed: w.color = pressed_; break;
			case State.Disabled: w.color = disabled_color_; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && state_ != State.Disabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}
}
