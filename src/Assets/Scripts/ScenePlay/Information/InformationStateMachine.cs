/*
 * Drives the notice screen as a chain of nested states that share the banner manager, the
 * background loader and a selected notice id on the outer machine. Start enters the init state,
 * which reads an optional int scene parameter and then fetches the notice list. A non-empty list
 * builds banners and loads the background and web view before the main state turns input on; an
 * empty list shows a popup that leads home. Back or hiding the web view sends the read list, and
 * the end state then chooses the login bonus or home scene.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.API;
using WebClient.Struct;
using LoginBonus;

namespace Information
{
    public class InformationStateMachine : StateMachineBase<InformationStateMachine>
    {
        [SerializeField]
        private InformationBannerManager info_banner_manager_;

        [SerializeField]
        private BgLoader bg_loader_;

        /// <summary>
        /// Notice id taken from an int scene parameter; it stays 0 when no such parameter is given,
        /// and is passed to createBannerList along with the fetched notices.
        /// </summary>
        private int select_info_id_;

        /// <summary>
        /// Gives the banner manager pushBack as its back action, so leaving from the banner side
        /// runs the same read-and-exit path as the Android back key registered by the main state.
        /// </summary>
        public void setBackKey()
        {
            //アンドロイドのバックキーによる戻る処理をバナー用に戻す
            info_banner_manager_.setBackKey(new System.Action(pushBack));
        }

        /// <summary>
        /// Shared exit path: input is locked first so nothing can be pressed while the web view
        /// hides and the read list is sent; it stays locked until a read request fails or the
        /// object is destroyed.
        /// </summary>
        public void pushBack()
        {
            //全ボタン無効
            GameSystem.instance.input_service.isInputEnable = false;
            info_banner_manager_.hideWebView();
            //キャンセル音
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
            //リード通信へ移行
            this.SetState<InformationReadConnectionState>();
        }

        protected override void Start()
        {
            this.SetState<InformationInitState>();
        }

        /// <summary>
        /// Restores input on teardown, since the end state changes scene while input is still
        /// disabled.
        /// </summary>
        protected override void OnDestroy()
        {
            GameSystem.instance.input_service.isInputEnable = true;
        }

        /// <summary>
        /// 終了状態
        /// </summary>
        public class InformationEndState : StateBase<InformationStateMachine>
        {
            /// <summary>
            /// エントリーポイント相当
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
               
                // The login bonus scene is chosen only when LoginBonusParam holds at least one
                // entry; a null or empty list goes straight to home.
                if(LoginBonusParam.LoginBonus != null && LoginBonusParam.LoginBonus.Count > 0)
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.LoginBonus);
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            }
        }

        

        public class InformationInitState : StateBase<InformationStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Information Init");
                //全ボタン無効
                GameSystem.instance.input_service.isInputEnable = false;

                // Only an int parameter is taken as the notice id; a missing parameter or one of
                // another type leaves select_info_id_ unchanged.
                if (GameSystem.instance.scene_manager.GetParameter<object>() != null && GameSystem.
                    instance.scene_manager.GetParameter<object>().GetType() == typeof(int))
                {
                    state_machine_.select_info_id_ = GameSystem.instance.scene_manager.GetParameter<int>();
                }

                //バナー用のバックキーのイベントセット
                state_machine_.setBackKey();

                //インフォメーション取得へ移行
                state_machine_.SetState<InformationConnectionState>();

            }
        }
        

        /// <summary>
        /// インフォメーション取得ステート
        /// </summary>
        public class InformationConnectionState : StateBase<InformationStateMachine>
        {
            /// <summary>
            /// インフォメーション通信API
            /// </summary>
            private informationListAPI info_list_ = new informationListAPI();

            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Information Connection");
                _connection();

            }

            /// <summary>
            /// 通信処理
            /// </summary>
            private void _connection()
            {
                //ローディングインジケーター表示
                GameSystem.instance.loading_indicator.SetActive(true);
                //情報取得
                info_list_.success_handler = _requestSuccess;
                // Handlers are attached before Request, and this method runs again on every retry
                // from _errorCallback.
                info_list_.failure_handler = _requestFailure;
                info_list_.Request();
            }

            /// <summary>
            /// リクエスト成功時
            /// </summary>
            /// <param name="in_response"></param>
            private void _requestSuccess(informationListRespons in_response)
            {
                Debug.Log("通信成功");

                //データがなかった場合は代打演出
                if (in_response.responce.informations.Count <= 0)
                {
                    // With zero notices the banner, web view and read steps are all skipped; the
                    // popup's OK is the only way on.
                    _openNoInfoWindow();
					return;
                }

                //通信したデータをもとにバナーを生成
                state_machine_.info_banner_manager_.InitWebView();

                // The web view is initialised before the banners are built from the response, and
                // the id chosen in the init state goes along with the list.
                state_machine_.info_banner_manager_.createBannerList(in_response.responce.informations, state_machine_.select_info_id_);

                //Webビュー読み込みへ移行する
                state_machine_.SetState<InformationLoadState>();


            }

            /// <summary>
            /// 通信失敗
            /// </summary>
            /// <param name="in_error"></param>
            private void _requestFailure(ErrorClass in_error)
            {
                // Input is turned back on so the error window can be used; the loading indicator
                // is not touched here.
                GameSystem.instance.input_service.isInputEnable = true;
                //エラーウィンドウを表示
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }

            /// <summary>
            /// Whatever in_result is, input is locked again and the same list request is sent once
            /// more.
            /// </summary>
            private void _errorCallback(bool in_result)
            {
                GameSystem.instance.input_service.isInputEnable = false;
                _connection();
            }

            /// <summary>
            /// データがない場合は代打で演出する
            /// </summary>
            private void _openNoInfoWindow()
            {
                //ローディングインジケーター非表示
                GameSystem.instance.loading_indicator.SetActive(false);

                //ok用ボタンデータ(ホーム画面へ遷移)
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ok_button_dates = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                // OK moves straight to the home menu, so this path never reaches the end state or
                // its login bonus check.
                ok_button_dates.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
                {

                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }));

                //システムメッセージ表示
                GameSystem.instance.common_popup_window.Open("お知らせがありません。\nホームへ戻ります。", ok_button_dates, true);

            }

        }

        /// <summary>
        /// ローディング
        /// </summary>
        public class InformationLoadState : StateBase<InformationStateMachine>
        {
            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Information Load");
                //背景の読み込み完了後にWebビューの準備を待つ
                state_machine_.bg_loader_.loadBg("bg_gacha", _readyWebView);

            }

			/// <summary>
			/// Runs only after the background has loaded; it then waits on the banner manager's web
			/// view before calling _complete.
			/// </summary>
			private void _readyWebView()
			{
                state_machine_.info_banner_manager_.waitReadyWebView(_complete);
            }

            private void _complete()
            {
                // Inside the StartScene callback the indicator shown by the connection state is
                // hidden, the web view is opened and its hide event is wired to the read state,
                // all before the machine enters the main state.
                GameSystem.instance.scene_manager.StartScene(() =>
                {
                    //ローディングインジケーター非表示
                    GameSystem.instance.loading_indicator.SetActive(false);

                    state_machine_.info_banner_manager_.open_webview_();

                    state_machine_.info_banner_manager_.hide_webview_ = () =>
                    {
                        state_machine_.SetState<InformationReadConnectionState>();
                    };

                    //メインへ移行
                    state_machine_.SetState<InformationMainState>();

                });

            }


        }

        /// <summary>
        /// メイン
        /// </summary>
        public class InformationMainState : StateBase<InformationStateMachine>
        {
            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                // In the normal flow this is the first point where input is allowed again since
                // the init state locked it.
                Debug.Log("Information Main");

				//全ボタン有効
				GameSystem.instance.input_service.isInputEnable = true;

				//アンドロイドのバックキー処理を登録
				GameSystem.instance.android_backkey.SetEvent(state_machine_.pushBack);
            }

            /// <summary>
            /// 退場時
            /// </summary>
            public override void OnExit()
            {
                //アンドロイドのバックキー処理を解除
                GameSystem.instance.android_backkey.Reset();
            }
        }


        /// <summary>
        /// リードデータ送信ステート
        /// </summary>
        public class InformationReadConnectionState : StateBase<InformationStateMachine>
        {
            //リード通信API
            private informationReadAPI info_read_ = new informationReadAPI();

            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Information Connection");

                //リードデータがない場合は飛ばす
                if (state_machine_.info_banner_manager_.getReadList().Count == 0)
                {
                    // An empty read list leaves nothing to report, so no request is made and the
                    // end state follows directly.
                    _finish();
                    return;
                }

                _connection();

            }

            /// <summary>
            /// 通信処理
            /// </summary>
            private void _connection()
            {
                //情報取得
                info_read_.success_handler = _requestSuccess;
                info_read_.failure_handler = _requestFailure;
                // getReadList is read again here, so a retry after an error sends the list as it
                // stands at that moment.
                info_read_.Request(state_machine_.info_banner_manager_.getReadList());
            }

            /// <summary>
            /// リクエスト成功時
            /// </summary>
            /// <param name="in_response"></param>
            private void _requestSuccess(informationReadRespons in_response)
            {
                Debug.Log("通信成功");

                //終了処理へ
                _finish();


            }

            /// <summary>
            /// 通信失敗
            /// </summary>
            /// <param name="in_error"></param>
            private void _requestFailure(ErrorClass in_error)
            {
                GameSystem.instance.input_service.isInputEnable = true;
                //エラーウィンドウを表示
                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }

            /// <summary>
            /// Same retry pattern as the list fetch: input is locked and the read request is sent
            /// again.
            /// </summary>
            private void _errorCallback(bool in_result)
            {
                GameSystem.instance.input_service.isInputEnable = false;
                _connection();
            }

            private void _finish()
            {
                state_machine_.SetState<InformationEndState>();

            }

        }
    }
}
