/*
 * Scales the object along one axis using the curve value at timer_, with the other two axes held
 * at 1. Start stores the method for axis_ in update_delegate_ once, so changing axis_ later has no
 * effect.
 */
using UnityEngine;

/// <summary>
/// 指定した軸の大きさを制御するアニメーションのクラス
/// </summary>
public class ScaleAxisAnimation : BaseAnimation
{

	// "軸"のEnum
	private enum Axis
	{
		X,
		Y,
		Z
	}

	[SerializeField] private Axis axis_;

	private Vector3 base_scale_;

	private UpdateDelegate update_delegate_ = null;

	/// スタート時
	protected override void Start()
	{
		base.Start();
		float value = animation_.Evaluate(0);
		// The object starts at a uniform scale; the first Update replaces this with the
		// single-axis form.
		transform_.localScale = new Vector3(value, value, value);

		switch (axis_)
		{
			case Axis.X:
			update_delegate_ = AxisX;
			break;

			case Axis.Y:
			update_delegate_ = AxisY;
			break;

			case Axis.Z:
			update_delegate_ = AxisZ;
			break;
		}
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	protected override void Update()
	{
		base.Update();

		float value = animation_.Evaluate(timer_);
		// update_delegate_ is assigned in Start, so Update depends on Start having run.
		update_delegate_(value);
	}


	private void AxisX(float in_param)
	{
		transform_.localScale = new Vector3(in_param, 1, 1);
	}

	private void AxisY(float in_param)
	{
		transform_.localScale = new Vector3(1, in_param, 1);
	}

	private void AxisZ(float in_param)
	{
		transform_.localScale = new Vector3(1, 1, in_param);
	}

}
