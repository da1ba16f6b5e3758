/*
 * Runs a modal account-transfer window as a chain of nested states on its own state machine.
 * StartState blocks input and enters initialisation, which clears the ID and password, requests a
 * transfer code from the server, then animates the panel in and registers the back key. The player
 * enters a password through the on-screen keyboard. OK closes the panel and sends the password,
 * while cancel or back closes it and exits. A successful send shows a popup with the code and
 * password before exiting, a failed send reopens the panel with the password kept, and exiting
 * re-enables input, hides the loading indicator and fires the caller's callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Inherit
{
    /// <summary>
    /// Passes itself as the type argument, so the nested states reach this window's private fields
    /// and methods through state_machine_.
    /// </summary>
    public class InheritWindow : StateMachineBase<InheritWindow>
    {
        /// <summary>
        /// Caps the keyboard input length that OnClickPassword passes to the on-screen keyboard.
        /// </summary>
        const int kPasswordMaxLength = 12;
        const int kPasswordMinLength = 6;

        [SerializeField]
        private GameObject content_;
        [SerializeField]
        private UIPanel panel_;
        [SerializeField]
        private UILabel inheritId_;
        [SerializeField]
        private UILabel password_label_;
        [SerializeField]
        private GameObject default_password_;
        [SerializeField]
        private UIButton ok_button_;
        //スクリーンキーボード
        [SerializeField]
        private AppTouchScreenKeyboard keyboard_;
        //入力完了メッセージ
        [SerializeField, Multiline]
        private string complete_message_;
        /// <summary>
        /// Holds the last keyboard result that passed validation, or empty when it failed.
        /// ConnectState sends this value and the completion message shows it.
        /// </summary>
        [SerializeField]
        private string password_ = string.Empty;

        private System.Action callback_ = null;
        /// <summary>
        /// Set by the OK and cancel paths just before entering InheritCloseState, which reads it
        /// after the close animation to choose between sending the password and exiting.
        /// </summary>
        private bool is_cancel_ = false;

        // 開いているどうか
        public bool is_open { get; private set; }

        public void StartState(System.Action callback)
        {
            // A second call while the window is open is ignored and the first call's callback is
            // kept. is_open only returns to false in OnExit.
            if (is_open)
            {
                return;
            }
            //戻るボタンのイベント初期化
            GameSystem.instance.android_backkey.Reset();

            is_open = true;
            callback_ = callback;
            //入力を止める
            GameSystem.instance.input_service.isInputEnable = false;

            // Input stays disabled through the ID request and the opening animation, and
            // OpenInner's move tween re-enables it when it completes.
            SetState<InheritInitState>();
        }

        //ボタンを押したら
        public void OnClickOKButton()
        {
            //戻るボタンのイベント初期化
            GameSystem.instance.android_backkey.Reset();

            //ボタン音ならす
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            //入力止める
            GameSystem.instance.input_service.isInputEnable = false;

            // Cleared so that InheritCloseState.OnClose goes on to the password check instead of
            // exiting.
            is_cancel_ = false;
            SetState<InheritCloseState>();
        }

        //ボタンを押したら
        public void OnClickCancelButton()
        {
            OnBackKey();
        }

        //戻るボタンを押したら
        private void OnBackKey()
        {
            //ロード開始
            GameSystem.instance.loading_indicator.SetActive(true);

            //戻るボタンのイベント初期化
            GameSystem.instance.android_backkey.Reset();

            //ボタン音ならす
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

            //入力止める
            GameSystem.instance.input_service.isInputEnable = false;

            // Marks the close as a cancel, so after the animation InheritCloseState goes straight
            // to InheritExitState without contacting the server.
            is_cancel_ = true;
            SetState<InheritCloseState>();
        }

        //入力欄を押したとき
        public void OnClickPassword()
        {
            //クリック音ならす
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            // The keyboard is seeded with the current label text, which SetPassword keeps equal to
            // password_, and its result is routed back to SetPassword.
            AppTouchScreenKeyboardInfo keyboard_info = new AppTouchScreenKeyboardInfo();
            keyboard_info.type = UnityEngine.TouchScreenKeyboardType.ASCIICapable;
            keyboard_info.delegate_result = SetPassword;
            keyboard_info.secure = false;
            keyboard_info.message_max_ = kPasswordMaxLength;
            keyboard_info.init_message_ = password_label_.text;
            // GetDebugPasswordMessage returns its argument unchanged, so the debug message equals
            // the initial text.
            keyboard_info.debug_message_ = GetDebugPasswordMessage(password_label_.text);
            keyboard_.stertKeyboard(keyboard_info);
        }

        //終了
        private void OnExit()
        {
            is_open = false;
            //入力を再開
            GameSystem.instance.input_service.isInputEnable = true;

            //ロード終了
            GameSystem.instance.loading_indicator.SetActive(false);

            //終わったらコールバック
            if (callback_ != null)
            {
                // The callback is dropped after the call, so a later OnExit without a new
                // StartState invokes nothing.
                callback_();
                callback_ = null;
            }
        }

        //閉じる
        private void Close(System.Action callback)
        {
            //機能の説明画面を徐々に大きくしながら、徐々に消す。
            LeanTween.value(content_, OnAlphaValue, 1.0f, 0.0f, 0.1f);
            // The alpha fade lasts 0.1 s and the scale to 2.5 lasts 0.25 s. Only the scale tween's
            // completion deactivates content_ and invokes the callback, so the next state begins
            // after the longer tween.
            LeanTween.scale(content_, new Vector3(2.5f, 2.5f, 1.0f), 0.25f).onComplete
            =
            () =>
            {
                content_.SetActive(false);
                callback();
            };
        }

        // 開く処理
        private IEnumerator OpenInner()
        {
            // This local flag shadows the is_open property. It only tracks when the move tween
            // finishes, so the enumerator knows when to stop.
            bool is_open = false;
            // Starts the panel 500 units above its rest position for the move tween below. Scale
            // is reset because Close leaves content_ at 2.5 times its size.
            content_.transform.localPosition = new Vector3(0.0f, 500.0f, 0.0f);
            //拡大してる途中で消えるのを防ぐため拡大を一度戻す
            content_.transform.localScale = Vector3.one;
            // 少し待つ
            yield return new WaitForSeconds(0.2f);
            //機能の説明画面を徐々に表示しながら移動する。
            LeanTween.value(content_, OnAlphaValue, 0.0f, 1.0f, 0.25f);
            LTDescr tween = LeanTween.move(content_, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
            tween.onComplete
            = () =>
            {
                GameSystem.instance.input_service.isInputEnable = true;
                is_open = true;
            };
            // Keeps yielding until the tween's completion sets the flag. InheritOpenState steps
            // this enumerator once per OnUpdate and switches to the main state when MoveNext
            // returns false.
            while (!is_open)
            {
                yield return null;
            }
        }

        private void SetPassword(string result)
        {
            // Logs a fixed mask instead of the entered text.
            Debug.Log("password : ****");

            // Keeps the result only when both keyboard_.checkSpace and Utility.IsAlphabetAndNumber
            // accept it. A rejected entry wipes the stored password instead of restoring the
            // previous one.
            if (keyboard_.checkSpace(result) && Utility.IsAlphabetAndNumber(result))
            {
                password_ = result;
            }
            else
            {
                password_ = string.Empty;
            }

            password_label_.text = password_;
            // An empty password shows the placeholder object and disables OK, so a password can
            // only be sent while one is non-empty. InheritInitState relies on this when it passes
            // an empty string to reset the form.
            if (string.IsNullOrEmpty(password_))
            {
                //なにも入力されていなかったら無効化
                default_password_.SetActive(true);
                ok_button_.isEnabled = false;
            }
            else
            {
                //何か入力されてたら有効化
                default_password_.SetActive(false);
                ok_button_.isEnabled = true;
            }
        }

        /// <summary>
        /// デバッグ用コメント生成
        /// </summary>
        /// <param name="message">入力結果</param>
        /// <returns>コメント</returns>
        private string GetDebugPasswordMessage(string message)
        {
            string result = message;

            return result;
        }

        // ==========================================
        // 下のα値を変更する処理　引継ぎ画面のα値を算出するメソッドから呼び出されている
        private void OnAlphaValue(float val)
        {
            // Both fades route through here and drive the whole panel's alpha: 0 to 1 when
            // opening, 1 to 0 when closing.
            panel_.alpha = val;
        }

        /// <summary>
        /// 引継ぎ　パスワードチェック
        /// </summary>
        public class InheritCheckPasswordState : StateBase<InheritWindow>
        {
            /// <summary>
            /// Passes straight to InheritConnectState with no local check, because the only local
            /// validation happens in SetPassword.
            /// </summary>
            public override void OnEnter()
            {
                // 通信開始
                state_machine_.SetState<InheritConnectState>();
            }
        }

        /// <summary>
        /// 引継ぎ　閉じる
        /// </summary>
        public class InheritCloseState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                // Blocks input while the close animation runs.
                GameSystem.instance.input_service.isInputEnable = false;
                //最初の引継ぎの説明窓を閉じる
                state_machine_.Close(OnClose);
            }

            private void OnClose()
            {
                // is_cancel_ was set by OnClickOKButton or OnBackKey just before this state was
                // entered.
                if (state_machine_.is_cancel_)
                {
                    //ロード開始
                    GameSystem.instance.loading_indicator.SetActive(true);
                    state_machine_.SetState<InheritExitState>();
                }
                else
                {
                    state_machine_.SetState<InheritCheckPasswordState>();
                }
            }
        }

        /// <summary>
        /// 引継ぎ　パスワードセット完了
        /// </summary>
        public class InheritCompleteState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                GameSystem.instance.input_service.isInputEnable = true;

                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btn_parameters = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                btn_parameters.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, _pushOk));
                // complete_message_ is formatted with the ID label text as argument 0 and the
                // password as argument 1, so the popup shows both values the player needs for the
                // transfer.
                string message = string.Format(state_machine_.complete_message_, state_machine_.inheritId_.text, state_machine_.password_);
                GameSystem.instance.common_popup_window.Open(message, btn_parameters);
            }

            private void _pushOk()
            {
                //ロード開始
                GameSystem.instance.loading_indicator.SetActive(true);

                // The loading indicator shown here is hidden again by OnExit.
                state_machine_.SetState<InheritExitState>();
            }
        }

        /// <summary>
        /// 引継ぎ　通信
        /// </summary>
        public class InheritConnectState : StateBase<InheritWindow>
        {
            private WebClient.API.inheritingUpdatepassWordAPI api_ = new WebClient.API.inheritingUpdatepassWordAPI();
            public override void OnEnter()
            {
                //ロード開始
                GameSystem.instance.loading_indicator.SetActive(true);
                GameSystem.instance.input_service.isInputEnable = false;

                //パスワードをセット
                api_.success_handler = Success;
                api_.failure_handler = Error;
                // Sends password_. SetPassword only leaves it non-empty when it has enabled the OK
                // button.
                api_.Request(state_machine_.password_);
            }

            private void Success(WebClient.API.inheritingUpdatepassWordResponse response)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                // The loading indicator is hidden before the completion popup, whose state
                // re-enables input itself.
                state_machine_.SetState<InheritCompleteState>();
            }

            private void Error(WebClient.API.ErrorClass response)
            {
                //ロード終了
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                // EndError is passed to the error window as its close handler, and the bool it
                // receives is ignored.
                GameSystem.instance.error_window.Open(response, false, false, EndError);
            }

            private void EndError(bool result)
            {
                GameSystem.instance.input_service.isInputEnable = false;
                // After a failed send, the panel reopens with password_ and its label unchanged,
                // so the player can retry or cancel.
                state_machine_.SetState<InheritOpenState>();
            }
        }

        /// <summary>
        /// 引継ぎ　通信エラー
        /// </summary>
        public class InheritErrorState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                GameSystem.instance.input_service.isInputEnable = true;
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btn_parameters = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                btn_parameters.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, _pushOk));
                // Shows a fixed message reporting a wrong password entry and asking for re-entry.
                // OK reopens the panel, as a failed send does.
                GameSystem.instance.common_popup_window.Open("パスワード入力に誤りがあります。\n再入力してください。", btn_parameters);
            }

            private void _pushOk()
            {
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.SetState<InheritOpenState>();
            }
        }

        /// <summary>
        /// 引継ぎ　終了
        /// </summary>
        public class InheritExitState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                // Hands all teardown to OnExit, which is the only place that clears is_open and
                // fires the caller's callback.
                state_machine_.OnExit();
            }
        }

        /// <summary>
        /// 引継ぎ　ID取得
        /// </summary>
        public class InheritGetIdState : StateBase<InheritWindow>
        {
            private WebClient.API.inheritingIssueAPI api_ = new WebClient.API.inheritingIssueAPI();
            public override void OnEnter()
            {
                //ロード開始
                GameSystem.instance.loading_indicator.SetActive(true);
                GameSystem.instance.input_service.isInputEnable = false;

                api_.success_handler = Success;
                api_.failure_handler = Error;
                api_.Request();
            }

            private void Success(WebClient.API.inheritingIssueResponse response)
            {
                // The issued code is written into the ID label, and InheritCompleteState later
                // reads it back for the completion message.
                state_machine_.inheritId_.text = response.response.code;
                //ロード終了
                GameSystem.instance.loading_indicator.SetActive(false);

                state_machine_.SetState<InheritOpenState>();
            }

            private void Error(WebClient.API.ErrorClass response)
            {
                //ロード終了
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(response, false, false, EndError);
            }

            private void EndError(bool result)
            {
                GameSystem.instance.input_service.isInputEnable = false;
                // A failed ID request ends the flow without ever opening the panel. A failed
                // password send, by contrast, reopens it.
                state_machine_.SetState<InheritExitState>();
            }
        }

        /// <summary>
        /// 引継ぎ　初期化
        /// </summary>
        public class InheritInitState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                // Both fields are cleared before each request, so a reopened window never shows
                // the previous session's code or password. SetPassword with an empty string also
                // disables OK.
                state_machine_.inheritId_.text = string.Empty; //IDを空に初期化
                state_machine_.SetPassword(string.Empty);
                state_machine_.SetState<InheritGetIdState>();
            }
        }

        /// <summary>
        /// 引継ぎ　メイン画面
        /// </summary>
        public class InheritMainState : StateBase<InheritWindow>
        {
            public override void OnEnter()
            {
                // The back key is only registered here, after opening finishes. StartState,
                // OnClickOKButton and OnBackKey each call Reset on it.
                GameSystem.instance.android_backkey.SetEvent(state_machine_.OnBackKey);
            }
        }

        /// <summary>
        /// 引継ぎ　開く
        /// </summary>
        public class InheritOpenState : StateBase<InheritWindow>
        {
            private IEnumerator enumerator_;
            public override void OnEnter()
            {
                // content_ is made fully transparent before activation, so it does not appear at
                // full alpha before OpenInner's fade begins.
                GameSystem.instance.input_service.isInputEnable = false;

                // 透明にしておく
                state_machine_.OnAlphaValue(0.0f);
                //機能の説明画面を表示
                state_machine_.content_.SetActive(true);

                // OpenInner is not started as a Unity coroutine; its enumerator is advanced by
                // hand in OnUpdate.
                enumerator_ = state_machine_.OpenInner();
            }

            public override void OnUpdate()
            {
                // 列挙子で指定フレーム数待つ
                if (!enumerator_.MoveNext())
                {
                    // 終わったらメイン
                    state_machine_.SetState<InheritMainState>();
                }
            }
        }
    }
}
