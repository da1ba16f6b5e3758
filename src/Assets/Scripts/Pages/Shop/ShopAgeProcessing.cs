/*
 * Runs a birth-date popup. Open clears the three fields and slides and fades the panel in, and
 * Close fades and scales it out before passing year, month, day and whether OK was pressed to the
 * caller's callback. Each field is typed on a number-pad keyboard and kept only when in range;
 * otherwise it is stored as -1. Touch input is off while the popup animates, and the Android back
 * key maps to Cancel whenever the popup is idle. A terms button opens a webview that can lead to a
 * confirmation popup for opening the policy page in the browser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 年齢確認の操作クラス
/// </summary>
public class ShopAgeProcessing : MonoBehaviour
{
	[SerializeField] private GameObject content_;
	[SerializeField] private UIPanel   panel_;

	[SerializeField]
	private AppTouchScreenKeyboard keyboard_;
	
	[SerializeField] private UILabel year_label_;
	[SerializeField] private UILabel month_label_;
	[SerializeField] private UILabel day_label_;

	

	/// <summary>
	/// -1 marks a field that is empty or was rejected, and Close passes these values to the
	/// callback unchanged.
	/// </summary>
	private int    inputYear  = -1;
	private int    inputMonth = -1;
	private int    inputDay   = -1;
	
	public bool is_open { get; private set; }


	private Action<int, int, int, bool>	callback_;
	
	/// <summary>
	/// Set by the webview's openPolicy message and read in OnCloseWebview to decide whether to
	/// offer the browser.
	/// </summary>
	private bool	open_browser_;


	/// <summary>
	/// 年齢を確認するポップアップを開く
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Open(Action<int, int, int, bool> callback)
	{
		// A second Open while already open is ignored, so the first callback is kept.
		if(is_open)
		{
			return;
		}
		
		GameSystem.instance.android_backkey.Reset();

		is_open = true;

		year_label_.text = string.Empty;
		month_label_.text = string.Empty;
		day_label_.text = string.Empty;

		inputYear = -1;
		inputMonth = -1;
		inputDay   = -1;
		
		// Input stays off until the slide-in tween in OpenInner completes and turns it back on.
		GameSystem.instance.input_service.isInputEnable = false;

		this.callback_ = callback;

		// ポップアップのアニメーションを開始
		OnAlphaValue (0.0f);
		content_.SetActive (true);
		StartCoroutine(OpenInner());
	}


	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	/// <param name="is_ok">OKで閉じたか</param>
	public void Close(bool is_ok)
	{
		GameSystem.instance.android_backkey.Reset();

		// The fade lasts 0.1 s and the scale-up 0.25 s; the reset and the callback wait for the
		// scale tween to finish.
		LeanTween.value (content_, OnAlphaValue, 1.0f, 0.0f, 0.1f);
		LeanTween.scale (content_, new Vector3 (2.5f, 2.5f, 1.0f), 0.25f).onComplete = ()=>{
			GameSystem.instance.input_service.isInputEnable = true;
			is_open = false;
			content_.SetActive (false);
			if(callback_ != null)
			{
				callback_(inputYear, inputMonth, inputDay, is_ok);
			}
		};
	}

	/// <summary>
	/// Raises the click ok event.
	/// </summary>
	public void OnClickOK()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		GameSystem.instance.input_service.isInputEnable = false;
		
		Close(true);
	}
	
	
	/// <summary>
	/// Raises the click cancel event.
	/// </summary>
	public void OnClickCancel()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		GameSystem.instance.input_service.isInputEnable = false;
		
		Close(false);
	}
	
	
	/// <summary>
	/// Raises the click T O S event.
	/// </summary>
	public void OnClickTOS()
	{
		// Cleared on each visit, so only an openPolicy message from this webview session leads to
		// the browser popup.
		open_browser_ = false;
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.webview_window.SetReceivedMessage((UniWebViewMessage message)=> {
			if(message.path == "openPolicy")
			{
				open_browser_ = true;
				GameSystem.instance.webview_window.OnClickButton();
			}
		});

		GameSystem.instance.webview_window.Open(WebClient.WebViewURL.TOS_URL, OnCloseWebview);
	}

	
	/// <summary>
	/// Raises the click year event.
	/// </summary>
	public void OnClickYear()
	{
		GameSystem.instance.android_backkey.Reset();

		AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
		info.type = TouchScreenKeyboardType.NumberPad;
		info.delegate_result = OnEndYearInput;
		// The year takes up to 4 digits and month and day take 2 each; every keyboard starts from
		// its label's current text.
		info.message_max_ = 4;
		info.init_message_ = year_label_.text;
		info.debug_message_ = string.Empty;
		
		keyboard_.stertKeyboard(info);
	}
	
	
	/// <summary>
	/// Raises the click month event.
	/// </summary>
	public void OnClickMonth()
	{
		GameSystem.instance.android_backkey.Reset();

		AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
		info.type = TouchScreenKeyboardType.NumberPad;
		info.delegate_result = OnEndMonthInput;
		info.message_max_ = 2;
		info.init_message_ = month_label_.text;
		info.debug_message_ = string.Empty;
		
		keyboard_.stertKeyboard(info);
	}

	
	/// <summary>
	/// Raises the click day event.
	/// </summary>
	public void OnClickDay()
	{
		GameSystem.instance.android_backkey.Reset();

		AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
		info.type = TouchScreenKeyboardType.NumberPad;
		info.delegate_result = OnEndDayInput;
		info.message_max_ = 2;
		info.init_message_ = day_label_.text;
		info.debug_message_ = string.Empty;
		
		keyboard_.stertKeyboard(info);
	}


	/// <summary>
	/// Raises the end year input event.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnEndYearInput(string result)
	{
		// Accepts years from 1901 to the current year, so "1990" is kept, while "1850" resets
		// inputYear to -1 and clears the label. The back key returns to Cancel after the keyboard
		// closes.
		if(int.TryParse(result, out inputYear))
		{
			if(inputYear >= 1901 && inputYear <= DateTime.Now.Year)
			{
				year_label_.text = result;
			}
			else
			{
				inputYear = -1;
				year_label_.text = string.Empty;
			}
		}
		else
		{
			year_label_.text = string.Empty;
		}

		GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
	}
	
	
	/// <summary>
	/// Raises the end month input event.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnEndMonthInput(string result)
	{
		// The month must be 1 to 12; an out-of-range number is stored as -1.
		if(int.TryParse(result, out inputMonth))
		{
			if(inputMonth >= 1 && inputMonth <= 12)
			{
				month_label_.text = result;
			}
			else
			{
				inputMonth = -1;
				month_label_.text = string.Empty;
			}
		}
		else
		{
			month_label_.text = string.Empty;
		}

		GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
	}
	
	
	/// <summary>
	/// Raises the end day input event.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnEndDayInput(string result)
	{
		// The day is checked only against 1 to 31, not against the chosen month.
		if(int.TryParse(result, out inputDay))
		{
			if(inputDay >= 1 && inputDay <= 31)
			{
				day_label_.text = result;
			}
			else
			{
				inputDay = -1;
				day_label_.text = string.Empty;
			}
		}
		else
		{
			day_label_.text = string.Empty;
		}

		GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
	}

	/// <summary>
	/// ポップアップを開くアニメーション
	/// </summary>
	/// <returns>The inner.</returns>
	private IEnumerator OpenInner()
	{
		// Local flag set by the tween's onComplete; the coroutine yields every frame until then,
		// so it lasts as long as the slide-in. The content starts 500 units above centre at normal
		// scale and slides down to zero.
		bool is_open = false;

		//初期位置に戻す
		content_.transform.localPosition = new Vector3 (0.0f, 500, 0.0f);
		content_.transform.localScale = Vector3.one;

		// 0.2秒待ちます
		yield return new WaitForSeconds (0.2f);

		// フェードインして来ます
		LeanTween.value (content_, OnAlphaValue, 0.0f, 1.0f, 0.25f);
		LTDescr tween = LeanTween.move (content_, Vector3.zero, 0.25f).setDelay (0.02f).setEase (LeanTweenType.easeInOutQuad);
		tween.onComplete = ()=>{
			GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
			GameSystem.instance.input_service.isInputEnable = true;
			is_open = true;
		};

		while(!is_open)
		{
			yield return null;
		}
	}

	private void OnAlphaValue(float val)
	{
		panel_.alpha = val;
	}


	/// <summary>
	/// webviewを閉じたら動く
	/// </summary>
	private void OnCloseWebview()
	{
		// After the webview closes, this either asks before opening the browser or just restores
		// the back key.
		if(open_browser_)
		{
			OpenBrowser();
		}
		else
		{
			GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
		}
	}


	/// <summary>
	/// ブラウザを起動するまえのポップアップ
	/// </summary>
	private void OpenBrowser()
	{
		// OK opens the policy page in the external browser; both buttons restore the back key to
		// Cancel.
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list
					= new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
			CommonPopUpWindow.ButtonType.OK,
			()=>{
				Application.OpenURL(WebClient.WebViewURL.POLICY_URL);
				GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
			}));
		
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
			CommonPopUpWindow.ButtonType.Cancel,
			()=>{
				GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
			}));
		
		GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？", list, true);
	}
}
