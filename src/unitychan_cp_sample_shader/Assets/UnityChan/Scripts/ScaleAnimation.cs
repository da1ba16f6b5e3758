/*
 * Sets a uniform local scale to the curve value at timer_ times size_, so the base timer drives
 * the scale. reset and resetEnd rerun the base Start, stop updating and snap the scale to the
 * curve's first or last key.
 */
using UnityEngine;

/// <summary>
/// 大きさを制御する
/// </summary>
public class ScaleAnimation : BaseAnimation 
{
	[SerializeField]
	private float   size_ = 1.0f;
	
	/// <summary>
	/// 開始位置で初期化する
	/// </summary>
	public void reset()
	{
		// base.Start caches transform_ and may call play when auto_play_ is set, but enabled and
		// timer_ are overwritten right after.
		base.Start ();
		enabled = false;
		timer_ = start_time;
		float value = animation_.Evaluate(start_time)* size_;
		transform_.localScale = new Vector3(value,value,value);
	}

	public void resetEnd()
	{
		base.Start ();
		enabled = false;
		timer_ = end_time;
		float value = animation_.Evaluate(end_time)* size_;
		transform_.localScale = new Vector3(value,value,value);
	}

	/// <summary>
	/// スタート時
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		// Evaluated at time 0, which matches the first key only when the curve starts at 0.
		float value = animation_.Evaluate(0)* size_;
		transform_.localScale = new Vector3(value,value,value);
	}
	
	/// <summary>
	/// アニメーション
	/// </summary>
	protected override void Update ()
	{
		base.Update();

		float value = animation_.Evaluate( timer_ )* size_;
		transform_.localScale = new Vector3(value,value,value);
	}
}
