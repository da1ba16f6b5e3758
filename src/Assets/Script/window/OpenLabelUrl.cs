using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// ラベルの文中のURLを押すとWebViewで開く
/// </summary>
public class OpenLabelUrl : MonoBehaviour
{
	private static readonly Regex kUrl = new Regex(@"https?://[^\s\]\[]+");

	/// <summary>URLを開くときに呼ばれる</summary>
	public Action url_click_action { private get; set; }

	/// <summary>開いたWebViewを閉じたときに呼ばれる</summary>
	public Action close_window_action { private get; set; }

	void OnClick()
	{
		Match url = kUrl.Match(GetComponent<UILabel>().text);
		if (!url.Success)
		{
			return;
		}

		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		if (url_click_action != null)
		{
			url_click_action();
		}
		GameSystem.instance.webview_window.Open(url.Value, close_window_action);
	}
}
