/*
 * Turns gestures from LookUpViewController into an orbiting, zooming camera rig: root_tf_ yaws and
 * pitches around the viewed point, axis_ slides along its local Z to zoom, and camera_ turns its
 * own head within small limits. The handlers subscribed in Start only write targets
 * (to_root_angle, to_zoom_volume, to_camera_angle), and Update eases the transforms toward them
 * every frame. Two-finger drags also raise springManagerAddForce with a yaw-aligned vector. Reset
 * writes back the poses captured at the end of Start.
 */
using System;
using UnityEngine;

public class LookUpView : MonoBehaviour
{
	[SerializeField][Space(40)]
	LookUpViewController	view_ctrl_;									//!< 入力を感知するクラス
	[SerializeField]
	Transform 				root_tf_;									//!< 見る位置を中心に回転して表示するため、回転専用のトランスフォーム（カメラの親）
	[SerializeField][Space(15)]
	protected Transform		axis_;										//!< 視点、注視点を回転&移動させるためのトランスフォーム

	private Vector3 def_angle_;
	private Vector3 def_position_;
	private Quaternion  def_axis_rotation_;
	private Vector3 def_axis_position_;
	private Quaternion def_camera_rotation_;

	[SerializeField]
	protected Transform camera_;									//!< 座標軸を中心にズームさせるためのトランスフォーム

	// yawで指定します
	private float current_y_angle;									//!< 現在の向いてる方向
	/// <summary>
	/// Starts at 0 and is not read from root_tf_ in Start, so pitch easing begins from 0 rather
	/// than from the pose set in the scene.
	/// </summary>
	private float current_x_angle;                                  //!< 現在の向いてる方向(上下)

	private float rota_axis_to_x_speed;								//!< 注視点を回転させるスピード
	private float rota_axis_to_y_speed;								//!< 注視点を回転させるスピード

	[HeaderAttribute("キャラクターを軸としたカメラの角度")]
	[SerializeField]
	private Vector2 to_root_angle = Vector2.zero;					//!< 回転中心から世回転中心に対して、どの角度を向くか　(X:下向き:+ ~ 上向き:- deg, Y:左回転:+ ~ 右回転:- deg)

	[SerializeField]
	[HeaderAttribute("カメラ首振りの角度")]
	private Vector2 to_camera_angle = Vector2.zero;					//!< 回転中心から世回転中心に対して、どの角度を向くか　(X:下向き:+ ~ 上向き:- deg, Y:左回転:+ ~ 右回転:- deg)


	[HeaderAttribute("ズーム距離")]
	[SerializeField]
	private float to_zoom_volume = -4.5f;							//!< カメラからの距離

	[SerializeField]
	private float config_speed = 0.5f;								//!< カメラの動くスピード係数
	[SerializeField]
	private float rootMoveSpeed = 1f;			                    //!< カメラの移動スピード係数

	[SerializeField][Space(15)]
	private bool UseController = true;                              //!< コントローラーを使うか

	[SerializeField]
	private float ZoomFarMax = 20;									//!< 遠くまでズームアウトできる量
	[SerializeField]
	private float ZoomNearMax = 5;									//!< 近くまでズームできる量

	[SerializeField]
	public float xRotateMin = -30;									//!< 見る角度の最小値
	[SerializeField]
	private float xRotateMax = 50;									//!< 見る角度の最大値

	[SerializeField]
	private float MoveMaxRate = 0.7f;                               //!< カメラの首のスピード

	[SerializeField][Space(15)]
	private float RotateRate = 0.2f;   //!< 回転のスピード

	public float zoom_rate = 0.01f;										//!< ズームの速度

	[SerializeField][Space(15)]
	private Vector2 CameraEularMin = new Vector2(-6, -5);          //!< カメラの首下げ位置
	[SerializeField]
	private Vector2 CameraEularMax = new Vector2(6, 5);            //!< カメラの首上げ位置

    /// <summary>
    /// Scales drag and pinch deltas by screen width over 1280, so on a 1920-pixel-wide screen every
    /// delta is multiplied by 1.5.
    /// </summary>
    private float screen_size_ratio = 1;							//!< タッチの移動量を微調整する係数
    public event Action<Vector3> springManagerAddForce;

