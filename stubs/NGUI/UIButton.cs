// Part of the NGUI stand-in: UIButton, whose onClick list runs when the button is clicked.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The click of a touch (the OnClick message) runs onClick while the button is enabled.
/// </summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string normal_sprite_;

	/// <summary>
	/// Whether the button takes clicks: it is enabled and its collider, if it has one, is enabled.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			var col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			var col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>
	/// The sprite name the button shows; setting it shows it on the button's sprite.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (string.IsNullOrEmpty(normal_sprite_))
			{
				var sprite = GetComponent<UISprite>();
				normal_sprite_ = sprite != null ? sprite.spriteName : null;
			}
			return normal_sprite_;
		}
		set
		{
			normal_sprite_ = value;
			var sprite = GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
