/*
 * Enums that pick the play direction of an animation or tween, and whether its object is enabled
 * before play or disabled after it.
 */
using UnityEngine;

namespace AnimationOrTween
{
public enum	Direction
{
	Reverse = -1,	//!< リバース再生.
	Toggle	= 0,	//!< フォワードならリバース、リバースならフォワード.
	Forward = 1,	//!< フォワードで再生.
}

public enum	EnableCondition
{
	DoNothing				= 0,	//!< フォワードなら有効、リバースなら無効.
	EnableThenPlay			= 1,	//!< 有効にしてから再生.
	IgnoreDisabledState		= 2,	//!< 無効状態を無視してイベント.
}

public enum	DisableCondition
{
	DisableAfterReverse		= -1,	//!< 後ろに再生され終わったら無効化.
	DoNotDisable			= 0,	//!< 無効化しない.
	DisableAfterForward		= 1,	//!< 前に再生され終わったら無効化.
}

}
