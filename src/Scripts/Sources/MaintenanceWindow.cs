/*
 * Shows the maintenance notice with the player's public ID and sends the player to the title
 * screen. Open blocks input, fills the labels and starts OpenInner, which slides and fades the
 * content in and unblocks input only when the move ends. PushTitle fades and scales the content
 * out and then forces the Title scene. PushSupport asks for confirmation before opening a support
 * page in the browser, and both confirmation buttons unblock input again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaintenanceWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject	content_ = null;
    [SerializeField]
    private UIPanel		panel_ = null;
    [SerializeField]
    private GameObject	mask_ = null;
    [SerializeField]
    private UILabel		message_ = null;
    [SerializeField]
    private UILabel		id_ = null;

    /// <summary>
    /// メンテ表示
    /// </summary>
    /// <param name="message">表示する文言</param>
    /// <param name="publicId">このプレイヤー固有のＩＤ</param>
    /// <param name="mask">重ねて表示するかどうか</param>
    public void Open(string message, string publicId, bool mask)
    {
        // Input stays blocked until the opening tween ends in OpenInner.
        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.android_backkey.Reset();

        // mask toggles only the background mask object; the content opens either way.
        mask_.SetActive(mask);
        SetMessage(message);
        SetID(publicId);

        StartCoroutine(OpenInner());
    }

    /// <summary>
    /// タイトルボタンが押されたときの処理
    /// タイトルに戻す
    /// </summary>
    public void PushTitle()
    {
        // Input is not re-enabled here; the window leaves through the scene change in Close.
        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

        Close();
    }

    /// <summary>
    /// サポートが押された
    /// </summary>
    public void PushSupport()
    {
        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
        // Each button restores input, which PushSupport turned off above.
        list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => { Application.OpenURL("http://faq.example/contact/faq_list/1775"); GameSystem.instance.input_service.isInputEnable = true; }));
        list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () => { GameSystem.instance.input_service.isInputEnable = true; }));
        GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？", list, true);
    }

    private IEnumerator OpenInner()
    {
        bool is_open = false;

        // Content starts 500 units above centre at normal scale before it is shown.
        content_.transform.localPosition = new Vector3(0, 500, 0);
        content_.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.2f);

        content_.SetActive(true);

        // Alpha fades from 0 to 1 through OnAlphaValue while the content moves to the origin over
        // 0.25 seconds; only the move's completion ends the wait loop.
        LeanTween.value(content_, OnAlphaValue, 0, 1, 0.25f);
        var tween = LeanTween.move(content_, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
        tween.onComplete = () => { is_open = true; };

        while (!is_open)
        {
            yield return null;
        }

        GameSystem.instance.input_service.isInputEnable = true;
    }

    private void Close()
    {
        LeanTween.value(content_, OnAlphaValue, 1, 0, 0.1f);
        // The scene change waits for the 0.25-second scale-up; the 0.1-second fade finishes before
        // it.
        LeanTween.scale(content_, new Vector3(2.5f, 2.5f, 1), 0.25f).onComplete = () =>
        {
            content_.SetActive(false);
            GameSystem.instance.scene_manager.NextSceneEnforce(SceneName.Title, null);
        };
    }

    private void OnAlphaValue(float val)
    {
        panel_.alpha = val;
    }

	/// <summary>
	/// プレイヤーIDのセット
	/// </summary>
	private void SetID( string publicId )
	{
		// Null or empty IDs hide the ID label instead of showing a bare "ID:".
		if( string.IsNullOrEmpty( publicId ) == true )
		{
			// IDが空なのでID表記をOff
			id_.gameObject.SetActive( false );
		}
		else
		{
			// PlayerIDのセット
			id_.text = "ID:" + publicId;
			// PlayerIDが記述されているゲームオブジェクトを有効化
			id_.gameObject.SetActive( true );
		}
	}

	// 文字列
	private void SetMessage( string message )
	{
		//　文字色・黒
        message_.text = "[000000]" + message + "[-]";
	}
}
