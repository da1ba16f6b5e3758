/*
 * Drives the gacha screen's popups. Plain messages and yes/no confirmations go to the shared
 * common popup window with button callbacks. The probability table is shown inside the scene with
 * a scale tween. Confirmations and shortage messages raise notTapPanel before opening and lower it
 * in the button callback, before calling the caller back. The table runs through one coroutine at
 * a time: PopupAction cancels any earlier run, tweens the table open, waits for the close button
 * wired by Initialize to set closePopup, tweens it closed, then hides it and calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Gacha.UI
{
    /// <summary>
    /// 確認ポップアップの管理をするクラス
    /// </summary>
    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of each open and close tween. Both tweens are linear, so the popup
        /// takes 0.2 s to grow from closeSize to openSize and 0.2 s to shrink back.
        /// </summary>
        private const float popupActionTime = 0.2f;

        /// <summary>
        /// Instantiated by CreateLegalPopup, which looks up a LegalPopup component on the new
        /// instance straight away, so the prefab must carry one.
        /// </summary>
        [SerializeField]
        private GameObject legalPopupPrefab;

        /// <summary>
        /// The object that the table coroutine activates, scales open, scales closed and finally
        /// deactivates.
        /// </summary>
        [SerializeField]
        private GameObject probabilityTableBody;

        [SerializeField]
        private ProbabilityTable probabilityTable;

        /// <summary>
        /// Its onClick is bound to ClosePopupAction in Initialize. PopupActionCoroutine shows it
        /// only once the open tween has finished and hides it again before the close tween.
        /// </summary>
        [SerializeField]
        private UIButton closeProbabilityTableButton;
        /// <summary>
        /// Shown while the table is fully open and waiting to be closed, and hidden again in the
        /// coroutine's inner finally.
        /// </summary>
        [SerializeField]
        private GameObject popUpBG;
        /// <summary>
        /// Raised while a confirmation or shortage window is open and lowered from that window's
        /// button callbacks, so the player must answer before tapping anything behind it.
        /// </summary>
        [SerializeField]
        private GameObject notTapPanel;

        /// <summary>
        /// Non-null while a legal popup exists. CreateLegalPopup refuses to make a second one while
        /// this is set, and the popup's completion callback clears it.
        /// </summary>
        private GameObject legalPopup;
        /// <summary>
        /// The running table coroutine, kept so CancelPopupAction can stop and dispose it. It is
        /// null before the first run and after a cancel.
        /// </summary>
        private IEnumerator popupActionCoroutine;
        /// <summary>
        /// Set by ClosePopupAction and polled once per frame by the coroutine. PopupAction resets
        /// it to false first, so a close from an earlier run cannot end the new run at once.
        /// </summary>
        private bool closePopup;

        /// <summary>
        /// 閉じる際のPopupのサイズ
        /// </summary>
        private Vector3 closeSize = new Vector3(0,0,1);

        /// <summary>
        /// 開いた際のPopupのサイズ
        /// </summary>
        private Vector3 openSize = new Vector3(1,1,1);

        /// <summary>
        /// Until this runs, the close button has no handler, so an opened table would wait in its
        /// loop indefinitely.
        /// </summary>
        public void Initialize()
        {
            EventDelegate.Add(closeProbabilityTableButton.onClick, ClosePopupAction);
        }

        /// <summary>
        /// 諸注意作成
        /// </summary>
        public void CreateLegalPopup(int ID,Action callback)
        {
            // A request made while a legal popup is already showing is dropped, and its callback
            // is never invoked.
            if (legalPopup != null)
            {
                return;
            }
            else
            {
                var legalPopupCmp = UnityEngine.Object.Instantiate(legalPopupPrefab).GetComponent<LegalPopup>();
                legalPopupCmp.transform.SetParent(transform, false);
                legalPopupCmp.transform.localPosition = Vector3.one;
                legalPopup = legalPopupCmp.gameObject;

                // legalPopup is cleared before the caller's callback runs, so that callback may
                // itself open a new legal popup.
                legalPopupCmp.SetLegal(ID,() =>
                {
                    legalPopup = null;
                    callback();
                });
            }
        }

        /// <summary>
        /// チュートリアル用のメッセージウィンドウを開く
        /// </summary>
        public void OpenTutorialPopup(Action callback)
        {
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            // The OK button only forwards to the optional callback. No input blocker is raised for
            // this message.
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            }));

            GameSystem.instance.common_popup_window.Open(
                "キラストーンやフェスコイン、各種チケットを使ってガシャを利用できます。\n\n" +
                "入手したチケットで早速ガシャを引いてみましょう！", buttons);
        }

        /// <summary>
        /// リセットポップアップを開く
        /// </summary>
        public void OpenResetPopup(Action callback)
        {
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            // Like the tutorial message, this raises no blocker. OK simply forwards to the
            // callback.
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                callback();
            }));
            GameSystem.instance.common_popup_window.Open("リセットしました！", buttons);
        }

        /// <summary>
        /// ガシャを引くか確認するポップアップを開く
        /// </summary>
        public void OpenDrawConfirmation(ContentItem item,Action<bool> callback)
        {
            // The item name is wrapped in 『』 and followed directly by the count and unit. For
            // example, name A, count 10 and unit pcs produce 『A』10pcs, followed by the question.
            OpenConfirmation("『" + item.useItemName + "』" + item.useItemCount + "" + item.itemUnitName +
                             "でガシャを引きます。\nよろしいですか？"
                , callback);
        }

        /// <summary>
        /// リセットするか確認するポップアップを開く
        /// </summary>
        public void OpenResetConfirmation(Action<bool> callback)
        {
            OpenConfirmation("本当にリセットしますか？", callback);
        }

        /// <summary>
        /// 不足しているアイテム名のアイテムの不足を知らせるポップアップを開く
        /// </summary>
        public void OpenShortagePopup(string useItemName, Action callback)
        {
            // The blocker goes up before the window opens and comes down only in the OK callback,
            // so it stays until the player dismisses the message.
            notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                notTapPanel.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            }));
            GameSystem.instance.common_popup_window.Open(useItemName + "が不足しています", buttons);
        }

        /// <summary>
        /// Same blocker pattern as OpenShortagePopup. With playCount 10, the message says fewer
        /// than 10 items remain, so the gacha cannot be drawn.
        /// </summary>
        public void OpenBoxShortagePopup(int playCount, Action callback)
        {
            notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                notTapPanel.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            }));
            GameSystem.instance.common_popup_window.Open(string.Format("中身が{0}個未満のため、\nガシャが引けません", playCount), buttons);
        }

        /// <summary>
        /// 排出率テーブルを開く
        /// </summary>
        public void OpenProbabilityTable(int type,Action callback)
        {
            // type chooses which table root is shown. callback runs once the table has closed, and
            // also when a later open cancels this run, because it is called from a finally block.
            PopupAction(type, probabilityTableBody, callback);
        }

        /// <summary>
        /// おまけポップアップを開く
        /// </summary>
        public void OpenBonusPopup(Action callback)
        {
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                if (callback != null) callback();
            }));
            GameSystem.instance.common_popup_window.Open("おまけをギフトボックスに贈りました。", buttons);
        }

        /// <summary>
        /// 確認ポップアップを開く
        /// </summary>
        private void OpenConfirmation(string title, Action<bool> callback)
        {
            // OK reports true and Cancel reports false. Both lower the blocker before the optional
            // callback runs.
            notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();
            var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                notTapPanel.SetActive(false);
                if (callback != null) callback(true);
            }));
            buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () =>
            {
                notTapPanel.SetActive(false);
                if (callback != null) callback(false);
            }));
            GameSystem.instance.common_popup_window.Open(title, buttons, true);
        }

        /// <summary>
        /// ポップアップのアクションを行う
        /// </summary>
        /// <param name="obj">ポップアップのオブジェクト</param>
        private void PopupAction(int type, GameObject obj, Action callback)
        {
            // This must come before obj is activated. Disposing the old run executes its finally
            // blocks, which deactivate the same object and fire the old callback; done later, they
            // would hide the table that was just opened.
            CancelPopupAction();
            closePopup = false;
            obj.SetActive(true);
            // Selects the table root that matches type before the open tween starts.
            probabilityTable.SetRootActive(type);
            popupActionCoroutine = PopupActionCoroutine(obj, callback);
            StartCoroutine(popupActionCoroutine);
        }

        private void CancelPopupAction()
        {
            if (popupActionCoroutine != null)
            {
                // StopCoroutine alone leaves the iterator suspended. Disposing it runs its pending
                // finally blocks, so the background, close button, object state and callback are
                // restored even when a run is cut short.
                StopCoroutine(popupActionCoroutine);
                (popupActionCoroutine as IDisposable)?.Dispose();

                popupActionCoroutine = null;
            }
        }

        private void ClosePopupAction()
        {
            // Only flags the close; the coroutine notices it on its next frame. The table position
            // is saved before the close tween starts.
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            closePopup = true;
            probabilityTable.SavePosition();
        }

        private IEnumerator PopupActionCoroutine(GameObject obj, Action callback)
        {
            // Waiting for the open tween means the background and close button appear only once
            // the table is at full size.
            yield return StartCoroutine(OpenAction(obj));
            try
            {                
                popUpBG.SetActive(true);
                closeProbabilityTableButton.gameObject.SetActive(true);
                try
                {
                    // Yields one frame at a time until ClosePopupAction sets closePopup.
                    do
                    {
                        yield return null;
                    }
                    while (!closePopup);
                }
                finally
                {
                    // Runs both after a normal close and when the iterator is disposed, so the
                    // background and close button never stay visible on their own.
                    popUpBG.SetActive(false);
                    closeProbabilityTableButton.gameObject.SetActive(false);
                }
                // The close tween runs only on a normal close. If the run is disposed, it is
                // skipped and the outer finally still runs.
                yield return StartCoroutine(CloseAction(obj));
            }
            finally
            {
                // Reached on every exit path, including disposal, so the object is always hidden
                // and the callback always fires once per run.
                obj.SetActive(false);
                GameSystem.instance.android_backkey.Reset();
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Scales obj from (0,0,1) to (1,1,1) over popupActionTime, yielding each frame until the
        /// tween's elapsed time passes its duration.
        /// </summary>
        private IEnumerator OpenAction(GameObject obj)
        {
            LTDescr tmpLeanTweenDescr = null;
            try
            {
                /*open Popup*/
                tmpLeanTweenDescr = LeanTween.scale(obj, openSize, popupActionTime).setFrom(closeSize).setEase(LeanTweenType.linear);
                while (tmpLeanTweenDescr.passed <= tmpLeanTweenDescr.time)
                {
                    yield return null;
                }
                // Clearing the descriptor after a finished tween stops the finally from cancelling
                // it. If the iterator is disposed mid-tween, the descriptor is still set, and the
                // tween is cancelled.
                tmpLeanTweenDescr = null;
            }
            finally
            {
                // 開き中に移行が強制終了された場合の後始末
                if (tmpLeanTweenDescr != null)
                {
                   LeanTween.cancel(tmpLeanTweenDescr.id);
                }
            }
        }

        /// <summary>
        /// Mirror of OpenAction: scales obj from (1,1,1) down to (0,0,1) over popupActionTime.
        /// </summary>
        private IEnumerator CloseAction(GameObject obj)
        {
            LTDescr tmpLeanTweenDescr = null;
            try
            {
                /*close Popup*/
                tmpLeanTweenDescr = LeanTween.scale(obj, closeSize, popupActionTime).setFrom(openSize).setEase(LeanTweenType.linear);
                while (tmpLeanTweenDescr.passed <= tmpLeanTweenDescr.time)
                {
                    yield return null;
                }
                // As in OpenAction, only a tween that is still running when the iterator is
                // disposed gets cancelled.
                tmpLeanTweenDescr = null;
            }
            finally
            {
                // 閉じ中に移行が強制終了された場合の後始末
                if (tmpLeanTweenDescr != null)
                {
                    LeanTween.cancel(tmpLeanTweenDescr.id);
                }
            }
        }
    }
}
