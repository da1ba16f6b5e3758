using System;
using UnityEngine;

/// <summary>
/// 触れる 3D キャラクター(対象の CharaController へのタッチを受ける)
/// </summary>
public class PatCharacter : MonoBehaviour
{
	private CharaController target_;
	private bool is_touch_enable_ = false;

	/// <summary>
	/// タップされたとき
	/// </summary>
	public event Action OnTapSuccess;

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

	private void OnClick()
	{
		if( is_touch_enable_ && target_ != null && OnTapSuccess != null )
		{
			OnTapSuccess();
		}
	}
}
