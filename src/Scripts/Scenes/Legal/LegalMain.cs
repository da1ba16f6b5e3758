/*
 * Runs the legal menu screen: a set of main buttons, each of which opens one sub-view and hides
 * the main buttons. The sub-views are a terms web page, a browser prompt for the policy, a legal
 * text popup, a currency breakdown and a fetched purchase history. Every sub-view returns through
 * _pushBack. That method uses the status flags to close whatever is open, then restores the main
 * buttons and rebinds the back key to the home button. The history is fetched in a coroutine that
 * waits for either a response or a closed error window before building its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace Legal
{
    public class LegalMain : MonoBehaviour
    {

        //UI parts
        [SerializeField]
        private LegalHomeButton legal_home_button_;

        [SerializeField]
        private GameObject UIRoot_;

        [SerializeField]
        private List<MenuUIBase> button_list_;
        [SerializeField]
        private MenuUIBase home_button_;
        [SerializeField]
        private MenuUIBase back_button_;

        [SerializeField]
        private LegalPopup legal_popup_base_;
        private LegalPopup legal_popup_;

        [SerializeField]
        private UILabel title_message_;

        [SerializeField]
        private WebViewWindow webview_;

        [SerializeField]
        private LeanTweenScale popup_animation_;
        [SerializeField]
        private UILabel purchase_message_;
        [SerializeField]
        private UILabel addition_message_;
        [SerializeField]
        private UILabel total_message_;

        [SerializeField]
        private LeanTweenScale history_list_window_animation_;
        [SerializeField]
        private UILabel history_message_;
        [SerializeField]
        private UIScrollView history_scroll_view_;

        //status
        private bool webview_enable_;
        /// <summary>
        /// Each of these flags records an open sub-view; _reset reverses only the views whose flag
        /// is set and then clears it.
        /// </summary>
        private bool popup_enable_;
        private bool history_enable_;
        /// <summary>
        /// While false, the legal and currency handlers return at once, so a second tap cannot open
        /// a second view over the first.
        /// </summary>
        private bool main_button_enables_ = true;

        /// <summary>
        /// Set only by views whose exit runs through _pushBack, so the cancel sound plays once per
        /// return and not on other returns.
        /// </summary>
        private bool play_back_se_;

        /// <summary>
        /// Cleared before each terms page opens and set by the page's message, so EndPushService
        /// can tell a policy request from a plain close.
        /// </summary>
        private bool open_browser_;

        //text
        private string history_text_ = string.Empty;

        /// <summary>
        /// The single return path for every sub-view: _reset closes what is open, then _startMain
        /// shows the main buttons and points the back key at the home button.
        /// </summary>
        public void _pushBack()
        {
            if (play_back_se_)
            {
                play_back_se_ = false;
                GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
            }

            GameSystem.instance.android_backkey.Reset();
            _reset();
            _startMain();
        }

        public void _pushService()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.android_backkey.Reset();
            open_browser_ = false;
            // When the page sends the path "openPolicy", the flag is set and the window's
            // OnClickButton is called; EndPushService, passed to Open, branches on that flag.
            GameSystem.instance.webview_window.SetReceivedMessage(message =>
            {
                if(message.path == "openPolicy")
                {
                    open_browser_ = true;
                    GameSystem.instance.webview_window.OnClickButton();
                }
            });
            GameSystem.instance.webview_window.Open(WebViewURL.TOS_URL, EndPushService);
            _endMain();
        }

        public void _pushPolicy()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            ShowPolicy();

        }

        /// <summary>
        /// OK opens the policy address in the external browser through Application.OpenURL and then
        /// returns to the menu; Cancel only returns.
        /// </summary>
        private void ShowPolicy()
        {
            GameSystem.instance.android_backkey.Reset();
            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> l_btn_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            l_btn_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.OK,
                    () =>
                    {
                        Application.OpenURL(WebViewURL.POLICY_URL);
                        _pushBack();
                    }
                ));
            l_btn_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.Cancel,
                    () =>
                    {
                        _pushBack();
                    }
                ));
            GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？", l_btn_list, true);
        }

        public void _pushLegal0()
        {
            if(false == main_button_enables_)
            {
                return;
            }

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.android_backkey.Reset();
            // Assigning transform.parent keeps the world scale, so localScale is reset to one
            // after the popup is placed under UIRoot_; _pushBack is given as its close callback.
            legal_popup_ = Instantiate(legal_popup_base_);
            legal_popup_.transform.parent = UIRoot_.transform;
            legal_popup_.transform.localScale = Vector3.one;

            legal_popup_.SetLegal(1, _pushBack);

            _endMain();
        }

        public void _pushlegal1()
        {
            if (false == main_button_enables_)
            {
                return;
            }

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.android_backkey.Reset();
            legal_popup_ = Instantiate(legal_popup_base_);
            legal_popup_.transform.parent = UIRoot_.transform;
            legal_popup_.transform.localScale = Vector3.one;

            legal_popup_.SetLegal(0, _pushBack);

            _endMain();
        }

        public void _pushCurrentCP()
        {
            if (false == main_button_enables_)
            {
                return;
            }

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.android_backkey.Reset();
            title_message_.text = "所持キラストーン内訳";
            back_button_.showUI();
            popup_animation_.play();
            popup_enable_ = true;

            // The total is the sum of the two balances, so 100 purchased and 20 free show as 120.
            UserParameter.UserData user_data = GameSystem.instance.user_parameter_.user_data_;

            purchase_message_.text = user_data.rareManadite.ToString();
            addition_message_.text = user_data.rareManaditeFree.ToString();
            total_message_.text = (user_data.rareManadite + user_data.rareManaditeFree).ToString();

            play_back_se_ = true;
            GameSystem.instance.android_backkey.SetEvent(_pushBack);

            _endMain();
        }

        public void _pushCPHistory()
        {
            if (false == main_button_enables_)
            {
                return;
            }

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            title_message_.text = "購入履歴";
            back_button_.showUI();
            GameSystem.instance.android_backkey.Reset();

            // The coroutine starts here but _endMain runs right away, so the main buttons are
            // hidden while the request is in flight.
            StartCoroutine(_GetCPHistory());

            _endMain();
        }

        private void Start()
        {
            // The indicator stays on until the fade-in completes, while the main buttons are shown
            // at once.
            GameSystem.instance.loading_indicator.SetActive(true);
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.fade_controller.FadeIn(() =>
                {
                    GameSystem.instance.loading_indicator.SetActive(false);
                });
            _startMain();
        }

        private void OnDestroy()
        {
            GameSystem.instance.loading_indicator.SetActive(false);
        }

        private void _reset()
        {
            title_message_.text = string.Empty;
            back_button_.hideUI();
            if (true == webview_enable_)
            {
                webview_.OnClickButton();
                webview_enable_ = false;
            }
            if (true == popup_enable_)
            {
                popup_animation_.reversePlay();
                popup_enable_ = false;
            }
            if (true == history_enable_)
            {
                history_list_window_animation_.reversePlay();
                history_message_.text = string.Empty;
                history_text_ = string.Empty;
                history_enable_ = false;
            }
        }

        private void _startMain()
        {
            GameSystem.instance.android_backkey.SetEvent(legal_home_button_._push);
            title_message_.text = string.Empty;
            _enablesMainButton(true);
            home_button_.showUI();
        }

        private void _endMain()
        {
            _enablesMainButton(false);
            home_button_.hideUI();
        }

        private void _enablesMainButton(bool in_enables)
        {
            main_button_enables_ = in_enables;

            foreach (MenuUIBase menu in button_list_)
            {
                if (in_enables)
                {
                    menu.showUI();
                }
                else
                {
                    menu.hideUI();
                }
            }
        }

        private IEnumerator _GetCPHistory()
        {
            // l_connect stays 0 while waiting, becomes 1 on success and 2 once the error window
            // has been closed; only 1 clears l_error.
            bool l_error = true;
            shopRaremanaditeHistoryResponse l_response = null;

            shopRaremanaditeHistoryAPI l_api = new shopRaremanaditeHistoryAPI();
            int l_connect = 0;
            l_api.success_handler = (in_response) => { l_response = in_response; l_connect = 1; };
            l_api.failure_handler = (in_response) =>
            {
                // The failure path sets l_connect only from the error window's callback, so the
                // coroutine stays paused while the window is shown.
                GameSystem.instance.error_window.Open(in_response, false, false, (in_result) =>
                {
                    l_connect = 2;
                });
            };
            l_api.Request();

            yield return new WaitWhile(() => 0 == l_connect);

            if (1 == l_connect)
            {
                l_error = false;
            }

            if (false == l_error)
            {
                string l_history_list = string.Empty;

                // A missing history is treated as an empty list, which produces the no-history
                // message instead of a null access.
                if (null == l_response.history)
                {
                    l_response.history = new List<ShopHistory>();
                }
                if (0 < l_response.history.Count)
                {
                    foreach (var history in l_response.history)
                    {
                        // Each entry adds four lines: the stone count and price, the purchased and
                        // granted split, the purchase time, and a blank separator.
                        l_history_list += string.Format("ショップで【{0}個】を{1}円で購入しました。\n", history.reamanadites, history.price);
                        l_history_list += string.Format("購入分 : {0} 付与分 : {1}\n", history.purchasePoint, history.addPoint);
                        l_history_list += "購入日時 : " + history.dateTime + "\n";
                        l_history_list += "\n";
                    }
                }
                else
                {
                    l_history_list = "購入履歴がありません。";
                }

                Debug.Log("history:" + l_history_list);
                history_text_ = l_history_list;
                // The text is only stored here; _setMessage applies it when the window animation
                // completes.
                history_list_window_animation_.play(_setMessage);
                history_enable_ = true;
                play_back_se_ = true;
                GameSystem.instance.android_backkey.SetEvent(_pushBack);
            }
            else
            {
                // After a failure the error window has already closed, so the screen returns
                // straight to the main buttons.
                _pushBack();
            }
            yield return 0;
        }

        private void _setMessage()
        {
            // After the text is set, MakePixelPerfect resizes the label to fit it, and then the
            // scroll view position is reset to match the new size.
            history_message_.text = history_text_;
            UILabel l_label = history_message_.gameObject.GetComponent<UILabel>();
            l_label.MakePixelPerfect();
            history_scroll_view_.ResetPosition();
        }

        /// <summary>
        /// Called for the terms page; it shows the browser prompt if the page asked for the policy
        /// and otherwise returns to the main buttons.
        /// </summary>
        private void EndPushService()
        {
            if(open_browser_)
            {
                ShowPolicy();
            }
            else
            {
                _pushBack();
            }
        }
    }
}