    /// <summary>
    /// Written only by ViewOnDoubleFinger and used unchanged each frame until the next two-finger
    /// event, so the head turns by a fixed step per frame.
    /// </summary>
    private Vector2 camera_angle_move_speed = Vector2.zero;         //!< カメラの首の移動スピード

	//////////////////////////////////////////////////
	/// Public
	//////////////////////////////////////////////////
	// 初期化
	void Start ()
	{
		screen_size_ratio = Screen.width / 1280.0f;	// FILL版の時を基準に設定してみる

		//-----
		// 初期化
		//-----
		// root
		current_y_angle = root_tf_.localEulerAngles.y;

		// axis
		to_zoom_volume = axis_.localPosition.z;

		//-----
		// アクションの第一フレーム登録
		//-----
		if (UseController)
		{
			// 追従
			view_ctrl_.OnDragStart     += ViewOnDragStart;
			view_ctrl_.OnDrag          += ViewOnDrag;
			view_ctrl_.OnPinchIO       += ViewOnPinchIO;
			view_ctrl_.OnDoubleFinger  += ViewOnDoubleFinger;
		}
		def_angle_ = root_tf_.localEulerAngles;
		def_position_ = root_tf_.localPosition;
		def_axis_rotation_ = axis_.localRotation;
		def_axis_position_ = axis_.localPosition;
		def_camera_rotation_ = camera_.localRotation;
	}

	// 更新
	void Update ()
	{
		// While the pointer is over UI, all easing pauses and the targets stay as they are.
		if(UICamera.isOverUI) {
			return;
		}
		UpdateRootAngele();
		UpdateZoom();
		CameraRotationUpdate();
	}

	// ドラッグ開始
	private void ViewOnDragStart(Vector2 dragStartPosition)
	{
	}



	// 首振り計算
	private void UpdateRootAngele()
	{
		// 回転スピード
		rota_axis_to_y_speed = Mathf.Abs(current_y_angle - to_root_angle.y) * config_speed;
		// Each step is the remaining gap times config_speed, so with 0.5 the angle halves its
		// distance per frame: from 0 toward 10 it goes 5, 7.5, 8.75, an ease-out that depends on
		// frame rate.
		rota_axis_to_x_speed = Mathf.Abs(current_x_angle - to_root_angle.x) * config_speed;

		//-----
		// 計算
		//-----
		// 角度差
		current_y_angle = Mathf.MoveTowards(current_y_angle, to_root_angle.y, rota_axis_to_y_speed);
		current_x_angle = Mathf.MoveTowards(current_x_angle, to_root_angle.x, rota_axis_to_x_speed);
	
		//-----
		// オブジェクトに登録
		//-----
		root_tf_.localEulerAngles = new Vector3(current_x_angle, current_y_angle, 0f);
	}


	// ドラッグ処理
	public void ViewOnDrag(Vector2 deltaMovement, Vector2 pos)
	{
		// The new target starts from the current eased angle, not the previous target, so a drag
		// builds on where the root actually is.
		deltaMovement *= screen_size_ratio;
		//--------
		// 目標角度の計算
		//--------
		to_root_angle.x = current_x_angle;
		to_root_angle.y = current_y_angle;
		// localEulerAngles reports 0 to 360, so a yaw of 350 becomes -10 here and falls inside the
		// clamp range.
		if (to_root_angle.y > 180)
		{
			to_root_angle.y -= 360;
		}

		// Vertical drag adds to pitch with no clamp, while horizontal drag subtracts from yaw;
		// with RotateRate 0.2 a 10-pixel rightward drag turns yaw by -2 degrees, clamped to
		// xRotateMin..xRotateMax.
		to_root_angle.x += deltaMovement.y * RotateRate;
		to_root_angle.y = Mathf.Clamp(to_root_angle.y - (deltaMovement.x * RotateRate), xRotateMin, xRotateMax);
	}

