/*
 * Wraps a UniWebView component that is added on the first Show. Show applies screen insets and
 * loads the URL. The load callback reports the result, and only on success does it show the view,
 * set is_show and raise on_show_. Hide hides the view and raises on_hide_. SetInsets must come
 * before Show for the view to be framed by two world-space corners.
 */
using System;
using UnityEngine;

/// <summary>
/// UniWebViewを包んだWebView。表示・非表示と読み込みの結果をイベントで知らせる
/// </summary>
public class WebViewObject : MonoBehaviour
{
	public delegate void OnHide();

	/// <summary>
	/// 読み込みが終わった (成否, エラー)
	/// </summary>
	public event Action<bool, string> on_load_complete_;
	public event Action on_show_;
	public event OnHide on_hide_;
	public Action<UniWebViewMessage> on_received_message_;

	private UniWebView web_view_;
	private Action on_web_should_close_;
	private Transform top_left_;
	private Transform bottom_right_;
	private Camera camera_;

	public bool is_show { get; private set; }

	/// <summary>
	/// 表示する範囲 (2つの角とカメラ)
	/// </summary>
	public void SetInsets(Transform top_left, Transform bottom_right, Camera camera)
	{
		top_left_ = top_left;
		bottom_right_ = bottom_right;
		camera_ = camera;
	}

	/// <summary>
	/// WebViewから閉じる要求があったときの処理
	/// </summary>
	public void setOnWebShouldCloseEvent(Action on_web_should_close)
	{
		on_web_should_close_ = on_web_should_close;
	}

	/// <summary>
	/// URLを読み込み、読み込めたら表示する
	/// </summary>
	public void Show(string url)
	{
		if (web_view_ == null)
		{
			web_view_ = gameObject.AddComponent<UniWebView>();
			// Hooked only when the component is created, so repeated Show calls add no extra
			// handlers.
			web_view_.OnLoadComplete += OnLoadComplete;
		}
		ApplyInsets();
		web_view_.url = url;
		web_view_.Load();
	}

	private void ApplyInsets()
	{
		if (top_left_ == null || bottom_right_ == null || camera_ == null)
		{
			return;
		}
		Vector3 tl = camera_.WorldToScreenPoint(top_left_.position);
		Vector3 br = camera_.WorldToScreenPoint(bottom_right_.position);
		// Insets are distances from each screen edge, and screen y grows upward. For example, a
		// height of 1920 and a top-left y of 1500 give a top inset of 420.
		web_view_.insets = new UniWebViewEdgeInsets(
			(int)(Screen.height - tl.y), (int)tl.x, (int)br.y, (int)(Screen.width - br.x));
	}

	public void Hide()
	{
		if (web_view_ != null)
		{
			web_view_.Hide();
		}
		is_show = false;
		if (on_hide_ != null)
		{
			on_hide_();
		}
	}

	public void CleanCache()
	{
		if (web_view_ != null)
		{
			web_view_.CleanCache();
		}
	}

	private void OnLoadComplete(UniWebView web_view, bool success, string error_message)
	{
		if (on_load_complete_ != null)
		{
			on_load_complete_(success, error_message);
		}
		if (!success)
		{
			return;
		}
		web_view_.Show();
		is_show = true;
		if (on_show_ != null)
		{
			on_show_();
		}
	}
}
