/*
 * Runs a modal alert with OK and Cancel buttons. Show switches the object on, stores the OK action
 * and the back-key handler to restore later, and starts the show animation. Once the animation
 * completes, the button and Android back-key handlers are bound. Cancel, by button or back key,
 * plays a sound, unbinds the handlers and starts hiding; when hiding completes, the saved back-key
 * handler is restored and the object switched off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingSelect_LookUp
{
    public class LookUpAlertWindowCtrl : MonoBehaviour
    {
        [SerializeField]
        private Common.MenuUIBase _MenuUIBase;
        [SerializeField]
        private UIButton _OKButton;
        [SerializeField]
        private UIButton _CancelButton;

        /// <summary>
        /// The OK button handler only calls this action; whatever should happen to the window on OK
        /// is left to the action.
        /// </summary>
        private System.Action   _OKAction;

        /// <summary>
        /// The back-key handler that was active before this window opened; onHideComplete restores
        /// it.
        /// </summary>
        private System.Action _BackKeyData;

        //== = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        /// <summary>
        /// このUIを使い始める際に呼び出すメソッド.
        /// </summary>
        /// <param name="in_okAction"></param>
        /// <param name="in_backupBackKeyData"></param>
        public void Show(System.Action in_okAction, System.Action in_backupBackKeyData)
        {
            this.gameObject.SetActive(true);
            _OKAction = in_okAction;
            _BackKeyData = in_backupBackKeyData;
            _MenuUIBase.showUI(onShowComplete);
        }

        /// <summary>
        /// このUIの表示が完了した際に呼び出される処理.
        /// </summary>
        private void onShowComplete()
        {
            // With a null OK action no OK handler is set, so whatever onClick held before stays.
            if (_OKAction != null)
            {
                EventDelegate.Set(_OKButton.onClick, () =>
                {
                    _OKAction();
                });
            }

            // The back key is bound to cancel only after the show completes; the handler that was
            // active before is kept in _BackKeyData so it can be restored.
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(CancelAction);
            EventDelegate.Set(_CancelButton.onClick, CancelAction);
        }

        private void CancelAction()
        {

            GameSystem.instance.cri_manager.PlaySE("common_se","select",null,false,0);
            GameSystem.instance.android_backkey.Reset();
            EventDelegate.Remove(_OKButton.onClick, () =>
            {
                _OKAction();
            });
            EventDelegate.Remove(_CancelButton.onClick, CancelAction);
            // Switching the object off and restoring the back key both wait until the hide
            // completes, in onHideComplete.
            _MenuUIBase.hideUI(onHideComplete);
        }

        /// <summary>
        /// このUIを非表示にした際に呼び出される処理.
        /// </summary>
        private void onHideComplete()
        {
            // Restoring the saved handler hands back-key control to whatever opened this window.
            GameSystem.instance.android_backkey.SetEvent(_BackKeyData);
            this.gameObject.SetActive(false);
        }
    }
}
