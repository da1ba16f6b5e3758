/*
 * On click, finds the first URL in the UILabel's text and opens it in the WebView window. A
 * [url=...] tag yields its inner address; otherwise the bare http(s) address is used.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// ラベルに書かれたURLを押すと、そのページをWebViewウィンドウで開く
/// </summary>
public class OpenLabelUrl : MonoBehaviour
{
	private static readonly Regex url_pattern_ = new Regex( @"\[url=([^\]]+)\]|https?://[^\s\[\]]+" );

	/// <summary>
	/// URLを開くとき
	/// </summary>
	public Action url_click_action;

	/// <summary>
	/// WebViewウィンドウを閉じたとき
	/// </summary>
	public Action close_window_action;

	private void OnClick()
	{
		Match match = url_pattern_.Match( GetComponent<UILabel>().text );
		if( !match.Success )
		{
			return;
		}
		if( url_click_action != null )
		{
			url_click_action();
		}
		// Group 1 succeeds only for the tag form.
		GameSystem.instance.webview_window.Open( match.Groups[1].Success ? match.Groups[1].Value : match.Value, close_window_action );
	}
}
