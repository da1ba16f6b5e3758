/*
 * Drives the gift screen's popups: the history panel, the receive-all panel, and the shared common
 * popup that reports a single receipt, an expired gift, or a full inventory. Panels open and close
 * by tweening their scale between before (collapsed) and after (full size) through PopUpAction.
 * PopUpAction holds isActionEnd false for the actionTime tween, so overlapping requests are
 * dropped. The close and OK paths variously reset the Android back key, invoke the backAction
 * given to ActionSet, and call GiftCheck, which disables the receive-all button once the gift grid
 * has no child cells left.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PathologicalGames;

public class GiftPopUp : MonoBehaviour
{
    [SerializeField]
    GameObject timeUpPopUp;

    [SerializeField]
    GameObject getItemAllPopUp;

    [SerializeField]
    GameObject giftGrid;

    [SerializeField]
    GameObject PopUpBG;

    [SerializeField]
    GameObject historyPopUp;

    /// <summary>
    /// Must be set through ActionSet before any close or OK path runs, because those paths invoke
    /// it without a null check.
    /// </summary>
    Action backAction;

    [SerializeField]
    UIButton allGetButton;

    bool isHome = false;

    /// <summary>
    /// Applied to every state of the receive-all button in ShowBackHome, so the disabled button
    /// shows this one fixed color.
    /// </summary>
    [SerializeField]
    Color color = Color.white;

    /// <summary>
    /// A scale of (0,0,1) collapses a panel to nothing; after is the full-size scale used for
    /// opening.
    /// </summary>
    Vector3 before = new Vector3(0, 0, 1);

    Vector3 after = new Vector3(1, 1, 1);

    /// <summary>
    /// False while a PopUpAction tween runs; during that time PopUpAction and CloseAllGetItem do
    /// nothing.
    /// </summary>
    bool isActionEnd = true;

    float actionTime = 0.2f;

    public void ActionSet(Action back)
    {
        backAction = back;
    }

    public void ShowBackHome()
    {
        // Called from GiftCheck when no gift cells remain, leaving the receive-all button inert
        // with the same color in every state.
        allGetButton.enabled = false;
        allGetButton.defaultColor = color;
        allGetButton.disabledColor = color;
        allGetButton.pressed = color;
        allGetButton.hover = color;
    }

    public void ShowHistory()
    {
        GameSystem.instance.android_backkey.Reset();
        // The back key handler is registered 0.3 s later (actionTime 0.2 plus 0.1), after the open
        // tween ends, so a back press during the animation finds no handler.
        LeanTween.delayedCall(actionTime + 0.1f, () =>
        {
            GameSystem.instance.android_backkey.SetEvent(CloseHistory);
        });
        PopUpAction(historyPopUp, after, true);
    }

    public void CloseHistory()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        GameSystem.instance.android_backkey.Reset();

        PopUpAction(historyPopUp, before, false);

        // backAction runs only after the close tween has had time to finish.
        LeanTween.delayedCall(actionTime + 0.1f, () =>
        {
            backAction();
        });
    }

    public void CloseBackHome()
    {
        // isHome is never reset in this class, so repeated taps start the HomeMenu transition only
        // once.
        if (!isHome)
        {
            isHome = true;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }

    public void ShowTimeUp()
    {
        GameSystem.instance.android_backkey.Reset();

        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> status_change_result_callback = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

        // OK runs backAction first, then re-checks whether any gift cells remain.
        status_change_result_callback.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(() =>
            {
                backAction();
                GiftCheck();
            })
        ));

        GameSystem.instance.common_popup_window.Open("受け取り期限が過ぎているため受け取れませんでした。", status_change_result_callback);
    }

    public void CloseTimeUp()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        PopUpAction(timeUpPopUp, before, false);
        GiftCheck();
    }


    public void ShowGetItem(GameObject obj)
    {
        GameSystem.instance.android_backkey.Reset();

        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> status_change_result_callback = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

        status_change_result_callback.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(() =>
                {
                    GiftCheck();

                    GameSystem.instance.android_backkey.Reset();

                    backAction();
                })
        ));

        GameSystem.instance.common_popup_window.Open("アイテムを受け取りました。", obj.transform, status_change_result_callback);

        // MEMO 画面が大きくなっても親のAnchorが設定されてないため、セルのAnchorが機能してない状態
        //     画面横幅全体に配置されない（余った部分は左に寄る）ため、再生成
        //     Anchora機能してないことが問題なので、再生成が一番早いのでこういう方法なってます
        obj.SetActive(false);
        obj.SetActive(true);
    }

    public void ShowAllGetItem()
    {
        GameSystem.instance.android_backkey.Reset();
        // Here the back key is bound immediately, unlike ShowHistory, which waits for the open
        // tween.
        GameSystem.instance.android_backkey.SetEvent(CloseAllGetItem);
        PopUpAction(getItemAllPopUp, after, true);
    }

    public void CloseAllGetItem()
    {
        // Returns before any sound or callback while a tween is running, so a tap during an open
        // or close animation does nothing.
        if (!isActionEnd)
        {
            return;
        }
        GameSystem.instance.android_backkey.Reset();
        backAction();
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        PopUpAction(getItemAllPopUp, before, false);
        GiftCheck();
    }

    public void ShowItemOver()
    {
        GameSystem.instance.android_backkey.Reset();

        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> status_change_result_callback = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

        // OK here resets the back key and runs backAction but does not call GiftCheck.
        status_change_result_callback.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(() =>
                {
                    GameSystem.instance.android_backkey.Reset();
                    backAction();
                })
        ));

        GameSystem.instance.common_popup_window.Open("アイテム所持数が上限のため受け取れませんでした。", status_change_result_callback);
    }

    private void GiftCheck()
    {
        // Counts the grid's child transforms, so inactive cells still count. At zero it also
        // forces isActionEnd to true, releasing any running tween guard early.
        if (giftGrid.transform.childCount <= 0)
        {
            isActionEnd = true;
            ShowBackHome();
        }

    }

    private void PopUpAction(GameObject obj, Vector3 scale, bool isDrawBG)
    {
        // While a tween is running the whole call is ignored, including the background toggle. The
        // background is shown only when isDrawBG is true, which the callers pass on opens.
        if (isActionEnd)
        {
            isActionEnd = false;
            PopUpBG.SetActive(isDrawBG);
            LeanTween.scale(obj, scale, actionTime);
            // A delayed call of the same actionTime re-enables PopUpAction once the scale tween
            // has ended.
            LeanTween.delayedCall(actionTime, () =>
            {
                isActionEnd = true;
            });
        }
    }

}
