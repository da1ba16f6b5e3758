using System;
using UnityEngine;

/// <summary>
/// ソフトウェアキーボードの表示設定
/// </summary>
public class AppTouchScreenKeyboardInfo
{
	public TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
	/// 入力結果を受け取る.
	public Action<string> delegate_result;
	/// 最大文字数.
	public int message_max_;
	/// 初期文字列.
	public string init_message_ = string.Empty;
	/// キーボードが使えない環境で返す文字列.
	public string debug_message_ = string.Empty;
	public bool secure;
}

/// <summary>
/// ソフトウェアキーボードを開き、入力結果を返す
/// </summary>
public class AppTouchScreenKeyboard : MonoBehaviour
{
	private TouchScreenKeyboard keyboard_;
	private AppTouchScreenKeyboardInfo info_;

	/// <summary>
	/// キーボードを開く
	/// </summary>
	public void stertKeyboard( AppTouchScreenKeyboardInfo info )
	{
		info_ = info;
		keyboard_ = TouchScreenKeyboard.Open( info.init_message_, info.type, false, false, info.secure );
	}

	/// <summary>
	/// 空でなく空白を含まないか
	/// </summary>
	public bool checkSpace( string text )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return false;
		}
		foreach( char c in text )
		{
			if( char.IsWhiteSpace( c ) )
			{
				return false;
			}
		}
		return true;
	}

	private void Update()
	{
		if( keyboard_ == null || !keyboard_.done )
		{
			return;
		}

		string text = keyboard_.text ?? string.Empty;
		keyboard_ = null;
		if( info_.message_max_ > 0 && text.Length > info_.message_max_ )
		{
			text = text.Substring( 0, info_.message_max_ );
		}
		if( info_.delegate_result != null )
		{
			info_.delegate_result( text );
		}
	}
}
