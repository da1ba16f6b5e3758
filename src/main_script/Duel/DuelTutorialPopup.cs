/*
 * Shows the duel tutorial as a confirmation popup and maps the Android back key to OK once opening
 * completes. After closing, it hides itself and runs the stored close action one time.
 */
using System;
using UnityEngine;

/// <summary>
/// 決闘のチュートリアル、閉じると渡された処理を呼ぶ
/// </summary>
public class DuelTutorialPopup : ConfirmationPopup
{
	[SerializeField]
	private UIButton ok_button;

	private Action on_close_;

	public void OnOpen(Action in_on_close)
	{
		on_close_ = in_on_close;
		gameObject.SetActive(true);
		ok_button.isEnabled = true;
		GameSystem.instance.android_backkey.Reset();
		Open();
	}

	public void OnOkButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		ok_button.isEnabled = false;
		Close();
	}

	protected override void OpenComplete()
	{
		GameSystem.instance.android_backkey.SetEvent(OnOkButton);
	}

	protected override void CloseComplete()
	{
		base.CloseComplete();
		gameObject.SetActive(false);
		if (on_close_ != null)
		{
			// Cleared before the call, so a close action that reopens the popup keeps its new
			// callback.
			Action on_close = on_close_;
			on_close_ = null;
			on_close();
		}
	}
}
