/*
 * Spins the transform around Z by speed_ degrees each frame, keeping the angle between 0 and 360
 * and leaving the X and Y angles as they are.
 */
using UnityEngine;

/// <summary>
/// Z軸でくるくる回るアニメーションを制御する
/// </summary>
public class RotationAnimationZ : BaseAnimation 
{
	[SerializeField]
	private float   speed_    = 0.01f;

	private float   current_rotate_ = 0.0f;

	/// <summary>
	/// スタート時
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		current_rotate_ = 0;
	}
	
	/// <summary>
	/// アニメーション
	/// </summary>
	protected override void Update ()
	{
        // The step is per frame, not per second; base.Update is not called, so the curve timer,
        // reverse and auto_stop_ have no effect here.
        current_rotate_ += speed_;

		if(current_rotate_ < 0 ) 
		{
			current_rotate_ += 360;
		}

		if(360 < current_rotate_ )
		{
			current_rotate_ -= 360;
		}

		transform_.eulerAngles = new Vector3 (transform_.eulerAngles.x, transform_.eulerAngles.y, current_rotate_);
    }
}
