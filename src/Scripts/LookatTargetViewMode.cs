/*
 * Orbits, zooms and tilts a camera rig from touch gestures. Start subscribes to a ViewController's
 * drag, pinch and two-finger events. These handlers only set the targets to_root_angle,
 * to_zoom_volume and to_camera_angle. Each Update then eases root_tf_, axis_ and camera_ toward
 * those targets, unless the pointer is over UI. In _isCharaViewMode the root's pitch is kept in
 * current_x_angle and the yaw is clamped; otherwise the pitch is read back from the transform and
 * clamped. Start also records the pose that Reset restores.
 */
using UnityEngine;

public class LookatTargetViewMode : MonoBehaviour
{
	[SerializeField,Header("じっくり見る機能")]
	private bool _isCharaViewMode;

	public bool isCharaViewMode 
	{
		get {return this._isCharaViewMode;} 
		set {this._isCharaViewMode = value;}
	}



	[SerializeField]
	private float ZoomFarMax = 20;

	[SerializeField]
	private float ZoomNearMax = 5;

	[SerializeField]
	public float xRotateMin = -30;

	[SerializeField]
	private float xRotateMax = 50;

	public float XRotateMax 
	{
		get {return xRotateMax;} 
		set {xRotateMax = value;}
	}

	public float zoomFarMax 
	{
		get {return ZoomFarMax;} 
		set {ZoomFarMax = value;}
	}
	public float zoomNearMax 
	{
		get {return ZoomNearMax;} 
		set {ZoomNearMax = value;}
	}

	[SerializeField]
	private float MoveMaxRate = 0.7f;

	[SerializeField,Space(15)]
	private float RotateRate = 0.2f;

	public float rotateRate 
	{
		get {return RotateRate;} 
		set {RotateRate = value;}
	}
	public float zoom_rate = 0.01f;

	[SerializeField,Space(15)]
	private Vector2 CameraEularMin = new Vector2(-6.0f, -5.0f);

	[SerializeField]
	private Vector2 CameraEularMax = new Vector2(6.0f, 5.0f);

	public Vector2 cameraEularMin 
	{
		get {return CameraEularMin;} 
		set {CameraEularMin = value;}
	}

	public Vector2 cameraEularMax 
	{
		get {return CameraEularMax;} 
		set {CameraEularMax = value;}
	}

	[SerializeField,Space(40)]
	private ViewController view_ctrl_;

	[SerializeField]
	private Transform root_tf_;

	[Header("ズーム距離"), SerializeField]
	private float to_zoom_volume;

	[SerializeField,Space(15)]
	protected Transform axis_;

	[SerializeField]
	protected Transform camera_;

	private Vector3 def_angle_;
	private Vector3 def_position_;
	private Quaternion def_axis_rotation_;
	private Vector3 def_axis_position_;
	private Quaternion def_camera_rotation_;

	[SerializeField]
	private float config_speed = 0.5f;

	[SerializeField]
	private float rootMoveSpeed = 1f;

	[Header("キャラクターを軸としたカメラの角度"), SerializeField]
	private Vector2 to_root_angle = Vector2.zero;

	private float current_y_angle;
	private float current_x_angle;

	[Header("カメラ首振りの角度"), SerializeField]
	private Vector2 to_camera_angle = Vector2.zero;
	private float screen_size_ratio = 1f;

	[Space(15), SerializeField]
	private bool UseController = true;

	private float rota_axis_to_x_speed;
	private float rota_axis_to_y_speed;

	private Vector2 camera_angle_move_speed = Vector2.zero;

