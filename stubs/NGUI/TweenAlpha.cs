// Part of the NGUI stand-in: TweenAlpha, a tween of the alpha of the widget or panel of its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float value_ = 1f;

	/// <summary>
	/// The alpha of the object's widget or panel.
	/// </summary>
	public float value
	{
		get
		{
			var rect = GetComponent<UIRect>();
			return rect != null ? rect.alpha : value_;
		}
		set
		{
			value_ = value;
			var rect = GetComponent<UIRect>();
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
