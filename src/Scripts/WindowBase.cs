/*
 * A modal window that slides in, passes OK or cancel to a callback and closes with a fade and
 * scale-up. Open and Close both disable input and reset the back key first; input returns when
 * each animation ends, and the back key is bound to cancel only once fully open.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// OK / キャンセルで閉じるショップのウィンドウの基底（年齢確認・承認・入力エラー）
/// </summary>
public class WindowBase : MonoBehaviour
{
	[SerializeField] protected GameObject content_;
	[SerializeField] protected UIPanel panel_;

	private Action<bool> callback_;

	public bool is_open { get; private set; }

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	/// <param name="callback">閉じたときに OK かどうかを返す</param>
	public void Open(Action<bool> callback)
	{
		// Open calls while open, or while a close is still animating, are ignored, since is_open
		// clears only when closing finishes.
		if (is_open)
		{
			return;
		}

		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.input_service.isInputEnable = false;

		is_open = true;
		callback_ = callback;

		// Alpha goes to 0 before activation so the content does not flash at full opacity before
		// the fade.
		OnAlphaValue(0.0f);
		content_.SetActive(true);
		StartCoroutine(OpenInner());
	}

	public void OnClickOK()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		Close(true);
	}

	public void OnClickCancel()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		Close(false);
	}

	private void Close(bool is_ok)
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.input_service.isInputEnable = false;

		LeanTween.value(content_, OnAlphaValue, 1.0f, 0.0f, 0.1f);
		LeanTween.scale(content_, new Vector3(2.5f, 2.5f, 1.0f), 0.25f).onComplete = () =>
		{
			GameSystem.instance.input_service.isInputEnable = true;
			// is_open is cleared before the callback so the callback can open the window again.
			is_open = false;
			content_.SetActive(false);
			if (callback_ != null)
			{
				callback_(is_ok);
			}
		};
	}

	private IEnumerator OpenInner()
	{
		bool opened = false;

		content_.transform.localPosition = new Vector3(0.0f, 500, 0.0f);
		// Scale is reset because closing leaves the content at 2.5 times its size.
		content_.transform.localScale = Vector3.one;

		yield return new WaitForSeconds(0.2f);

		LeanTween.value(content_, OnAlphaValue, 0.0f, 1.0f, 0.25f);
		LTDescr tween = LeanTween.move(content_, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
		tween.onComplete = () =>
		{
			GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
			GameSystem.instance.input_service.isInputEnable = true;
			opened = true;
		};

		while (!opened)
		{
			yield return null;
		}
	}

	private void OnAlphaValue(float val)
	{
		panel_.alpha = val;
	}
}