	void Start()
	{
		// Drag and pinch amounts are scaled by this: a 1280-pixel-wide screen gives 1, and a
		// 2560-pixel one gives 2.
		screen_size_ratio = Screen.width / 1280.0f;

		if(_isCharaViewMode)
		{
		// Only chara view mode keeps its own pitch; the other mode reads pitch from root_tf_ every
		// frame.
		current_x_angle = root_tf_.localEulerAngles.x;
		}

		current_y_angle = root_tf_.localEulerAngles.y;
		// The zoom target starts at the axis' current depth, so nothing moves until a pinch.
		this.to_zoom_volume = this.axis_.localPosition.z;

		if (UseController)
		{
			view_ctrl_.OnDragStart += ViewOnDragStart;
			view_ctrl_.OnDrag += ViewOnDrag;
			view_ctrl_.OnPinchIO += ViewOnPinchIO;
			view_ctrl_.OnDoubleFinger += ViewOnDoubleFinger;
		}

		// Default pose read after any pitch capture above, for Reset to restore.
		this.def_angle_ = root_tf_.localEulerAngles;
		this.def_position_ = root_tf_.localPosition;
		this.def_axis_rotation_ = axis_.localRotation;
		this.def_axis_position_ = axis_.localPosition;
		this.def_camera_rotation_ = camera_.localRotation;
	}


	void Update()
	{
		// Over UI all three easing steps pause, and the targets stay as they are.
		if (UICamera.isOverUI) return;

		UpdateRootAngele();
		UpdateZoom();
		CameraRotationUpdate();
	}



	private void ViewOnDragStart(Vector2 dragStartPosition)
	{
	}




	/// <summary>
	/// Each frame moves a config_speed share of the remaining gap, because the step limit is the
	/// gap times config_speed. Example: with 0.5, a yaw of 0 heading for 40 goes 20, 30, 35 and so
	/// on, frame by frame, not by time.
	/// </summary>
	private void UpdateRootAngele()
	{
		if(_isCharaViewMode)
		{
			this.rota_axis_to_x_speed = Mathf.Abs(current_x_angle - to_root_angle.x) * config_speed;
			
		}
		else
		{
			// DeltaAngle is used because localEulerAngles.x comes back in 0..360: a current 350
			// and a target -10 differ by 0, not by 360.
			this.rota_axis_to_x_speed = Mathf.Abs( Mathf.DeltaAngle(root_tf_.localEulerAngles.x, to_root_angle.x) ) * config_speed;
		}
		this.rota_axis_to_y_speed = Mathf.Abs(current_y_angle - to_root_angle.y) * config_speed;

		this.current_y_angle = Mathf.MoveTowards(current_y_angle, to_root_angle.y, rota_axis_to_y_speed);
		
		if(_isCharaViewMode)
		{
			this.current_x_angle = Mathf.MoveTowards(current_x_angle, to_root_angle.x, rota_axis_to_x_speed);
		}
		if(_isCharaViewMode)
		{
			root_tf_.localEulerAngles = new Vector3(current_x_angle, current_y_angle, 0);
		}
		else
		{
			// MoveTowardsAngle takes the shorter way round the circle.
			root_tf_.localEulerAngles = new Vector3(Mathf.MoveTowardsAngle(root_tf_.localEulerAngles.x, to_root_angle.x, rota_axis_to_x_speed), current_y_angle, 0);
		}

	}

	/// <summary>
	/// The target is rebuilt from the present eased angle before adding the delta. Example, outside
	/// chara mode with rate 0.2 and ratio 1: moving the finger 10 pixels up lowers the pitch target
	/// by 2 degrees, clamped to -30..50.
	/// </summary>
	public void ViewOnDrag(Vector2 deltaMovement, Vector2 pos)
	{

		deltaMovement *= screen_size_ratio;
		if(_isCharaViewMode)
		{
			to_root_angle.x = current_x_angle;
		}
		else
		{
			to_root_angle.x = root_tf_.localEulerAngles.x;
		}
		to_root_angle.y = current_y_angle;

		if(_isCharaViewMode)
		{
		}
		else
		{
			// Maps 180..360 to -180..0 so the clamp against a negative xRotateMin works; for
			// example, 350 becomes -10.
			if (to_root_angle.x > 180) to_root_angle.x -= 360;
		}
		if(_isCharaViewMode)
		{
			to_root_angle.x += deltaMovement.y * RotateRate;
			// Chara mode clamps the yaw with the xRotate limits and leaves the pitch unclamped.
			to_root_angle.y = Mathf.Clamp(to_root_angle.y - deltaMovement.x * RotateRate, xRotateMin, xRotateMax);
		}
		else
		{
			to_root_angle.x = Mathf.Clamp(to_root_angle.x - deltaMovement.y * RotateRate, xRotateMin, xRotateMax);
			to_root_angle.y += deltaMovement.x * RotateRate;
		}
	}

