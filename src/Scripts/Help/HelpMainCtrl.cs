/*
 * Sets up the help screen. It shows each menu UI, opens the help URL in a web view window drawn
 * with the system camera, and moves to the home menu scene when that window closes. The home
 * button disables itself and forwards to the window, and destroying the object turns the loading
 * indicator off.
 */
using UnityEngine;
using Common;
using GvG2.UI;

/// <summary>
/// ゲームヘルプのコントローラ
/// </summary>
public class HelpMainCtrl : MonoBehaviour
{

    [SerializeField]
    private WebViewWindow webview_window;

    [SerializeField]
    private UIButton home_button;

    [SerializeField]
    private MenuUIBase[] menu_base;

    public void OnHomeButton()
    {
        // Disabling the button first stops a second tap from forwarding the click again.
        home_button.isEnabled = false;
        webview_window.OnClickButton();
    }

    private void Close()
    {
        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
    }

    // Use this for initialization
    void Start()
    {
        foreach (var ui in menu_base)
        {
            ui.showUI(null);
        }

        webview_window.Init(GameSystem.instance.system_ui.system_camera);
        // Close is passed as the window's close callback, which is what leads back to HomeMenu.
        webview_window.Open(WebClient.WebViewURL.HELP_URL, Close);
    }

    private void OnDestroy()
    {
        GameSystem.instance.loading_indicator.SetActive(false);
    }
}
