/*
 * Drives the gacha screen's dialogs in two ways: text messages go through the shared GameSystem
 * common popup window with OK or Cancel callbacks, while panels set in the inspector are scaled
 * open or shut with LeanTween. Every tweened show or close passes through PopUpAction, which uses
 * isActionEnd as a lock so only one 0.2-second animation runs at a time and calls made during it
 * are dropped. Several popups turn on notTapPanel and clear the Android back-key handler, and
 * their callbacks hide the panel again and restore BackEventSetting. The shopTap flag makes the
 * change to the shop scene happen at most once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaPopUp : MonoBehaviour
{
    [SerializeField]
    private GameObject accounting = null;
    [SerializeField]
    private GameObject probabilityTable = null;
    [SerializeField]
    private GameObject backProbabilityTable = null;
    [SerializeField]
    private GameObject omake = null;
    [SerializeField]
    private GameObject induction = null;
    [SerializeField]
    private GameObject timeUpPopup = null;
    [SerializeField]
    private GameObject confirmationPopup = null;
    [SerializeField]
    private GameObject popUpBG = null;
    [SerializeField]
    private GameObject notTapPanel = null;
    /// <summary>
    /// Scale targets for PopUpAction: before flattens a panel to zero on x and y so it disappears,
    /// after restores full size.
    /// </summary>
    private Vector3 before = new Vector3(0, 0, 1);
    private Vector3 after = new Vector3(1, 1, 1);
    [SerializeField]
    private GachaManager gacha_manager_ = null;
    /// <summary>
    /// Set on the first shop tap and never cleared here, so later taps in either shop method do
    /// nothing while this object lives.
    /// </summary>
    private bool shopTap = false;
    /// <summary>
    /// True when no tween is running; PopUpAction clears it when a tween starts, and a delayed call
    /// sets it back after actionTime seconds.
    /// </summary>
    private bool isActionEnd = true;
    /// <summary>
    /// Used both as the tween length and as the delay that reopens the lock, so the two finish
    /// together.
    /// </summary>
    private float actionTime = 0.2f;

    /// <summary>
    /// ガシャチュートリアル用
    /// </summary>
    public void ShowTutorial()//チュートリアル用
    {
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		// The OK button only closes the window; its callback does nothing else.
		EventDelegate.Callback any = delegate
		{
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, any));
		GameSystem.instance.common_popup_window.Open("キラストーンやフェスコイン、各種チケットを使ってガシャを利用できます。\n\n入手したチケットで早速ガシャを引いてみましょう！", list, false);
    }

    public void CloseTutorial()//チュートリアル用
    {
    }

    
    /// <summary>
    /// ショップを開く
    /// </summary>
    public void ShowAccounting()//アカウント課金へ促す
    {
        //チュートリアル中は反応しないように
        if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
        {
            return;
        }

        //ガシャの歯車からOnClickを切る、演出の途中で押されても飛ばない
        if (!shopTap)
        {
            // The flag is set before the scene change so a second tap during the transition does
            // not request the shop scene again.
            shopTap = true;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            GameSystem.instance.scene_manager.NextScene(SceneName.Shop);
        }
    }

    /// <summary>
    /// ショップを閉じる
    /// </summary>
    public void CloseAccounting()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        // Shrinks the accounting panel and hides the dim background, unless another tween is still
        // running.
        PopUpAction(accounting, before, false);
    }

    /// <summary>
    /// ガシャの確認ウィンドウを開く
    /// </summary>
    public void ShowConfirmation()//ガシャ選択時
    {
        PopUpAction(confirmationPopup, after, true);
    }

    /// <summary>
    /// ガシャの確認ウィンドウを閉じる
    /// </summary>
    public void CloseConfirmation()
    {
        // Forcing the lock open lets the close tween start even if the open tween has not finished
        // yet.
        isActionEnd = true;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        PopUpAction(confirmationPopup, before, false);
        isActionEnd = true;

    }

    /// <summary>
    /// 引いた後のUIに行けるように期限切れ
    /// </summary>
    public void ShowTimeUp()//時間切れ時
    {
        // Blocks taps on the screen behind until OK is pressed; the callback hides it again and
        // leaves for the home menu.
        notTapPanel.SetActive(true);
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		EventDelegate.Callback any = delegate
		{
			notTapPanel.SetActive(false);
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, any));
		GameSystem.instance.common_popup_window.Open("ガシャを回せる期限を過ぎています。", list, false);
    }

    /// <summary>
    /// 期限切れウィンドウを閉じる
    /// </summary>
    public void CloseTimeUp()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        PopUpAction(timeUpPopup, before, false);
    }

    /// <summary>
    /// 確認画面が表示(チケットやキラ石を引くときのみ使用)
    /// </summary>
    /// <param name="useItem">チケット名</param>
    /// <param name="itemNum">必要数</param>
    /// <param name="isTicket">ガシャを引くのに使われるのはチケットか</param>
    /// <param name="okAction">選択okのときに行う処理</param>
    /// <param name="setAction">ネットワークシーンからチケット不足
    ///                         ウィンドウを閉じたときに参照渡し処理</param>
    public void ConfirmationLabelSetting(string useItem, int itemNum, bool isTicket, System.Action okAction,System.Action<bool> setAction)
    {
        // Counter word placed after itemNum in the message; for example useItem "A", itemNum 10,
        // isTicket true gives 『A』10枚でガシャを引きます。
        string word = "個";
        if (isTicket)//!<数えるものによって変更
        {
            word = "枚";
        }

        notTapPanel.SetActive(true);
        // The caller is told the popup is open; only the Cancel path reports false, while OK
        // leaves the flag alone and runs okAction.
        setAction(true);//!<ネットワークが動いている
        GameSystem.instance.android_backkey.Reset();//!<Backkeyのシーン遷移しないように

		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		EventDelegate.Callback any = delegate
		{
			notTapPanel.SetActive(false);
			okAction();
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, any));
		EventDelegate.Callback any2 = delegate
		{
			notTapPanel.SetActive(false);
			setAction(false);
			// Outside the tutorial the back key is set again to return to the previous scene;
			// during it the handler stays cleared.
			if (!GameSystem.instance.user_parameter_.user_data_.isTutorial())
			{
				GameSystem.instance.android_backkey.SetEvent(BackEventSetting);
			}
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, any2));
		GameSystem.instance.common_popup_window.Open("『" + useItem + "』" + itemNum.ToString() + word + "でガシャを引きます。\nよろしいですか？", list, true);
    }

    /// <summary>
    /// バックボタン時
    /// </summary>
    private void BackEventSetting()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        // Goes back to whatever scene the scene manager recorded as previous, not to a fixed
        // scene.
        GameSystem.instance.scene_manager.NextScene(GameSystem.instance.scene_manager.previous);
    }

    /// <summary>
    /// チケット不足しているUIの表示
    /// </summary>
    public void ShortageLabelSetting(string useItemName)
    {
        // The message is the item name followed by a fixed shortage text; pressing OK hides the
        // blocker and sets the back key to BackEventSetting again.
        notTapPanel.SetActive(true);
        GameSystem.instance.android_backkey.Reset();//!<Backkeyがガシャ画面に遷移しないように
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		EventDelegate.Callback any = delegate
		{
			notTapPanel.SetActive(false);
			GameSystem.instance.android_backkey.SetEvent(BackEventSetting);
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, any));
		GameSystem.instance.common_popup_window.Open(useItemName + "が不足しています", list, false);
    }

    /// <summary>
    /// ガシャ提供割合の表を開く
    /// </summary>
    public void ShowProbabilityTable()
    {
        // Ignored while a tween runs, so the back key and background are not switched for a table
        // that would not open.
        if (!isActionEnd)
        {
            return;
        }

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        // While the table is open the back key closes it instead of leaving the screen;
        // CloseProbabilityTable swaps the handler back.
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.android_backkey.SetEvent(CloseProbabilityTable);
        // The table's backdrop appears at once rather than with the tween, and is hidden at once
        // on close.
        backProbabilityTable.SetActive(true);
        PopUpAction(probabilityTable, after, true);
    }

    /// <summary>
    /// ガシャ提供割合の表を閉じる
    /// </summary>
    public void CloseProbabilityTable()
    {
        // Clears the lock first so the close tween always starts, even during the open animation.
        isActionEnd = true;
        GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.android_backkey.SetEvent(BackEventSetting);
        backProbabilityTable.SetActive(false);
        PopUpAction(probabilityTable, before, false);
    }

    /// <summary>
    /// おまけが送られてた時用
    /// </summary>
    public void ShowOmake()
    {
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		EventDelegate.Callback any = delegate
		{
            // After OK, the back key calls gacha_manager_.BackScene.
            GameSystem.instance.android_backkey.SetEvent(() =>
            {
                gacha_manager_.BackScene();
            });
		};
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, any));
		GameSystem.instance.common_popup_window.Open("おまけをギフトボックス贈りました。", list, false);
    }

    /// <summary>
    /// おまけが送られてた時用
    /// ガシャに戻る
    /// </summary>
    public void CloseOmake()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        PopUpAction(omake, before, false);
    }

    /// <summary>
    /// 課金誘導UIを表示(ガシャ演出時)
    /// </summary>
    public void ShowAccountingInduction()
    {
        PopUpAction(induction, after, true);
    }

    /// <summary>
    /// 課金誘導UIを閉じる
    /// </summary>
    public void CloseAccountingInduction()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        PopUpAction(induction, before, false);
    }

    /// <summary>
    /// ショップを開く(ガシャ演出時)
    /// </summary>
    public void ShowAccountingButton()
    {
        // Shares shopTap with ShowAccounting, so whichever is tapped first wins; unlike
        // ShowAccounting there is no tutorial check.
        if (!shopTap)
        {
            shopTap = true;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.scene_manager.NextScene(SceneName.Shop);
        }
    }

	public void ShowLackPossessionNum()
	{
	}

	public void CloseLackPossessionNumPopUp()
	{
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
	}

	/// <summary>
	/// Tweens obj to scale over actionTime seconds and sets popUpBG visibility immediately. If a
	/// tween is still running the whole call is dropped, background change included. For example,
	/// after an open at time 0, a close at 0.1 s does nothing and only a close at 0.2 s or later
	/// runs.
	/// </summary>
	private void PopUpAction(GameObject obj, Vector3 scale, bool isDrawBG)
    {
        if (isActionEnd)
        {
            isActionEnd = false;
            popUpBG.SetActive(isDrawBG);
            LeanTween.scale(obj, scale, actionTime);
            LeanTween.delayedCall(actionTime, () => isActionEnd = true);
        }
    }
}