	private void UpdateZoom()
	{
		var cur_pos = axis_.localPosition;

		float move = Mathf.Abs(this.to_zoom_volume - cur_pos.z) * config_speed;

		cur_pos.z = Mathf.MoveTowards(cur_pos.z, to_zoom_volume, move);
		axis_.localPosition = cur_pos;
	}

	public void ViewOnPinchIO(float distance)
	{
		distance *= screen_size_ratio;
		this.to_zoom_volume += distance * zoom_rate;
		// Positive pinch distance moves the axis toward +z. The defaults give a range of -20 to 5.
		this.to_zoom_volume = Mathf.Clamp(this.to_zoom_volume, -ZoomFarMax, ZoomNearMax);
	}


	private void CameraRotationUpdate()
	{
		// camera_angle_move_speed is only set by ViewOnDoubleFinger, so it is zero and the camera
		// holds still before the first two-finger drag.
		camera_.localEulerAngles = new Vector3(
			Mathf.MoveTowardsAngle(camera_.localEulerAngles.x, to_camera_angle.x, camera_angle_move_speed.x),
			Mathf.MoveTowardsAngle(camera_.localEulerAngles.y, to_camera_angle.y, camera_angle_move_speed.y),
			0);
	}

	public void ViewOnDoubleFinger(Vector2 deltaMovement)
	{
		deltaMovement *= screen_size_ratio;
		if(to_camera_angle.x > 180) to_camera_angle.x -= 360;
		if(to_camera_angle.y > 180) to_camera_angle.y -= 360;

		// With the default limits the head-turn target stays within ±6 on x and ±5 on y.
		to_camera_angle.x = Mathf.Clamp(to_camera_angle.x + deltaMovement.y * MoveMaxRate, CameraEularMin.x, CameraEularMax.x);
		to_camera_angle.y = Mathf.Clamp(to_camera_angle.y - deltaMovement.x * MoveMaxRate, CameraEularMin.y, CameraEularMax.y);

		// The step size is fixed at the moment of the gesture, so the camera then moves at a
		// constant rate. Example: a 4° gap with 0.5 gives 2° per frame and arrives in two frames.
		camera_angle_move_speed.x = Mathf.Abs(Mathf.DeltaAngle(camera_.localEulerAngles.x, to_camera_angle.x)) * config_speed;
		camera_angle_move_speed.y = Mathf.Abs(Mathf.DeltaAngle(camera_.localEulerAngles.y, to_camera_angle.y)) * config_speed;

		if (springManagerAddForce != null)
		{
			var movement = Vector3.zero;

			// Degrees to radians for Cos and Sin.
			var y_rot = 0.0174532924F * root_tf_.eulerAngles.y;

			// Horizontal finger motion becomes an x/z vector turned by the root's world yaw;
			// vertical motion goes straight into y.
			movement.x = -deltaMovement.x * Mathf.Cos(y_rot);
			movement.z = -deltaMovement.x * Mathf.Sin(y_rot);
			movement.y = deltaMovement.y;

			springManagerAddForce(movement * rootMoveSpeed);
		}
	}

	public void Reset()
	{
		root_tf_.localEulerAngles = def_angle_;
		this.axis_.localRotation = def_axis_rotation_;
		this.axis_.localPosition = def_axis_position_;
		this.root_tf_.localPosition = def_position_;
		this.camera_.localRotation = def_camera_rotation_;
		// With the targets zeroed, the following frames ease the root and camera toward zero
		// angles, starting from the restored pose.
		this.to_root_angle = Vector2.zero;
		this.to_camera_angle = Vector2.zero;
		this.to_zoom_volume = this.axis_.localPosition.z;
		this.current_y_angle = root_tf_.localEulerAngles.y;
		if(_isCharaViewMode)
		{
			current_x_angle = root_tf_.localEulerAngles.x;
		}
	}

	/// <summary>
	/// Raised only from two-finger drags.
	/// </summary>
	public event System.Action<Vector3> springManagerAddForce;
}
