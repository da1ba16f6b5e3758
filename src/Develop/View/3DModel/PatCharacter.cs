/*
 * Turns presses and clicks on this object into character touch events. A click raises the touch
 * and tap events, then a head or body tap. A press starts a pat that Update advances every frame
 * until release or until enough head time builds up. Clicks do nothing until SetTarget and
 * TouchEnable have been called, and DragEnable decides at press time whether a pat starts.
 */
using System;
using UnityEngine;

/// <summary>
/// 触れる 3D キャラクター(対象の CharaController へのタッチを受ける)
/// タッチ管理(touch_manager_)が渡す当たったオブジェクトが頭(頭のロケーターの下)か体かで、タップと撫でを分ける
/// このオブジェクト(頭の当たり)への NGUI のタップは頭へのタップ、押している間は頭を撫でているものとして扱う
/// </summary>
public class PatCharacter : MonoBehaviour
{
	[SerializeField]
	protected MapTouchSystemManager touch_manager_;

	/// <summary>
	/// 撫で成功までの時間(秒)
	/// </summary>
	[SerializeField]
	private float touch_time_ = 1.5f;

	private CharaController target_;
	private bool is_touch_enable_ = false;
	private bool is_drag_enable_ = false;
	private bool is_pat_ = false;
	/// <summary>
	/// Reset only at press start. For example, with touch_time_ 1.5 at 60 fps, success comes on
	/// about the 90th frame counted over the head.
	/// </summary>
	private float pat_time_ = 0f;
	private bool is_press_ = false;
	private CriAtomSource nade_se_;

	/// <summary>
	/// タップされたとき
	/// </summary>
	public event Action OnTapSuccess;
	public event Action OnTouchSuccess;
	public event Action OnTapHeadSuccess;
	public event Action OnTapBodySuccess;

	/// <summary>
	/// 頭を撫でている間(撫でた時間の合計)
	/// </summary>
	public event Action<float> OnPatUpdate;
	public event Action OnNotPatUpdate;
	public event Action OnPatDragEnd;
	public event Action OnPatSuccess;

	public float TouchTime
	{
		get { return touch_time_; }
	}

	/// <summary>
	/// 今の(最後の)撫でで手が頭に当たっていたか
	/// </summary>
	public bool IsHitHand { get; private set; }

	/// <summary>
	/// タッチの対象
	/// </summary>
	public void SetTarget( CharaController target )
	{
		target_ = target;
	}

	public void TouchEnable( bool flag )
	{
		is_touch_enable_ = flag;
	}

	public void DragEnable( bool flag )
	{
		is_drag_enable_ = flag;
		if( !flag )
		{
			// Clearing is_pat_ stops the current pat at once, without raising OnPatDragEnd.
			is_pat_ = false;
		}
	}

	/// <summary>
	/// 撫での SE を鳴らし始める(鳴っていれば何もしない)
	/// </summary>
	public void InitializeNadeSE()
	{
		if( nade_se_ == null )
		{
			nade_se_ = GameSystem.instance.cri_manager.PlaySE( "common_se", "nade", null, true );
		}
	}

	public void ReleaseNadeSE()
	{
		if( nade_se_ != null )
		{
			GameSystem.instance.cri_manager.StopSE( nade_se_ );
			// Cleared so that a later InitializeNadeSE starts a fresh sound instead of seeing the
			// old handle.
			nade_se_ = null;
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// 当たったオブジェクトへのタップ
	/// </summary>
	protected void OnTouch( GameObject obj )
	{
		if( !is_touch_enable_ || target_ == null || obj == null )
		{
			return;
		}
		if( OnTouchSuccess != null )
		{
			OnTouchSuccess();
		}
		if( OnTapSuccess != null )
		{
			OnTapSuccess();
		}
		if( IsHead( obj ) )
		{
			if( OnTapHeadSuccess != null )
			{
				OnTapHeadSuccess();
			}
		}
		else if( OnTapBodySuccess != null )
		{
			OnTapBodySuccess();
		}
	}

	protected void OnDragStart( GameObject obj )
	{
		pat_time_ = 0f;
		// A pat starts only if dragging is enabled and the pressed object counts as head;
		// otherwise OnDrag and OnDragEnd return early.
		is_pat_ = is_drag_enable_ && IsHead( obj );
		IsHitHand = false;
	}

	/// <summary>
	/// ドラッグ中:頭の上なら撫でた時間を足し、撫で成功までいけば成功
	/// </summary>
	protected void OnDrag( GameObject obj )
	{
		if( !is_pat_ )
		{
			return;
		}
		IsHitHand = IsHead( obj );
		if( !IsHitHand )
		{
			if( OnNotPatUpdate != null )
			{
				OnNotPatUpdate();
			}
			return;
		}
		pat_time_ += Time.deltaTime;
		if( OnPatUpdate != null )
		{
			OnPatUpdate( pat_time_ );
		}
		if( pat_time_ >= touch_time_ )
		{
			// Cleared before OnPatSuccess so that success fires once per press and the release
			// raises no OnPatDragEnd.
			is_pat_ = false;
			if( OnPatSuccess != null )
			{
				OnPatSuccess();
			}
		}
	}

	protected void OnDragEnd( GameObject obj )
	{
		if( !is_pat_ )
		{
			return;
		}
		is_pat_ = false;
		if( OnPatDragEnd != null )
		{
			OnPatDragEnd();
		}
	}

	private bool IsHead( GameObject obj )
	{
		if( obj == null || target_ == null )
		{
			return false;
		}
		Transform head = target_.GetHead();
		// The object counts as head if it is this object itself or anything under the target's
		// head transform.
		return obj == gameObject || ( head != null && obj.transform.IsChildOf( head ) );
	}

	// NGUI のタッチ(このオブジェクトの当たり)
	private void OnPress( bool is_pressed )
	{
		is_press_ = is_pressed;
		if( is_pressed )
		{
			// Passing this object makes IsHead true whenever a target is set.
			OnDragStart( gameObject );
		}
		else
		{
			OnDragEnd( gameObject );
		}
	}

	private void OnClick()
	{
		OnTouch( gameObject );
	}

	private void Update()
	{
		if( is_press_ )
		{
			OnDrag( gameObject );
		}
	}
}
