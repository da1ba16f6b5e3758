/*
 * Turns raw touches into gesture events. Each Update snapshots Input.touches into touchList,
 * unless GameSystem's input service has input disabled. A single finger fires OnTouch when it goes
 * down and OnTap on a quick release, and it starts the DragInner coroutine. That coroutine raises
 * OnDragStart, OnDrag and OnDragEnd and records horizontal flicks. Two fingers drive
 * OnDoubleFinger with a smoothed midpoint movement and OnPinchIO with the change in finger
 * spacing. DragInner reads the touchList that Update refreshes, so it stops once the finger count
 * is no longer one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ViewController : MonoBehaviour
{
	private const float DRAG2_SPEED        = 600.0f;  //!< 2本指で画面を動かすときのモーションスムースの速度
	private const float DRAG2_REDUCE_RATIO = 0.575f;  //!< 2本指で画面を動かすときの速度修正値

	private const float TAP_TIME_          = 0.2f;    //!< タップと認識する時間

	/// <summary>
	/// A screen whose Screen.dpi equals this keeps min_drag_distance_ unchanged; a dpi of 0 makes
	/// the threshold 0.
	/// </summary>
	const float kDefDPI = 441f;

	/// <summary>
	/// ドラッグ幅 x15
	/// </summary>
	[SerializeField]
	private int min_drag_distance_ = (int)(15 * 1.0f);

	private bool isDragged        = false;    //!< ドラッグ中
	private float current_tap_time = 0;        //!< 現在のタップ時間
	private int flickMove = 0;				//!< フリック量
	private float calc_min_drag_distance_ = default(float);

	private float m_Interval;                                            //!< 2本指間の距離
	private Vector2 m_DragDeltaUpdate = new Vector2(0f, 0f);             //!< 2本指移動の未反映量
	private Vector2 m_DragDeltaUpdateUse = new Vector2(0f, 0f);          //!< 2本指移動の今回反映量

	private void Awake()
	{
		// Computed once, so the threshold is in screen pixels for this device.
		this.calc_min_drag_distance_ = this.min_drag_distance_ * GetDPIFactor();
	}

	/// <summary>
	/// 画面更新
	/// </summary>
	private void Update()
	{
		if(GameSystem.instance.input_service.isInputEnable == false) return;

		UpdateTouch();
	}

	/// <summary>
	/// 画面内のタッチを更新
	/// </summary>
	private void UpdateTouch()
	{
		this.touchList = this.GetTouchList();

		// 1本指でのタップ
	    if (touchList.Count == 1)
		{
			if (touchList[0].phase == TouchPhase.Began)
			{
				current_tap_time = 0;
				Touch(touchList[0].position);
				// isDragged stops a second coroutine from starting while an earlier one is still
				// running.
				if(!this.isDragged) this.StartCoroutine(this.DragInner(touchList[0].fingerId));
			}
			else if (touchList[0].phase == TouchPhase.Ended && current_tap_time < TAP_TIME_)
			{
				Tap(touchList[0].position);
			}
            // The timer only advances on frames when exactly one finger is down.
            this.current_tap_time += RealTime.deltaTime;
		}
		// 2本指でのタップ
		else if (touchList.Count == 2)
        {
			// When a finger lands, the spacing is reset so the first pinch delta is 0, and any
			// leftover smoothed movement is dropped.
			if (touchList[0].phase == TouchPhase.Began || touchList[1].phase == TouchPhase.Began)
            {
                this.m_Interval = Vector2.Distance(touchList[0].position, touchList[1].position);
				this.m_DragDeltaUpdate.Set(0, 0);
            }
            // ２点間の距離
            var interval = Vector2.Distance( touchList[0].position, touchList[1].position );
			// Half the summed finger deltas, scaled by 0.575, pile up and are paid out at up to
			// 600 pixels per second per axis. At 60 fps that is 10 pixels a frame, so a 30-pixel
			// jump spreads over three frames.
			this.m_DragDeltaUpdate += (touchList[0].deltaPosition + touchList[1].deltaPosition) / 2.0f * DRAG2_REDUCE_RATIO;
			this.m_DragDeltaUpdateUse.x = Mathf.MoveTowards(0, this.m_DragDeltaUpdate.x, DRAG2_SPEED * Time.deltaTime);
			this.m_DragDeltaUpdateUse.y = Mathf.MoveTowards(0, this.m_DragDeltaUpdate.y, DRAG2_SPEED * Time.deltaTime);
            DoubleFingerDrag(this.m_DragDeltaUpdateUse);
            this.m_DragDeltaUpdate -= this.m_DragDeltaUpdateUse;
            // Positive when the fingers spread apart.
            PinchInOut( interval - this.m_Interval );
            this.m_Interval = interval;
        }
	}

	float GetDPIFactor()
	{
		return Screen.dpi / kDefDPI;
	}

	private void Touch(Vector2 touchPosition)
	{
		if (OnTouch != null) OnTouch(touchPosition);
	}

	private void Tap(Vector2 touchPosition)
	{
		if (OnTap != null) OnTap(touchPosition);
	}

	private void DragStart(Vector2 dragStartPosition)
	{
		if (OnDragStart != null) OnDragStart(dragStartPosition);
	}

	private void Drag(Vector2 deltaMovement, Vector2 pos)
	{
		if (OnDrag != null) OnDrag(deltaMovement, pos);
	}

	private void DragEnd(Vector2 deltaMovement)
	{
		if (OnDragEnd != null) OnDragEnd(deltaMovement);
	}

	private void PinchInOut(float distance)
	{
		if (OnPinchIO != null) OnPinchIO(distance);
	}

	/// <summary>
	/// 二本指のタッチ移動と判定されたときのイベント
	/// </summary>
	/// <param name="deltaMovement"></param>
	private void DoubleFingerDrag(Vector2 deltaMovement)
	{
		if(OnDoubleFinger != null) OnDoubleFinger(deltaMovement);
	}

	/// <summary>
	/// A finger missing from touchList yields a default Touch whose position is zero.
	/// </summary>
	private Touch GetTouch(int finger_id)
	{
		var target = default(Touch);
		foreach (var t in this.touchList)
		{
			if (t.fingerId != finger_id) continue;
			target = t;
			break;
		}
		return target;
	}

	private IEnumerator DragInner(int finger_id)
	{
		this.isDragged = true;

		var dragstart   = false;
		var start_pos   = this.GetTouch(finger_id).position;
		var last_pos    = start_pos;
		var current_pos = start_pos;
		// The loop also ends when a second finger lands, and DragEnd still fires if a drag had
		// begun.
		while(this.touchList.Count == 1)
		{
			var touch = this.GetTouch(finger_id);

			// A zero position means the finger was not found this frame.
			if(touch.position == Vector2.zero) break;

			current_pos = touch.position;

			if(touch.phase == TouchPhase.Moved)
			{
				// ドラッグしていない
				if(!dragstart)
				{
					if(Vector3.Distance(current_pos, start_pos) > calc_min_drag_distance_)
					{
						dragstart = true;
						this.DragStart(start_pos);
					}
				}
				// ドラッグしている
				else if(current_pos != last_pos)
					this.Drag(touch.deltaPosition, touch.position);

				last_pos = current_pos;
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				// Travel of more than 80 pixels to the right stores -1, and to the left stores 1.
				// Nothing is stored while a flick is still pending, so the reader has to
				// SetFlick(0) before the next flick can register.
				if(this.GetFlickData() == 0 && start_pos.x - current_pos.x < -80f)
				{
					this.SetFlick(-1);
				}
				else if(this.GetFlickData() == 0 && start_pos.x - current_pos.x > 80f)
				{
					this.SetFlick(1);
				}
			}
			yield return null;
		}

		if(dragstart)
			this.DragEnd(last_pos);

		this.isDragged = false;
	}

	public int GetFlickData()
	{
		return flickMove;
	}

	public void SetFlick(int flick)
	{
		flickMove = flick;
	}


	/// <summary>
	/// 画面内のタッチ一覧を取得
	/// </summary>
	public List<Touch> GetTouchList()
	{
		// A copy, so the list stays fixed for the rest of the frame.
		var list = new List<Touch>();
		list.AddRange(Input.touches);

		return list;
	}



	//!< タッチ
	public delegate void OnTouchEventHandler(Vector2 touchPosition);
	public event OnTouchEventHandler OnTouch;

	//!< タップ
	public delegate void OnTapEventHandler(Vector2 touchPosition);
	public event OnTapEventHandler OnTap;

	//!< ドラッグ開始
	public delegate void OnDragStartEventHandler(Vector2 pos);
	public event OnDragStartEventHandler OnDragStart;

	//!< ドラッグ中
	public delegate void OnDragEventHandler(Vector2 deltaMovement, Vector2 pos);
	public event OnDragEventHandler OnDrag;

	//!< ドラッグ終了
	public event OnDragStartEventHandler OnDragEnd;

	//!< ピンチイン アウト
	public delegate void OnPinchIOEventHandler(float distance);
	public event OnPinchIOEventHandler OnPinchIO;

	//!< ダブルフィンガー
	public delegate void OnDFingerEventHandler(Vector2 deltaMovement);
	public event OnDFingerEventHandler OnDoubleFinger;


	public List<Touch> touchList { get; private set; }
}
