/*
 * Opens and closes the gacha screen's popups. Plain messages and confirmations go through the
 * shared common popup window. Confirmations and shortage messages also show notTapPanel to block
 * taps until a button is pressed, and reset the Android back-key handler. The probability table
 * and the consume list instead run PopupActionCoroutine, kept in popupActionCoroutine, with an
 * optional popupOpenedCoroutine. Opening either one cancels the one before. Closing is requested
 * by setting closePopup, from ClosePopup or from the table's close button registered in
 * Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha2.UI
{
    public partial class Popup : MonoBehaviour
    {
        #region Fields

        [SerializeField] private GameObject legalPopupPrefab;
        [SerializeField] private GameObject probabilityTableBody;
        [SerializeField] private ProbabilityTable probabilityTable;
        [SerializeField] private UIButton closeProbabilityTableButton;
        [SerializeField] private GameObject popUpBG;
        [SerializeField] private GameObject notTapPanel;
        [SerializeField] private GameObject consumePopupBody;
        [SerializeField] private ConsumePopup consumePopup;

        /// <summary>
        /// Non-null while a legal popup is shown, which blocks creating a second one.
        /// </summary>
        private GameObject legalPopup;
        /// <summary>
        /// The scale coroutine for the current popup, kept so a later open can stop it.
        /// </summary>
        private IEnumerator popupActionCoroutine;
        /// <summary>
        /// Scale with zero width and height, used as the collapsed starting state.
        /// </summary>
        private Vector3 closeSize = new Vector3(0f, 0f, 1f);
        private Vector3 openSize = new Vector3(1f, 1f, 1f);
        private const float popupActionTime = 0.2f;
        /// <summary>
        /// Close request set by ClosePopup and by the probability table's close button.
        /// </summary>
        private bool closePopup;
        /// <summary>
        /// True while the probability table is the open popup, so closing also saves its scroll
        /// position.
        /// </summary>
        private bool bProbability;
        /// <summary>
        /// Optional coroutine factory for work after opening; cleared whenever an action is
        /// cancelled.
        /// </summary>
        private System.Func<IEnumerator> popupOpenedCoroutine;

        #endregion


        #region Methods

        /// <summary>
        /// The probability table's close button works only after this has run, since its onClick
        /// handler is added here.
        /// </summary>
        public void Initialize()
        {
            EventDelegate.Add(this.closeProbabilityTableButton.onClick, new EventDelegate.Callback(this.ClosePopupAction));
        }

        /// <summary>
        /// Returns at once if a legal popup already exists. legalPopup is cleared before callback
        /// runs, so the callback can open another.
        /// </summary>
        public void CreateLegalPopup( int ID, System.Action callback )
        {
            if ( this.legalPopup != null ) return;

            LegalPopup script = GameObject.Instantiate(this.legalPopupPrefab).GetComponent<LegalPopup>();
            script.transform.SetParent(this.transform, false);
            script.transform.localPosition = Vector3.one;
            this.legalPopup = script.gameObject;
            script.SetLegal(ID, () =>
            {
                this.legalPopup = null;
                callback();
            }
            );
        }

        /// <summary>
        /// Shows a fixed message with an OK button; callback may be null.
        /// </summary>
        public void OpenTutorialPopup( System.Action callback )
        {
            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                if ( callback != null ) callback();
            }
            ));
            GameSystem.instance.common_popup_window.Open("キラストーンやフェスコイン、各種チケットを使ってガシャを利用できます。\n\n入手したチケットで早速ガシャを引いてみましょう！", callbacks);
        }

        public void OpenResetPopup( System.Action callback )
        {
            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                callback();
            }
            ));
            GameSystem.instance.common_popup_window.Open("リセットしました！", callbacks);
        }

        /// <summary>
        /// The message is built from GachaUtility.GetConsumeItemData: the item name, the count and
        /// the unit name. It then goes through OpenConfirmation.
        /// </summary>
        public void OpenDrawConfirmation( ContentItem item, GachaAPIData.Point_List_Data pointList, System.Action<bool> callback )
        {
            var drawData = GachaUtility.GetConsumeItemData(item.currentData, pointList);
            this.OpenConfirmation(string.Format("『{0}』{1}{2}でガシャを引きます。\nよろしいですか？", drawData.useItemName, drawData.useItemCount, drawData.itemUnitName), callback);
        }

        public void OpenResetConfirmation( System.Action<bool> callback )
        {
            this.OpenConfirmation("本当にリセットしますか？", callback);
        }

        /// <summary>
        /// Taps stay blocked until OK is pressed, which unblocks them before running the optional
        /// callback.
        /// </summary>
        public void OpenShortagePopup( string useItemName, System.Action callback )
        {
            this.notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();

            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                this.notTapPanel.SetActive(false);

                if ( callback != null ) callback();
            }
            ));
            GameSystem.instance.common_popup_window.Open(string.Format("{0}が不足しています", useItemName), callbacks);
        }

        /// <summary>
        /// playCount is shown as the minimum number of contents needed to draw.
        /// </summary>
        public void OpenBoxShortagePopup( int playCount, System.Action callback )
        {
            this.notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();

            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                this.notTapPanel.SetActive(false);

                if ( callback != null ) callback();
            }
            ));
            GameSystem.instance.common_popup_window.Open(string.Format("中身が{0}個未満のため、\nガシャが引けません", playCount), callbacks);
        }

        public void OpenProbabilityTable( int type, System.Action callback )
        {
            this.ProbabilityPopupAction(type, this.probabilityTableBody, callback);
        }

        public void OpenConsumePopup( ContentItem contentItem, List<GachaAPIData.Gasha_Data> gashas, GachaAPIData.Point_List_Data pointList, System.Action<ContentItem> onClick, System.Action callback )
        {
            // SetData runs while the body is at full scale. The body is collapsed again before the
            // open animation starts, and ResetScrollPosition is passed to run after opening.
            this.consumePopupBody.transform.localScale = this.openSize;
            this.consumePopup.SetData(contentItem, gashas, pointList, onClick);

            // OnEnable中にスクロール位置設定できないため
            this.consumePopupBody.transform.localScale = this.closeSize;
            this.PopupAction(this.consumePopupBody, callback, this.consumePopup.ResetScrollPosition);
        }

        public void ClosePopup()
        {
            this.closePopup = true;
        }

        public void OpenBonusPopup( System.Action callback )
        {
            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                if ( callback != null ) callback();
            }
            ));
            GameSystem.instance.common_popup_window.Open("おまけをギフトボックスに贈りました。", callbacks);
        }

        /// <summary>
        /// OK and Cancel both unblock taps, then report true or false to the optional callback.
        /// </summary>
        private void OpenConfirmation( string title, System.Action<bool> callback )
        {
            this.notTapPanel.SetActive(true);
            GameSystem.instance.android_backkey.Reset();

            var callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                this.notTapPanel.SetActive(false);
                if ( callback != null ) callback(true);
            }
            ));
            callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () =>
            {
                this.notTapPanel.SetActive(false);
                if ( callback != null ) callback(false);
            }
            ));
            GameSystem.instance.common_popup_window.Open(title, callbacks, true);
        }

        /// <summary>
        /// Shows obj and stores the scale coroutine without starting it.
        /// ProbabilityPopupActionCoroutine starts it one frame after the table data is set.
        /// </summary>
        private void ProbabilityPopupAction( int type, GameObject obj, System.Action callback )
        {
            this.CancelPopupAction();

            obj.SetActive(true);
            this.bProbability = true;
            this.popupOpenedCoroutine = this.ProbabilityPopupOpenedCoroutine;
            this.popupActionCoroutine = this.PopupActionCoroutine(obj, callback);
            this.StartCoroutine(this.ProbabilityPopupActionCoroutine(type, obj, callback));
        }

        /// <summary>
        /// Cancels any running action, then starts the scale coroutine at once, with no
        /// probability-table handling.
        /// </summary>
        private void PopupAction( GameObject obj, System.Action callback, System.Func<IEnumerator> popupOpenedCoroutine = null )
        {
            this.CancelPopupAction();

            this.bProbability = false;
            this.popupOpenedCoroutine = popupOpenedCoroutine;
            this.popupActionCoroutine = this.PopupActionCoroutine(obj, callback);
            this.StartCoroutine(this.popupActionCoroutine);
        }

        /// <summary>
        /// Stops and disposes the stored enumerator so the next open starts fresh, and drops any
        /// pending opened coroutine.
        /// </summary>
        private void CancelPopupAction()
        {
            if ( this.popupActionCoroutine != null )
            {
                this.StopCoroutine(this.popupActionCoroutine);
                var disposable = this.popupActionCoroutine as System.IDisposable;
                if ( disposable != null ) disposable.Dispose();
                this.popupActionCoroutine = null;
            }

            popupOpenedCoroutine = null;
        }

        /// <summary>
        /// Plays the select sound and requests a close. When the probability table is open, its
        /// scroll position is saved first.
        /// </summary>
        private void ClosePopupAction()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

            this.closePopup = true;

            if ( this.bProbability )
            {
                this.probabilityTable.SavePosition();
            }
        }

        /// <summary>
        /// A frame passes between SetData and SetRootActive before the stored scale coroutine is
        /// started.
        /// </summary>
        private IEnumerator ProbabilityPopupActionCoroutine( int type, GameObject obj, System.Action callback )
        {
            this.probabilityTable.SetData(type);

            yield return null;

            this.probabilityTable.SetRootActive(type);
            this.StartCoroutine(this.popupActionCoroutine);
        }

        /// <summary>
        /// The second LoadPosition runs a frame later, after the scroll bounds have been
        /// recalculated.
        /// </summary>
        private IEnumerator ProbabilityPopupOpenedCoroutine()
        {
            this.probabilityTable.gameObject.SetActive(true);

            // スクロール領域の計算がされないと意図した位置にスクロールしないため
            this.probabilityTable.LoadPosition();

            yield return null;

            this.probabilityTable.LoadPosition();
        }

        #endregion
    }
}
