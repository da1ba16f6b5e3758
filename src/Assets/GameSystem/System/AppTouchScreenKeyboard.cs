/*
 * Holds the settings for one soft keyboard request and hands back its result. stertKeyboard stores
 * the info. When the device sends the text back through OnKeyboardResult, the stored info is taken
 * once, the text is cut to the maximum length and passed to the result delegate.
 */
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
/// ソフトウェアキーボードを開き、端末から送られた入力結果を返す
/// </summary>
public class AppTouchScreenKeyboard : MonoBehaviour
{
	private AppTouchScreenKeyboardInfo info_;

	/// <summary>
	/// キーボードを開く
	/// </summary>
	public void stertKeyboard( AppTouchScreenKeyboardInfo info )
	{
		info_ = info;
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

	/// <summary>
	/// キーボードの入力結果(端末から SendMessage で送られる)
	/// </summary>
	private void OnKeyboardResult( string text )
	{
		if( info_ == null )
		{
			return;
		}

		AppTouchScreenKeyboardInfo info = info_;
		// Cleared before the delegate runs, so a duplicate result is dropped and the delegate may
		// start a new request.
		info_ = null;
		text = text ?? string.Empty;
		// A limit of 0 or less means no limit; with max 5, "abcdefg" becomes "abcde".
		if( info.message_max_ > 0 && text.Length > info.message_max_ )
		{
			text = text.Substring( 0, info.message_max_ );
		}
		if( info.delegate_result != null )
		{
			info.delegate_result( text );
		}
	}
}
