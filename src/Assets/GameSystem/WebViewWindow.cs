/*
 * Wraps a web view in a window that Open shows. Both the close button and a close request from the
 * page go through OnClickButton. It hides the view, clears its cache and message handler,
 * deactivates the window and calls the on_close given to Open once.
 */
using System;
using UnityEngine;

/// <summary>
/// 閉じるボタン付きのWebViewウィンドウ
/// </summary>
public class WebViewWindow : MonoBehaviour
{
	[SerializeField]
	private WebViewObject web_view_;

	[SerializeField]
	private Transform top_left_;

	[SerializeField]
	private Transform bottom_right_;

	[SerializeField]
	private UIButton close_button_;

	private Action on_close_;

	/// <summary>
	/// 初期化。閉じた状態にする
	/// </summary>
	public void Init(Camera camera)
	{
		web_view_.SetInsets(top_left_, bottom_right_, camera);
		EventDelegate.Set(close_button_.onClick, OnClickButton);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// URLを開く。on_close は閉じたときに呼ばれる
	/// </summary>
	public void Open(string url, Action on_close)
	{
		on_close_ = on_close;
		gameObject.SetActive(true);
		web_view_.setOnWebShouldCloseEvent(OnClickButton);
		web_view_.Show(url);
	}

	/// <summary>
	/// ページからのメッセージを受ける処理
	/// </summary>
	public void SetReceivedMessage(Action<UniWebViewMessage> on_received_message)
	{
		web_view_.on_received_message_ = on_received_message;
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickButton()
	{
		web_view_.Hide();
		web_view_.CleanCache();
		web_view_.on_received_message_ = null;
		gameObject.SetActive(false);
		// Cleared before it runs, so a second close does not call it again and on_close may reopen
		// the window.
		Action on_close = on_close_;
		on_close_ = null;
		if (on_close != null)
		{
			on_close();
		}
	}
}
