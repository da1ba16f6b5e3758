/*
 * Shows the terms-of-service web view. When the page sends an openPolicy message, it closes the
 * view and asks through a confirmation popup whether to open the policy page in the external
 * browser. The open_browser_ flag carries that request from the web view's message handler to its
 * close callback. Every exit path registers OnClickCancel again as the Android back-key handler,
 * which OpenTOS resets on entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApprovalWindow : WindowBase
{
	/// <summary>
	/// Only the openPolicy message sets this, and each OpenTOS clears it, so a request from an
	/// earlier visit cannot reach the next close callback.
	/// </summary>
	bool open_browser_;

	public void OpenTOS ()
	{
        open_browser_ = false;

        // SE再生
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        //押せないように
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.webview_window.SetReceivedMessage((UniWebViewMessage message) =>
        {
            if( message.path == "openPolicy" )
            {
                open_browser_ = true;
                GameSystem.instance.webview_window.OnClickButton();
                return;
            }
        });
        GameSystem.instance.webview_window.Open(WebClient.WebViewURL.TOS_URL, () => {
            OnCloseWebview();
        } );    
    }

    //WebView終了後
    void OnCloseWebview()
    {
        if( open_browser_ )
        {
            OpenBrowser();
            return;
        }

        //戻る
        GameSystem.instance.android_backkey.SetEvent(OnClickCancel);

    }

    void OpenBrowser()
    {
        var button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> {
            new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK, () => {
                    Application.OpenURL(WebClient.WebViewURL.POLICY_URL);
                    GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
                }
            ),
             new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.Cancel, () => {
                    GameSystem.instance.android_backkey.SetEvent(OnClickCancel);
                }
            ),
        };
        GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？", button_list, true);
    }
}
