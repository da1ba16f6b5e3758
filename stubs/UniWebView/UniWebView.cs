// Stand-in for UniWebView (the native web view plugin): a device, not rebuilt. It shows nothing: it logs the URL it would load
// and reports the page as loaded on the next frame.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView web_view, bool success, string error_message);

	/// <summary>
	/// ページの読み込みが終わった
	/// </summary>
	public event LoadCompleteDelegate OnLoadComplete;

	public string url = string.Empty;

	/// <summary>
	/// 画面の端からの余白 (上, 左, 下, 右)
	/// </summary>
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	private bool loading_;

	public void Load()
	{
		Debug.Log("UniWebView: load " + url + " (not shown)");
		loading_ = true;
	}

	public void Show()
	{
		Debug.Log("UniWebView: show " + url);
	}

	public void Hide()
	{
		Debug.Log("UniWebView: hide " + url);
	}

	public void CleanCache()
	{
	}

	private void Update()
	{
		if (loading_)
		{
			loading_ = false;
			if (OnLoadComplete != null)
			{
				OnLoadComplete(this, true, null);
			}
		}
	}
}
