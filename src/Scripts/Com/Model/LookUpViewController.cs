/*
 * Reads Unity touches every frame while GameSystem's input flag is on and turns them into gesture
 * events. One finger raises OnTouch on press and OnTap on release within TAP_TIME_, and starts a
 * DragInner coroutine that raises OnDragStart once the finger passes a DPI-scaled distance, OnDrag
 * on each later move and OnDragEnd when tracking stops. Two fingers raise OnDoubleFinger with a
 * smoothed average movement and OnPinchIO with the change in finger spread. touchList is refreshed
 * in each UpdateTouch and read by the running coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// タップ、ドラッグ、ピンチイン、ピンチアウトを感知し、種別毎に、コールする場所を決める
public class LookUpViewController : MonoBehaviour
{
	//////////////////////////////////////////////////
	/// Const
	//////////////////////////////////////////////////
	private const float	DRAG2_SPEED = 600f;
	/// <summary>
	/// Scales the two-finger average before it is stored: both fingers moving 20 pixels add 11.5.
	/// </summary>
	private const float DRAG2_REDUCE_RATIO = 0.575f;
	private const float TAP_TIME_ = 0.2f;		//!< タップと認識する経過時間

	private const float kDefDPI = 441f;         //!< Nexus7 標準のDPI

	//////////////////////////////////////////////////
	/// Event
	//////////////////////////////////////////////////
	public delegate void OnTouchEventHandler(Vector2 touchPosition);	//!< タッチした位置
	public event OnTouchEventHandler OnTouch;

	public delegate void OnTapEventHandler(Vector2 touchPosition);		//!< タップした位置
	public event OnTapEventHandler OnTap;

	public delegate void OnDragStartEventHandler(Vector2 pos);	//!< ドラッグ開始・終了デリゲート
	public event OnDragStartEventHandler OnDragStart;					//!< ドラッグ開始のイベント

	public delegate void OnDragEventHandler(Vector2 deltaMovement, Vector2 pos);				//!< ドラッグ中デリゲート
	public event OnDragEventHandler OnDrag;								//!< ドラッグ中のイベント

	public event OnDragStartEventHandler OnDragEnd;						//!< ドラッグ終了のイベント

	public delegate void OnPinchIOEventHandler(float distance);				//!< ピンチIN OUT量送りデリゲート
	public event OnPinchIOEventHandler OnPinchIO;						//!< ピンチIN OUTのイベント

	public delegate void OnDFingerEventHandler(Vector2 deltaMovement);		//!< ２本指で位置指定デリゲート
	public event OnDFingerEventHandler OnDoubleFinger;					//!< ２本指のイベント

	//////////////////////////////////////////////////
	/// Value
	//////////////////////////////////////////////////
	private bool isDragged = false;										//!< ドラッグとして認識されているか
	private float current_tap_time = 0f;								//!< 最後にタップされた時からの経過時間

    private float calc_min_drag_distance_;                              //!< タッチデバイスのDPIを考慮した、ドラッグと認識する最低移動距離（DPI考慮後）
    /// <summary>
    /// This class writes it only while it is 0, so the first recorded direction stays until a
    /// caller uses SetFlick.
    /// </summary>
    private int flickMove;                                              //!< フリックの方向（0:なし 1:右 -1:左）
    [SerializeField]
    private int min_drag_distance_ = 15;                                //!< ドラッグと認識する最低移動距離（DPI考慮前）

    /// <summary>
    /// Holds two-finger movement not yet passed on; each frame releases at most DRAG2_SPEED *
    /// deltaTime per axis and keeps the rest for later frames.
    /// </summary>
    private Vector2 m_DragDeltaUpdate = new Vector2(0f, 0f);
	private Vector2 m_DragDeltaUpdateUse = new Vector2(0f, 0f);
	private Vector2 pinch_io_vector;		// ピンチイン、アウト時の座標

	//////////////////////////////////////////////////
	/// Public Value
	//////////////////////////////////////////////////
	public List<Touch>  touchList { get; private set; } // 現在のタッチ

	//////////////////////////////////////////////////
	/// Public 初期化
	//////////////////////////////////////////////////
	void Awake()
    {        
        // With min_drag_distance_ 15, a 441-dpi screen keeps the threshold at 15 pixels, a 320-dpi
        // screen lowers it to about 10.9, and a reported dpi of 0 makes it 0.
        calc_min_drag_distance_ = min_drag_distance_ * this.GetDPIFactor();
    }

    //////////////////////////////////////////////////
    /// Private 更新
    //////////////////////////////////////////////////
    void Update ()
	{
		if (!GameSystem.instance.input_service.isInputEnable)
		{
			return;
		}

		UpdateTouch ();		//!< MacOSX用もタッチ処理を使う
	}

	//--------
	// タッチの状態によって、呼び出すメソッドを変える
	//--------
	private void UpdateTouch()
	{
		//-----
		// 現在のタッチを取得
		//-----
		touchList = GetTouchList ();

		//-----
		// 指一本の場合
		//-----
		if (touchList.Count == 1)
		{
			// 指でタッチした時
			if (touchList [0].phase == TouchPhase.Began)
			{
				current_tap_time = 0f;
				Touch (touchList [0].position); 			// タッチ処理を送る
				// isDragged keeps a second coroutine from starting while one is still tracking a
				// finger.
				if (!isDragged)
				{
					StartCoroutine (DragInner (touchList [0].fingerId));
				}
			}
			// 指を離した時
			else if (touchList [0].phase == TouchPhase.Ended)
			{
				if (current_tap_time < TAP_TIME_)		//!< タップ時間が指定秒前なら、タップとする
				{
					Tap (touchList [0].position);		//!< タップ処理を送る
				}
			}

			// Added after the phase checks, so the press frame's own delta counts toward
			// TAP_TIME_; the timer only runs on frames with exactly one touch.
			current_tap_time += RealTime.deltaTime;
		}
		//-----
		// 指が二本の場合（ピンチ）
		//-----
		else if (touchList.Count == 2)
		{
			if (touchList[0].phase == TouchPhase.Began || touchList[1].phase == TouchPhase.Began)
			{
				// Resetting the stored spread when either finger begins makes the first pinch
				// delta 0, and clearing the backlog drops movement left over from an earlier
				// gesture.
				pinch_io_vector = touchList [0].position - touchList [1].position;
				m_DragDeltaUpdate.Set(0f, 0f);
			}

			// Compared with the spread stored last frame, so PinchInOut gets a positive value when
			// fingers move apart and a negative one when they close.
			var newPinchIO = touchList [0].position - touchList [1].position;

			// ２本指でドラッグした量を蓄積
			m_DragDeltaUpdate += (touchList[0].deltaPosition + touchList[1].deltaPosition) / 2f * DRAG2_REDUCE_RATIO;

			// ドラッグ移動量のスムーズ化
			m_DragDeltaUpdateUse.x = Mathf.MoveTowards(0f, m_DragDeltaUpdate.x, DRAG2_SPEED  * Time.deltaTime);
			// At 60 fps the cap is 10 pixels per axis per frame; a backlog of 25 with no new
			// movement is released as 10, 10, then 5.
			m_DragDeltaUpdateUse.y = Mathf.MoveTowards(0f, m_DragDeltaUpdate.y, DRAG2_SPEED  * Time.deltaTime);

			// ２本指ドラッグ処理（移動量は計算により求めている）
			DoubleFingerDrag(m_DragDeltaUpdateUse);
			
			// 蓄積量を消費
			m_DragDeltaUpdate -= m_DragDeltaUpdateUse;

			// ピンチインアウト（移動量は計算により求めている）
			PinchInOut(newPinchIO.magnitude - pinch_io_vector.magnitude);

			// 位置を更新
			pinch_io_vector = newPinchIO;
		}

	}

    //////////////////////////////////////////////////
    /// Private
    //////////////////////////////////////////////////
    //-----
    // PIX != 解像度の関係で、DPI比を求める
    //-----	
    private float GetDPIFactor()
    {

        var current = Screen.dpi;

        return current / kDefDPI;
    }

	//-----
	// タッチ処理
	//-----
	private void Touch ( Vector2 touchPosition )
	{
		if(OnTouch != null)
		{
			OnTouch (touchPosition);
		}
	}

	//-----
	// タップ処理
	//-----
	private void Tap ( Vector2 touchPosition )
	{		
		if (OnTap != null)
		{
			OnTap (touchPosition);
		}
			
	}

	//-----
	// ドラッグ開始
	//-----		
	private void DragStart( Vector2 dragStartPosition )
	{
		if (OnDragStart != null)
		{
			OnDragStart (dragStartPosition);
		}
	}

	//-----
	// ドラッグ
	//-----		
	private void Drag( Vector2 deltaMovement, Vector2 pos )
	{
        if (this.OnDrag != null)
		{
			OnDrag (deltaMovement, pos);
		}
	}

	//-----
	// ドラッグ終了
	//-----		
	private void DragEnd( Vector2 deltaMovement )
	{
		if (OnDragEnd != null)
		{
			OnDragEnd (deltaMovement);
		}
	}
		
	//-----
	// ピンチイン・アウト
	//-----		
	private void PinchInOut( float distance )
	{
		if (OnPinchIO != null)
		{
			OnPinchIO (distance);
		}
	}

	//-----
	// 指２本のカメラを振り向かせる
	//-----		
	private void DoubleFingerDrag( Vector2 deltaMovement )
	{
		if (OnDoubleFinger != null)
		{
			OnDoubleFinger (deltaMovement);
		}
	}

	//-----
	// 指IDから、指を取得する
	//-----
	private Touch GetTouch (int finger_id)
	{
		// With no finger of that id, a default Touch with position (0,0) is returned, which
		// DragInner takes as the finger having gone.
		var touch = new Touch ();

		foreach (Touch tmp in touchList)
		{
			if (tmp.fingerId == finger_id)
			{
				touch = tmp;
				break;
			}
		}

		return touch;
	}

	//-----
	// 指IDから、ドラッグemu処理を呼ぶ
	//-----
	IEnumerator DragInner( int finger_id )
	{
		isDragged = true;
		bool drag_start = false;

		Vector2 start_pos   = GetTouch (finger_id).position;
		Vector2 last_pos    = start_pos;
		Vector2 current_pos = start_pos;

		// Tracking ends once the touch count is not one, such as when a second finger lands;
		// DragEnd then fires only if the drag had started.
		while (touchList.Count == 1)
		{			
			Touch touch = GetTouch (finger_id);
			if (touch.position == Vector2.zero)
			{
				break;
			}
			current_pos = touch.position;

			if (touch.phase == TouchPhase.Moved)
			{
				// まだドラッグが起動していないか
				if (!drag_start)
				{
					// 移動距離が一定以上なら、ドラッグ開始処理を呼ぶ          
					if (Vector3.Distance(current_pos, start_pos) > this.calc_min_drag_distance_)
					{
						// Crossing the threshold only opens the drag: OnDragStart gets the press
						// position, and the move that crossed it is not sent to OnDrag.
						drag_start = true;
						DragStart (start_pos);
					}
				}
				// 開始していたら、ドラッグ処理を呼ぶ
				else
				{
					// 移動距離が0 じゃない、かつループ直前と現在の位置が違えばドラッグ処理を呼ぶ
					if (current_pos != last_pos)
					{
						// Sends Unity's per-frame delta for the finger; the flick direction
						// compares the current x with the press x.
						Drag (touch.deltaPosition, touch.position);

						// フリックの方向を記録
						if (GetFlickData() == 0 && start_pos.x - current_pos.x < 0f)
						{
							SetFlick(1);
						}
						else if (GetFlickData() == 0 && start_pos.x - current_pos.x > 0f)
						{
							SetFlick(-1);
						}
					}
				}
		

				// Updated only on Moved frames, so OnDragEnd receives the last moved position.
				last_pos = current_pos;
			}

			yield return null;
		}

		// ドラッグ終了処理を呼ぶ
		if (drag_start)
		{
			DragEnd (last_pos);
		}

		isDragged = false;
	}

	//-----
	// フリックの方向を取得
	//-----
	public int GetFlickData()
	{
		return flickMove;
	}

	//-----
	// フリックの方向を設定
	//-----
	public void SetFlick(int flick)
	{
		flickMove = flick;
	}
	
	//-----
	// 現在のタッチの情報を取得
	//-----
	public  List<Touch> GetTouchList()
	{
        var touch_list = new List<Touch>();

		// Built fresh on each call from Input.touches; it is empty when nothing touches the
		// screen.
		touch_list.AddRange (Input.touches);

		return touch_list;
    }
}
