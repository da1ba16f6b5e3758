using System;
using UnityEngine;

/// <summary>
/// 触れる 3D キャラクター(対象の CharaController へのタッチを受ける)
/// なでなで: ドラッグが許されている間、なでた秒数を数え、TouchTime に届くとなでなで成功
/// </summary>
public class PatCharacter : MonoBehaviour
{
	[SerializeField]
	private float _TouchTime = 3.0f;

	private CharaController target_;
	private bool is_touch_enable_ = false;
	private bool is_drag_enable_ = false;
	private bool is_press_ = false;
	private bool is_pat_ = false;
	private float pat_time_ = 0.0f;
	private bool is_nade_se_ = false;
	private CriAtomSource nade_se_;

	/// <summary>
	/// タップされたとき
	/// </summary>
	public event Action OnTapSuccess;

	/// <summary>
	/// なでている間(なでた秒数)
	/// </summary>
	public event Action<float> OnPatUpdate;

	/// <summary>
	/// 押しているがなでていない間
	/// </summary>
	public event Action OnNotPatUpdate;

	/// <summary>
	/// なでる指を離したとき
	/// </summary>
	public event Action OnPatDragEnd;

	/// <summary>
	/// なでた秒数が TouchTime に届いたとき
	/// </summary>
	public event Action OnPatSuccess;

	/// <summary>
	/// なでなで成功までの秒数
	/// </summary>
	public float TouchTime
	{
		get { return _TouchTime; }
	}

	/// <summary>
	/// 今の(最後の)タッチで手が頭に触れたか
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
	}

	/// <summary>
	/// なでている間になで SE を鳴らす
	/// </summary>
	public void InitializeNadeSE()
	{
		is_nade_se_ = true;
	}

	/// <summary>
	/// なで SE を止めて鳴らさない
	/// </summary>
	public void ReleaseNadeSE()
	{
		is_nade_se_ = false;
		StopNadeSE();
	}

	private void StopNadeSE()
	{
		if( nade_se_ != null )
		{
			GameSystem.instance.cri_manager.StopSE( nade_se_ );
			nade_se_ = null;
		}
	}

	private void OnPress( bool is_press )
	{
		is_press_ = is_press;
		if( is_press )
		{
			IsHitHand = false;
			pat_time_ = 0.0f;
			return;
		}
		StopNadeSE();
		if( is_drag_enable_ && IsHitHand && OnPatDragEnd != null )
		{
			OnPatDragEnd();
		}
	}

	private void OnDrag( Vector2 delta )
	{
		if( !is_drag_enable_ || !is_press_ )
		{
			return;
		}
		is_pat_ = true;
		IsHitHand = true;
		if( is_nade_se_ && nade_se_ == null )
		{
			nade_se_ = GameSystem.instance.cri_manager.PlaySE( "common_se", "nadenade", null, true );
		}
		pat_time_ += Time.deltaTime;
		if( OnPatUpdate != null )
		{
			OnPatUpdate( pat_time_ );
		}
		if( pat_time_ >= _TouchTime && OnPatSuccess != null )
		{
			is_press_ = false;
			StopNadeSE();
			OnPatSuccess();
		}
	}

	private void Update()
	{
		if( is_press_ && is_drag_enable_ && !is_pat_ && OnNotPatUpdate != null )
		{
			OnNotPatUpdate();
		}
		is_pat_ = false;
	}

	private void OnClick()
	{
		if( is_touch_enable_ && target_ != null && OnTapSuccess != null )
		{
			OnTapSuccess();
		}
	}
}
