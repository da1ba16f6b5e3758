// Stand-in for LeanTween's LTDescr (old 2.x form, onComplete is a settable field): one tween and its setters.
using UnityEngine;

public class LTDescr
{
	internal enum Kind
	{
		Value,
		ValueColor,
		Move,
		MoveLocal,
		MoveLocalY,
		Scale,
		RotateLocal,
		DelayedCall,
	}

	internal enum Loop
	{
		Once,
		Clamp,
		PingPong,
	}

	/// <summary>
	/// 終わったときに呼ばれる
	/// </summary>
	public System.Action onComplete;

	public int id;
	public int uniqueId;
	public float passed;
	public float time;

	internal Kind kind_;
	internal GameObject target_;
	internal bool has_target_;
	internal Vector3 from_;
	internal Vector3 to_;
	internal Color from_color_;
	internal Color to_color_;
	internal bool from_set_;
	internal bool started_;
	internal float delay_;
	internal LeanTweenType ease_ = LeanTweenType.linear;
	internal Loop loop_ = Loop.Once;
	internal int loop_count_;
	internal bool reverse_;
	internal bool paused_;
	internal System.Action<float> on_float_;
	internal System.Action<Color> on_color_;
	internal System.Action<float> on_update_;

	public LTDescr setOnComplete(System.Action on_complete)
	{
		onComplete = on_complete;
		return this;
	}

	public LTDescr setOnUpdate(System.Action<float> on_update)
	{
		on_update_ = on_update;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		delay_ = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		ease_ = ease;
		return this;
	}

	public LTDescr setFrom(Vector3 from)
	{
		from_ = from;
		from_set_ = true;
		return this;
	}

	public LTDescr setLoopCount(int loop_count)
	{
		loop_count_ = loop_count;
		return this;
	}

	public LTDescr setLoopOnce()
	{
		loop_ = Loop.Once;
		loop_count_ = 0;
		return this;
	}

	public LTDescr setLoopClamp()
	{
		loop_ = Loop.Clamp;
		if (loop_count_ == 0)
		{
			loop_count_ = -1;
		}
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		loop_ = Loop.PingPong;
		if (loop_count_ == 0)
		{
			loop_count_ = -1;
		}
		return this;
	}

	public LTDescr pause()
	{
		paused_ = true;
		return this;
	}

	/// <summary>
	/// 1フレーム進める。終わったら true
	/// </summary>
	internal bool Step(float delta_time)
	{
		if (paused_)
		{
			return false;
		}
		if (delay_ > 0f)
		{
			delay_ -= delta_time;
			if (delay_ > 0f)
			{
				return false;
			}
			delta_time = -delay_;
			delay_ = 0f;
		}
		if (!started_)
		{
			Begin();
		}
		passed += delta_time;
		bool end = passed > time;
		float ratio = (time <= 0f || end) ? 1f : passed / time;
		Apply(Ease(reverse_ ? 1f - ratio : ratio));
		if (!end)
		{
			return false;
		}
		if (loop_ == Loop.Once || loop_count_ == 1)
		{
			return true;
		}
		if (loop_count_ > 1)
		{
			loop_count_--;
		}
		passed = 0f;
		if (loop_ == Loop.PingPong)
		{
			reverse_ = !reverse_;
		}
		return false;
	}

	private void Begin()
	{
		started_ = true;
		if (from_set_ || !has_target_)
		{
			return;
		}
		Transform trans = target_.transform;
		switch (kind_)
		{
		case Kind.Move:
			from_ = trans.position;
			break;
		case Kind.MoveLocal:
			from_ = trans.localPosition;
			break;
		case Kind.MoveLocalY:
			from_ = new Vector3(0f, trans.localPosition.y, 0f);
			break;
		case Kind.Scale:
			from_ = trans.localScale;
			break;
		case Kind.RotateLocal:
			from_ = trans.localEulerAngles;
			break;
		}
	}

	private void Apply(float t)
	{
		Vector3 v = new Vector3(from_.x + (to_.x - from_.x) * t, from_.y + (to_.y - from_.y) * t, from_.z + (to_.z - from_.z) * t);
		switch (kind_)
		{
		case Kind.Value:
			if (on_float_ != null)
			{
				on_float_(v.x);
			}
			if (on_update_ != null)
			{
				on_update_(v.x);
			}
			break;
		case Kind.ValueColor:
			on_color_(new Color(from_color_.r + (to_color_.r - from_color_.r) * t, from_color_.g + (to_color_.g - from_color_.g) * t, from_color_.b + (to_color_.b - from_color_.b) * t, from_color_.a + (to_color_.a - from_color_.a) * t));
			break;
		case Kind.Move:
			target_.transform.position = v;
			break;
		case Kind.MoveLocal:
			target_.transform.localPosition = v;
			break;
		case Kind.MoveLocalY:
			Vector3 position = target_.transform.localPosition;
			target_.transform.localPosition = new Vector3(position.x, v.y, position.z);
			break;
		case Kind.Scale:
			target_.transform.localScale = v;
			break;
		case Kind.RotateLocal:
			target_.transform.localEulerAngles = v;
			break;
		}
	}

	/// <summary>
	/// Only easeInOutQuad, easeInBack and easeInCirc are shaped here; every other LeanTweenType,
	/// such as easeOutQuad or easeOutBounce, runs linear in this stub. LeanTween applies each ease
	/// type's own curve.
	/// </summary>
	private float Ease(float t)
	{
		switch (ease_)
		{
		case LeanTweenType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case LeanTweenType.easeInBack:
			return t * t * (2.70158f * t - 1.70158f);
		case LeanTweenType.easeInCirc:
			return 1f - (float)System.Math.Sqrt(1f - t * t);
		}
		return t;
	}
}
