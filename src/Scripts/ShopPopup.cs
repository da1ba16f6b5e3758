/*
 * Shows a message in the shared common popup with an OK button, plus a Cancel button when selsect
 * is true, and reports the choice to the callback passed to Open. Open disables input and refuses
 * a second open while is_open is set. Either button records its result, disables input again and
 * runs Close. When Close's tween completes, it turns input back on, hides content_, clears is_open
 * and invokes the callback with is_ok_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

public class ShopPopup : MonoBehaviour
{
	[SerializeField]
	GameObject content_;

	[SerializeField]
	UIPanel	panel_;

	bool					is_ok_;
	Action<bool>			callback_;

	public bool is_open { get; private set; }

	public void Open(string text, bool selsect, Action<bool> callback)
	{
		if (is_open) return;		
		//押せないようにする
        GameSystem.instance.android_backkey.Reset();

		var button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> {
			new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.OK, () => {
					OnClickOKButton();
				}
			),
		};

		if (selsect) {
			button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.Cancel, () => {
					OnClickCancelButton();
				}
			));
		}

		GameSystem.instance.common_popup_window.Open(text, button_list, false);
		is_open = true;
		callback_ = callback;

		GameSystem.instance.input_service.isInputEnable = false;
    }

	public void OnClickOKButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.input_service.isInputEnable = false;
		is_ok_ = true;
		Close();
	}

	public void OnClickCancelButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.input_service.isInputEnable = false;
		is_ok_ = false;
		Close();
	}

	/// <summary>
	/// Starts content_ 500 units above its place, waits 0.2 seconds, then fades the panel in while
	/// moving content_ into place. When the move ends, it points the back key at Cancel or OK and
	/// turns input back on.
	/// </summary>
	IEnumerator OpenInner(bool selsect)
	{
		bool is_open = false;

		//拡縮で演出する
		content_.transform.localPosition = new Vector3(0, 500, 0f);
		content_.transform.localScale = Vector3.one;

		yield return new WaitForSeconds(0.2f);

		LeanTween.value(content_, OnAlphaValue, 0, 1, 0.25f);

		LTDescr tween = LeanTween.move(content_, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
		tween.onComplete = () => 
		{
			//戻るボタンを押した時の動作を指定
			if (selsect) {
				GameSystem.instance.android_backkey.SetEvent(OnClickCancelButton);
			} else {
				GameSystem.instance.android_backkey.SetEvent(OnClickOKButton);
			}

			GameSystem.instance.input_service.isInputEnable = true;
			is_open = true;
		};

		while (!is_open) 
		{
			yield return null;
		}
	}

	void Close()
	{
		LeanTween.value(content_, OnAlphaValue, 1, 0, 0.1f);
		// The fade takes 0.1 seconds and the scale-up to 2.5 takes 0.25, so the callback runs when
		// the longer scale tween ends. callback_ must already be set by Open.
		LeanTween.scale(content_, new Vector3(2.5f, 2.5f, 1f), 0.25f).onComplete = () => {
			GameSystem.instance.input_service.isInputEnable = true;
			is_open = false;

			content_.SetActive(false);

			callback_.Invoke(is_ok_);
		};
	}

	void OnAlphaValue(float val)
	{
		panel_.alpha = val;
	}
}