	// ズームの処理
	void UpdateZoom()
	{
		Vector3 shift_angle = axis_.localPosition;
		
		float distance = Mathf.Abs(to_zoom_volume - shift_angle.z) * config_speed;
		float next_z = Mathf.MoveTowards(shift_angle.z, to_zoom_volume, distance);
        
		shift_angle.z = next_z;
		axis_.localPosition = shift_angle;						// 視点、注視点を回転&移動
	}

	// ピンチインアウト処理
	public void ViewOnPinchIO(float distance)
	{
		distance *= screen_size_ratio;
		
		//-----
		// 計算
		//-----
		to_zoom_volume += distance * zoom_rate;
		// Spreading fingers gives a positive distance and moves the target toward ZoomNearMax;
		// with zoom_rate 0.01 a 100-pixel spread at ratio 1 adds 1, kept within -20..5 by default.
		to_zoom_volume = Mathf.Clamp(to_zoom_volume, -ZoomFarMax, ZoomNearMax);
	}

	/// <summary>
	/// MoveTowardsAngle takes the shorter way around 360; with config_speed 0.5 the step is half
	/// the gap measured at the last event, so the head arrives about two frames later.
	/// </summary>
	void CameraRotationUpdate()
	{
		// カメラを指定位置に向ける
		// シェイクがある場合シェイク時に大きく首を振るので、戻すとき用に同様に処理する
		camera_.localEulerAngles = new Vector3(
			Mathf.MoveTowardsAngle(camera_.localEulerAngles.x, to_camera_angle.x, camera_angle_move_speed.x),
			Mathf.MoveTowardsAngle(camera_.localEulerAngles.y, to_camera_angle.y, camera_angle_move_speed.y),
			0f);
	}

	// ２本指ドラッグ処理
	public void ViewOnDoubleFinger(Vector2 deltaMovement)
	{
		deltaMovement *= screen_size_ratio;
		//--------
		// 目標角度の計算
		//--------
		if (to_camera_angle.x > 180)
		{
			to_camera_angle.x -= 360;
		}
		if (to_camera_angle.y > 180)
		{
			to_camera_angle.y -= 360;
		}

		to_camera_angle.x = Mathf.Clamp(to_camera_angle.x + (deltaMovement.y * MoveMaxRate), CameraEularMin.x, CameraEularMax.x);
		to_camera_angle.y = Mathf.Clamp(to_camera_angle.y - (deltaMovement.x * MoveMaxRate), CameraEularMin.y, CameraEularMax.y);

		//--------
		// 首振りスピードの計算
		//--------
        camera_angle_move_speed.x = Mathf.Abs(Mathf.DeltaAngle(camera_.localEulerAngles.x, to_camera_angle.x)) * config_speed;
        camera_angle_move_speed.y = Mathf.Abs(Mathf.DeltaAngle(camera_.localEulerAngles.y, to_camera_angle.y)) * config_speed;

        if (null != this.springManagerAddForce)
        {
            var deltaMove = Vector3.zero;
            float radian = 0.0174532924f * root_tf_.eulerAngles.y;

            // Horizontal drag becomes a horizontal vector rotated by the root's world yaw,
            // vertical drag goes straight to Y, and the result is scaled by rootMoveSpeed; at yaw
            // 0 a drag of (10, 4) gives (-10, 4, 0).
            deltaMove.x = -deltaMovement.x * Mathf.Cos(radian);
            deltaMove.z = -deltaMovement.x * Mathf.Sin(radian);
            deltaMove.y = deltaMovement.y;

            this.springManagerAddForce(deltaMove * rootMoveSpeed);
        }
    }
	
	/// <summary>
	/// After the saved poses are restored and both angle targets zeroed, Update eases the root from
	/// its restored yaw toward yaw 0 and the head toward zero.
	/// </summary>
	public void Reset(){
		root_tf_.localEulerAngles = def_angle_;
		axis_.localRotation = def_axis_rotation_;
		axis_.localPosition = def_axis_position_;
		root_tf_.localPosition = def_position_;
		camera_.localRotation = def_camera_rotation_;
		to_root_angle = Vector2.zero;
		to_camera_angle = Vector2.zero;
		to_zoom_volume = axis_.localPosition.z;
		// yawで指定します
		current_y_angle = root_tf_.localEulerAngles.y;
	}
}
