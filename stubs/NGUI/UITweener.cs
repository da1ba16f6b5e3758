// Part of the NGUI stand-in: UITweener, the base of the tweens, which run a value from "from" to "to" over the frames of the player loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween runs while it is enabled: after delay seconds its factor goes from 0 to 1 (forward) or 1 to 0 (reverse) in duration seconds,
/// and each frame the subclass puts the value for the factor where it belongs. A Once tween then stops and runs onFinished;
/// a Loop tween starts over; a PingPong tween turns back.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool started_;
	float start_time_;
	float factor_;
	float direction_ = 1f;

	/// <summary>
	/// Where the tween stands, from 0 (from) to 1 (to).
	/// </summary>
	public float tweenFactor
	{
		get
		{
			return factor_;
		}
		set
		{
			factor_ = Mathf.Clamp01(value);
		}
	}

	void Update()
	{
		if (!started_)
		{
			started_ = true;
			start_time_ = Time.time + delay;
		}
		if (Time.time < start_time_)
		{
			return;
		}
		factor_ += duration > 0f ? direction_ * Time.deltaTime / duration : direction_;
		if (style == Style.Loop)
		{
			if (factor_ > 1f || factor_ < 0f)
			{
				factor_ -= Mathf.Floor(factor_);
			}
		}
		else if (style == Style.PingPong)
		{
			if (factor_ > 1f)
			{
				factor_ = 1f - (factor_ - 1f);
				direction_ = -direction_;
			}
			else if (factor_ < 0f)
			{
				factor_ = -factor_;
				direction_ = -direction_;
			}
		}
		if (style == Style.Once && (direction_ > 0f ? factor_ >= 1f : factor_ <= 0f))
		{
			factor_ = Mathf.Clamp01(factor_);
			OnUpdate(factor_, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(factor_, false);
		}
	}

	void OnDisable()
	{
		started_ = false;
	}

	/// <summary>
	/// Plays forward or in reverse from where the tween stands.
	/// </summary>
	public void Play(bool forward)
	{
		direction_ = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Puts the tween back at the start of its direction: 0 forward, 1 in reverse.
	/// </summary>
	public void ResetToBeginning()
	{
		started_ = false;
		factor_ = direction_ < 0f ? 1f : 0f;
		OnUpdate(factor_, false);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		EventDelegate.Remove(onFinished, del);
	}

	/// <summary>
	/// Puts the value for factor (0..1) where it belongs.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
