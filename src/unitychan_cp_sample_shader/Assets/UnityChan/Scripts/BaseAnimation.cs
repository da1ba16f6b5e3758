/*
 * Base for curve-driven animations: it moves timer_ along an AnimationCurve, forward at
 * play_speed_ or backward at reverse_speed_. At the ends the timer wraps, or with auto_stop_ the
 * component disables itself. Subclasses call base.Update and then evaluate the curve at timer_.
 * Start disables the component and plays only when auto_play_ is set, and isEnd reports the
 * disabled state.
 */
using UnityEngine;

/// <summary>
/// アニメーションのベースになるクラス
/// </summary>
public class BaseAnimation : MonoBehaviour,IAnimation
{
    //--------------------------------------------------
    // :: MEMBER_VARIABLE
    //--------------------------------------------------
	[SerializeField]
	private float play_speed_ = 1.0f;
	[SerializeField]
	private float reverse_speed_    = 3.0f;

	[SerializeField]
	protected AnimationCurve animation_ = null;
	// 終了したら切る
	[SerializeField]
	protected bool auto_stop_ = false;
	/// <summary>
	/// When true the timer uses scaled time, so setting Time.timeScale to 0 pauses the animation;
	/// the time_scale setter can switch to unscaled time.
	/// </summary>
	protected bool time_scale_ = true;

	[SerializeField]
	protected bool auto_play_ = true;

	protected Transform transform_ = null;

	protected float timer_ = 0.0f;

	protected bool reverse_ = false;
	//--------------------------------------------------
	// :: PUBLIC_FUNCTION
	//--------------------------------------------------

	/// <summary>
	/// 通常再生
	/// </summary>
	public virtual void play()
	{
		reverse_ = false;
		enabled = true;
		timer_ = 0.0f;
	}

	/// <summary>
	/// 逆再生
	/// </summary>
	public virtual void reverse()
	{
		reverse_ = true;
		enabled = true;
		// Endを設定する
		timer_ = animation_.keys[animation_.length-1].time;
	}

	//--------------------------------------------------
	// :: PROTECTED_FUNCTION
	//--------------------------------------------------
	/// <summary>
	/// 開始時
	/// </summary>
	protected virtual void Start()
	{
		transform_ = transform;
		enabled = false;
		if (auto_play_ == true) {
			play ();
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update()
	{
		// The curve needs at least one key for this indexing; the end is the last key's time.
		float key_end = animation_.keys[animation_.length-1].time;
		// 通常再生時
		if(reverse_ == false)
		{
			float time = time_scale_ ? Time.deltaTime : Time.unscaledDeltaTime;
			timer_ += time * play_speed_;
			if(auto_stop_)
			{
				if(key_end <= timer_ )
				{
					timer_ = key_end;
					enabled = false;
				}
			}else{
				// Looping forward: past the end, the timer jumps to 0 rather than to the first
				// key's time, and the overshoot is dropped.
				if(key_end < timer_ )
				{
					timer_ = 0;
				}
			}
		}else{
			// 逆再生時
			float time = time_scale_ ? Time.deltaTime : Time.unscaledDeltaTime;
			timer_ -= time * reverse_speed_;
			if(auto_stop_)
			{
				if(timer_ <= 0.0f)
				{
					timer_   = 0.0f;
					enabled = false;
				}
			}else{
				// Looping backward: below 0, the timer jumps to the last key's time.
				if(timer_ < 0)
				{
					timer_ = key_end;
				}
			}
		}
	}

	public bool time_scale{ set{ time_scale_ = value; } }
	protected float timer{ get { return timer_;} }
	protected AnimationCurve animation_curve{ get { return animation_;} }
	protected float start_time{ get { return animation_.keys[0].time;} }
	protected float end_time{ get { return animation_.keys[animation_.length-1].time; } }

    /// <summary>
    /// Also true before play and after Start when auto_play_ is off, since both leave the component
    /// disabled.
    /// </summary>
    public virtual bool isEnd()
    {
        return !enabled;
    } 
}
