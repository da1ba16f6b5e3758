using UnityEngine;

/// <summary>
/// AssistanceScrollView に並べるセルの基底
/// </summary>
public abstract class BaseItem : MonoBehaviour
{
	/// <summary>
	/// セルの幅
	/// </summary>
	public abstract int GetWidth();

	/// <summary>
	/// セルの高さ(この間隔で縦に並ぶ)
	/// </summary>
	public abstract int GetHeight();

	/// <summary>
	/// データを表示する
	/// </summary>
	public abstract void ShowItem(object in_item);
}
