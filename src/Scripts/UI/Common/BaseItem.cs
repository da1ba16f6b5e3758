using UnityEngine;

/// <summary>
/// AssistanceScrollView に並ぶセルの基底
/// </summary>
public abstract class BaseItem : MonoBehaviour
{
	/// <summary>
	/// セルの幅
	/// </summary>
	public abstract int GetWidth();

	/// <summary>
	/// セルの高さ(並べる間隔)
	/// </summary>
	public abstract int GetHeight();

	/// <summary>
	/// データをセルに表示する
	/// </summary>
	public abstract void ShowItem( object in_item );
}
