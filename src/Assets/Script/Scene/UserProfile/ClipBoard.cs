using UnityEngine;

/// <summary>
/// 端末のクリップボード
/// </summary>
public class ClipBoard
{
	/// <summary>
	/// 文字列をクリップボードへ書き出す
	/// </summary>
	public void ExportString( string in_text )
	{
		GUIUtility.systemCopyBuffer = in_text;
	}
}
