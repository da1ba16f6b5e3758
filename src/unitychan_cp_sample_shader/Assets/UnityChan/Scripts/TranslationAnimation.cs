/*
 * Offsets the local position along one axis by the curve value at timer_ times scale_, measured
 * from base_position_. Start records base_position_ from the starting local position. The axis is
 * read again every Update, so set_axis takes effect on the next frame. The other two coordinates
 * keep their current values.
 */
using UnityEngine;


/// <summary>
/// 移動させるアニメーションのクラス
/// </summary>
public class TranslationAnimation : BaseAnimation
{
    // "軸"のEnum
	public enum Axis
	{
		X,
		Y,
		Z
	}

    //--------------------------------------
    // PUBLIC_VARIABLE
    //--------------------------------------

	// スケール値
	[SerializeField] private float       scale_ = 100;
	// 移動軸
	[SerializeField] private Axis axis_;

    //--------------------------------------
    // PRIVATE_VARIABLE
    //--------------------------------------

	private UpdateDelegate update_delegate_;
	/// <summary>
	/// Reference point for the offset; setting it moves the object only on the next Update.
	/// </summary>
	private Vector3 base_position_;

    //--------------------------------------
    // PROPARTY
    //--------------------------------------

	public Vector3 base_position
	{ 	get { return base_position_; }
		set { base_position_ = value; }
	}

	public Axis set_axis
	{ 	get { return axis_; } 
        set { axis_ = value; }
	}

	public  float set_scale
	{
		get { return scale_; }
		set { scale_ = value; }
	}

	/// <summary>
	/// スタート時
	/// </summary>
	protected override void Start ()
	{
		base.Start();

		// Recorded before any Update has run, so it is the position before any offset.
		base_position_ = transform_.localPosition;
	}
	
	/// <summary>
	/// アニメーション
	/// </summary>
	protected override void Update()
	{
		base.Update();
		AxisChange();

		float value = animation_.Evaluate( timer_ );
		// Example: a curve value of 0.5 with scale_ 100 on axis Y sets local y to the base y plus
		// 50.
		update_delegate_(value*scale_);
	}

	void AxisChange()
	{
		switch(axis_)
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

	private void AxisX(float in_param)
	{
		// Only the chosen axis is overwritten, so after switching axis the previous axis keeps its
		// last offset.
		transform_.localPosition = new Vector3(base_position_.x+in_param,transform_.localPosition.y,transform_.localPosition.z);
	}

	private void AxisY(float in_param)
	{
		transform_.localPosition = new Vector3(transform_.localPosition.x, base_position_.y+in_param, transform_.localPosition.z);
	}

	private void AxisZ(float in_param)
	{
		transform_.localPosition = new Vector3(transform_.localPosition.x, transform_.localPosition.y, base_position_.z+in_param);
	}
}
