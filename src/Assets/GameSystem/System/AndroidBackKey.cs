using System;
using UnityEngine;

/// <summary>
/// Android のバックキーが押された時の処理
/// </summary>
public class AndroidBackKey : MonoBehaviour
{
	private Action event_ = null;

	/// <summary>
	/// バックキーの処理を設定
	/// </summary>
	public void SetEvent( Action back_event )
	{
		event_ = back_event;
	}

	/// <summary>
	/// バックキーを無効にする
	/// </summary>
	public void Reset()
	{
		event_ = null;
	}
}
