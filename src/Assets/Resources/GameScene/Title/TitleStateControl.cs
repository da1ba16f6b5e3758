/*
 * Drives the title screen as a state machine whose nested states each handle one step and move on
 * by calling SetState from the callbacks of requests, popups, fades or windows. The start-up path
 * sets up audio and a fade, checks the server, the terms of service and the device identity, then
 * finds, restores or creates an account and ends in TitleMainState, where the buttons wait for
 * input. Game start fetches the master list, downloads changed master tables page by page, loads
 * home data, reports a jailbroken device and then picks the next scene. States share data through
 * the controller's private fields, such as select_data_, nonce_ and update_master_list_, so each
 * state relies on an earlier state having filled them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebClient.API;

namespace Title
{
	public class TitleStateControl : StateMachineBase<TitleStateControl>
	{
		/// <summary>
		/// Result of comparing one server account with this device, computed by GetUserDataSelect
		/// and dispatched by GoUserDataState.
		/// </summary>
		private enum UserDataSelect
		{
			kNoUpdate,
			kUpdateUUID,
			kUpdateDeviceId,
			kNone
		}

		/// <summary>
		/// Title and body of the confirmation popup opened by TitleCheckCashClearState.
		/// </summary>
		[SerializeField]
		private string clear_cash_title_;
		[SerializeField, TextArea]
		private string clear_cash_text_;
		/// <summary>
		/// Sent with the nonce and the device ID when TitleUserCreateState requests a new account.
		/// </summary>
		[SerializeField]
		private string secret_;
		[SerializeField]
		private UserSelectWindow select_window_;
		[SerializeField]
		private NewUserSelectWindow new_select_window_;
		[SerializeField]
		private TOSWindow tos_window_;
		[SerializeField]
		private TitleInheritWindow inherit_window_;
		/// <summary>
		/// Shown while a popup, window or request state is active, and hidden again on reaching
		/// TitleMainState or on cancelling.
		/// </summary>
		[SerializeField]
		private GameObject mask_;
		[SerializeField]
		private UILabel user_id_label_;
		[SerializeField]
		private UILabel ver_code_label_;
		/// <summary>
		/// Stopped whenever a title button is pushed, and played again once the screen is back to
		/// waiting for input.
		/// </summary>
		[SerializeField]
		private TouchNaviController touch_navi_;
		/// <summary>
		/// Filled by TitleGetNonceState and consumed by TitleUserCreateState.
		/// </summary>
		private string nonce_;
		/// <summary>
		/// Set from the single-account check so that TitleUpdateUuidState knows whether to show its
		/// notice first; reset to kNone when that state exits.
		/// </summary>
		private UserDataSelect user_data_select_;
		/// <summary>
		/// Holds the two accounts returned by the login check; the selection window reopens from
		/// this list on cancel.
		/// </summary>
		private List<loginCheckRespons.UserData> user_data_list_;
		/// <summary>
		/// The account the title screen runs as. Every path into TitleCallState sets it, and
		/// TitleMainState reads its IDs.
		/// </summary>
		private loginCheckRespons.UserData select_data_;
		/// <summary>
		/// Existing account returned with the nonce, offered as the alternative to creating a new
		/// one.
		/// </summary>
		private WebClient.Struct.LoginUserData exist_user_data_;
		/// <summary>
		/// Terms-of-service version from the server, stored only after the user agrees.
		/// </summary>
		private string new_tos_version_;
		/// <summary>
		/// Master version received from the list request; it is stored provisionally first and
		/// committed once the downloads finish.
		/// </summary>
		private string new_master_version_;
		/// <summary>
		/// Filled by TitleGetUserDataState and read by TitleEndState to choose the next scene.
		/// </summary>
		private titleHomeRespons.Loginbonus login_bonus_;
		private List<titleHomeRespons.EventData> event_Adv_;
		/// <summary>
		/// Names of the master tables to download, one paged request sequence per name.
		/// </summary>
		private List<string> update_master_list_;

		public TitleStateControl()
		{
			user_data_select_ = UserDataSelect.kNone;
			user_data_list_ = new List<loginCheckRespons.UserData>();

			// Default used if the download state commits a version before the list request has set
			// one.
			new_master_version_ = "0";
			update_master_list_ = new List<string>();
			clear_cash_title_ = string.Empty;
			clear_cash_text_ = string.Empty;
		}

		//ゲームスタート
		public void pushGameStart()
		{
			// Input stays disabled until a later state or an error window turns it back on.
			GameSystem.instance.input_service.isInputEnable = false;
			touch_navi_.stop();

			GameSystem.instance.cri_manager.PlaySE("common_se", "title", null);

			// Starts the game-start chain: master list, master data, user data, jailbreak check
			// and scene change.
			SetState<TitleGetMasterListState>();
		}

		//キャッシュクリア
		public void pushCashClear()
		{
			GameSystem.instance.input_service.isInputEnable = false;
			touch_navi_.stop();

			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);

			// The confirmation state turns input back on so the popup can be used.
			SetState<TitleCheckCashClearState>();
		}

		//引継ぎ
		public void pushHandover()
		{
			GameSystem.instance.input_service.isInputEnable = false;
			touch_navi_.stop();

			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);

			// The inherit window runs on its own and calls back to return to TitleMainState.
			SetState<TitleWaitInheritState>();
		}

		//サポート
		public void pushSupport()
		{
			// No state change happens here, so TitleMainState stays current behind the popup;
			// input is left enabled.
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
			touch_navi_.stop();
			_checkBrowserJumpSupport();
		}

		protected override void Start()
		{
			// Entry point of the whole title flow.
			SetState<TitleInitState>();
		}

		protected override void OnDestroy()
		{
			// Releases the voice bank that TitleInitState loaded.
			Unload();
		}

		/// <summary>
		/// ブラウザ離脱ボタン押下
		/// </summary>
		private void _checkBrowserJumpSupport()
		{
			//バックキー無効化
			GameSystem.instance.android_backkey.Reset();
			//確認ダイアログ
			var popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			// Both buttons restore the touch navigation, the input and the back-key exit prompt
			// that were suspended while the popup was open.
			popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
				// OKボタンを押した時の処理
				() =>
				{
					Application.OpenURL("http://faq.game.example/contact/faq_list/1775");

					touch_navi_.play();
					GameSystem.instance.input_service.isInputEnable = true;
					//ゲーム終了確認ダイアログ
					GameSystem.instance.android_backkey.SetEvent(_checkExitGame);
				}
			));
			popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
				// キャンセルボタンを押した時の処理
				() =>
				{
					touch_navi_.play();
					GameSystem.instance.input_service.isInputEnable = true;
					//ゲーム終了確認ダイアログ
					GameSystem.instance.android_backkey.SetEvent(_checkExitGame);
				}
			));
			// The final argument disables the blocking panel behind the popup.
			GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？",
				popuplist,
				true	//ブロックパネル無しフラグ
			);
		}

		/// <summary>
		/// 端末バックキーでのゲーム終了可否
		/// </summary>
		private void _checkExitGame()
		{
			// Back-key handler; the back key is reset first so that a second press cannot stack
			// another dialog.
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
			//バックキー無効化
			GameSystem.instance.android_backkey.Reset();
			touch_navi_.stop();

			//ダイアログ表示
			var popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
				// OKボタンを押した時の処理
				() =>
				{
					// Input is disabled before Application.Quit so nothing can be pushed while the
					// application closes.
					GameSystem.instance.input_service.isInputEnable = false;
					//ゲーム終了
					Application.Quit();
				}
			));
			popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
				// キャンセルボタンを押した時の処理
				() =>
				{
					// Re-registers this handler so the back key works again after a cancel.
					touch_navi_.play();
					//バックキー処理を戻す
					GameSystem.instance.android_backkey.SetEvent(_checkExitGame);
				}
			));
			GameSystem.instance.common_popup_window.Open("ゲームを終了します。\nよろしいですか？",
				popuplist,
				true	//ブロックパネル無しフラグ
			);
		}

		/// <summary>
		/// ユーザーデータ変更状態
		/// </summary>
		/// <param name="data_select">Data select.</param>
		private void GoUserDataState(UserDataSelect data_select)
		{
			// kNone matches no case, so nothing happens and the current state stays active.
			switch(data_select)
			{
			case UserDataSelect.kUpdateDeviceId:
				Debug.Log("UpdateDeviceId----------------------");
				SetState<TitleUpdateDeviceIdState>();
				break;
			case UserDataSelect.kUpdateUUID:
				Debug.Log("UpdateUUID----------------------");
				SetState<TitleUpdateUuidState>();
				break;
			case UserDataSelect.kNoUpdate:
				SetState<TitleCallState>();
				break;
			}
		}

		/// <summary>
		/// Compares the server account with this device. A matching device ID and UUID gives
		/// kNoUpdate, a matching device with another UUID gives kUpdateDeviceId, and only a
		/// matching UUID gives kUpdateUUID. For example, device "A" with uuid "u1" checked against
		/// an account with device "B" and uuid "u1" gives kUpdateUUID.
		/// </summary>
		private UserDataSelect GetUserDataSelect(loginCheckRespons.UserData user_data)
		{
			if(user_data.deviceId == GameSystem.instance.deviceId)
			{
				//同一端末
				if(user_data.uuid == GameSystem.instance.uuid)
				{
					//一致（変更なし）
					return UserDataSelect.kNoUpdate;
				}
				else
				{
					//UUID不一致（デバイスID更新）
					return UserDataSelect.kUpdateDeviceId;
				}
			}
			else
			{
				//端末一致なし
				if(user_data.uuid == GameSystem.instance.uuid)
				{
					//ＵＵＩＤのみ一致（UUID更新）
					return UserDataSelect.kUpdateUUID;
				}
				else
				{
					// Neither identifier matches.
					return UserDataSelect.kNone;
				}
			}
		}

		private void SetUserIdLabel(string user_id)
		{
			// For example, user_id "123" is shown as "ID:123".
			user_id_label_.text = string.Format("ID:{0}", user_id);
			user_id_label_.gameObject.SetActive(true);
		}

		private void SetGameVersionLabel(string in_ver_code)
		{
			ver_code_label_.text = string.Format("ver {0}", in_ver_code);
			ver_code_label_.gameObject.SetActive(true);
		}

		private void Unload()
		{
			// Pairs with the LoadACB call in TitleInitState.
			GameSystem.instance.cri_manager.UnloadACB("title_voice");
		}



		#region state
		/// <summary>
		/// キャッシュクリア確認
		/// </summary>
		public class TitleCheckCashClearState : StateBase<TitleStateControl>
		{
			/// <summary>
			/// Input is re-enabled here because pushCashClear turned it off, and the popup needs
			/// it.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log("Title Check CashClear");
				state_machine_.mask_.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = true;
				//ダイアログ表示
				var popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					// OKボタンを押した時の処理
					_pushOk));
				popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
					_pushCancel));
				// The false flag opens the popup with a blocking panel behind it.
				GameSystem.instance.common_popup_window.Open(state_machine_.clear_cash_title_,
					state_machine_.clear_cash_text_,
					popuplist,
					false   //ブロックパネル有りフラグ
				);
			}

			private void _pushOk()
			{
				// OK moves on to the actual clearing; Cancel hides the mask and returns to
				// waiting.
				state_machine_.SetState<TitleRunCashClearState>();
			}

			private void _pushCancel()
			{
				state_machine_.mask_.SetActive(false);
				state_machine_.SetState<TitleMainState>();
			}
		}

		/// <summary>
		/// キャッシュクリア
		/// </summary>
		public class TitleRunCashClearState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				Debug.Log("Title Run CashClear");
				// Resets the stored master version to "0" and commits it before cleaning the
				// cache. Complete runs as the callback of the clean.
				GameSystem.instance.SetMasterVersion("0", true);
				GameSystem.instance.download_manager.CleanCache(Complete);
			}

			private void Complete()
			{
				Debug.Log("Clear Cache-----------------");
				//ダイアログ表示
				var popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					// OKボタンを押した時の処理
					_pushOk));
				// OK on this notice returns to TitleMainState.
				GameSystem.instance.common_popup_window.Open("キャッシュクリアしました。",
					popuplist,
					false   //ブロックパネル有りフラグ
				);
			}

			private void _pushOk()
			{
				state_machine_.SetState<TitleMainState>();
			}
		}

		/// <summary>
		/// 引き継ぎクラス
		/// </summary>
		public class TitleWaitInheritState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				Debug.Log("Title Wait Inherit");
				state_machine_.mask_.SetActive(true);
				// The window receives _close as its callback, so control returns here only when
				// the window finishes.
				state_machine_.inherit_window_.StartState(_close);
			}

			private void _close()
			{
				state_machine_.mask_.SetActive(false);
				state_machine_.SetState<TitleMainState>();
			}
		}

		/// <summary>
		/// マスターデータをダウンロード状態
		/// </summary>
        public class TitleGetMasterDataStateBase : StateBase<TitleStateControl>
        {
			/// <summary>
			/// Per-table download state; the coroutine resets it at the start of each table.
			/// </summary>
			private string master_table_name_ = string.Empty;
			/// <summary>
			/// A single API object is reused for every page and table, and its handlers are
			/// reassigned before each request.
			/// </summary>
			private titleMasterAPI title_master_ = new titleMasterAPI();
			private string json_text_ = string.Empty;
			private int now_count_;
			private int max_count_;
			private bool is_complete_;

            public override void OnEnter()
            {
                // With nothing to download, the version is committed right away and the flow moves
                // on to user data.
                if (state_machine_.update_master_list_ == null ||
                    state_machine_.update_master_list_.Count == 0)
                {
                    //ダウンロードの必要がないので、次の状態へ
                    GoNextState();
				}
				else
				{
                    // Runs the download as a coroutine on the controller so that it can wait a
                    // frame at a time for each table to finish.
                    state_machine_.StartCoroutine(DownloadMaster());
				}
			}

			/// <summary>
			/// マスターデータダウンロード
			/// </summary>
			/// <returns>The master.</returns>
			private IEnumerator DownloadMaster()
			{
                // Tables are fetched one after another. A new table starts only after complete()
                // sets is_complete_ for the current one.
                for (int i = 0; i < state_machine_.update_master_list_.Count; i++)
				{
					// Resets the paging state so that each table starts at page 0 with empty text.
					now_count_ = 0;
					max_count_ = 0;
					json_text_ = string.Empty;
					is_complete_ = false;

					master_table_name_ = state_machine_.update_master_list_[i];
					connection(master_table_name_);

					// Polls once per frame until the callback chain started by connection()
					// reaches complete().
					while(is_complete_ == false)
					{
						yield return null;
                    }

					// Forces a collection after each table, since a whole table's text was just
					// built up as one string.
					System.GC.Collect();
				}

				// Reached only after every table in the list has completed.
				GoNextState();
			}

			/// <summary>
			/// 通信
			/// </summary>
			/// <param name="in_master_tabel_name">In master tabel name.</param>
			protected virtual void connection(string in_master_tabel_name)
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				master_table_name_ = in_master_tabel_name;
				title_master_.success_handler = requestSuccess;
				title_master_.failure_handler = requestFailure;
				// Requests the page given by now_count_, sent as a string.
				title_master_.Request(master_table_name_, now_count_.ToString());
			}

			/// <summary>
			/// 通信成功
			/// </summary>
			/// <param name="in_response">In response.</param>
			protected void requestSuccess(titleMasterResponse in_response)
			{
				// Appends each page's text and asks for the next page while pages remain. With
				// maxPage 3, page 0 requests page 1, page 1 requests page 2, and page 2 fails 2 <
				// 2 and completes. A maxPage of 0 or 1 completes after the first page.
				now_count_ = in_response.masterData.page;
				max_count_ = in_response.masterData.maxPage;
				json_text_ += in_response.masterData.stringData;

				if (now_count_ < (max_count_ - 1))
				{
					now_count_ ++;
					connection(master_table_name_);
				}
				else
				{
					complete();
				}
			}

			/// <summary>
			/// 通信失敗
			/// </summary>
			/// <param name="in_error">In error.</param>
			protected virtual void requestFailure(ErrorClass in_error)
			{
				// Input is re-enabled so the error window can be used; its callback retries.
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
			}

			/// <summary>
			/// Retries the same table at the current now_count_, keeping the text already received.
			/// </summary>
			private void _errorCallback(bool in_result)
			{
				GameSystem.instance.input_service.isInputEnable = false;
				connection(master_table_name_);
			}

			/// <summary>
			/// 通信完了
			/// </summary>
			protected virtual void complete()
			{
				// Hands the joined JSON for the table to the master data service, then releases
				// the wait loop in DownloadMaster.
				GameSystem.instance.master_data_service.SetMaster(master_table_name_, json_text_);
				is_complete_ = true;
			}

			/// <summary>
			/// 次の状態へ
			/// バージョン情報格納レール修正対応
			/// </summary>
			private void GoNextState()
            {
                // Commits the new master version only now, after all tables are stored; the list
                // state set it only provisionally.
                GameSystem.instance.SetMasterVersion(
                    state_machine_.new_master_version_, 
                    true
                );
				state_machine_.SetState<TitleGetUserDataState>();
			}
		}

		/// <summary>
		/// マスターデータリストを取得状態
		/// </summary>
		public class TitleGetMasterListState : StateBase<TitleStateControl>
		{
			private titleMasterListAPI api_ = new titleMasterListAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			/// <summary>
			/// 通信成功
			/// </summary>
			/// <param name="respons">Respons.</param>
			private void Success(titleMasterListRespons respons)
            {
                // The version is stored provisionally (false) so that it is committed only once
                // the data has been downloaded.
                state_machine_.new_master_version_ = respons.masterVersion.ToString();

				//マスターバージョンを仮更新.
                GameSystem.instance.SetMasterVersion(
					state_machine_.new_master_version_, 
					false
				);

				// A non-empty list hands the table names to the download state; otherwise the
				// version is committed at once.
				if (respons.masterData.Count != 0)
				{
                    //更新対象のマスターあり
                    state_machine_.update_master_list_ = respons.masterData;
					state_machine_.SetState<TitleGetMasterDataStateBase>();
				}
				else
				{
					//更新対象のマスターなし
                    GameSystem.instance.SetMasterVersion(
                        state_machine_.new_master_version_,
                        true    //本更新
                    );
					// The loading indicator is hidden on this path only; the download path goes on
					// showing it.
					GameSystem.instance.loading_indicator.SetActive(false);
					state_machine_.SetState<TitleGetUserDataState>();
				}

            }

			/// <summary>
			/// 通信失敗
			/// </summary>
			/// <param name="responce">Responce.</param>
			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				// The error window's callback reconnects, so a failed request is retried until it
				// succeeds.
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				api_.success_handler = Success;
				api_.failure_handler = Error;
				// Without a master cache the request sends "0"; otherwise it sends the stored
				// version, so the server can list only the tables that changed.
				var masterVersion = (!GameSystem.instance.master_data_service.is_cache) ? 
					"0" :
					    GameSystem.instance.masterVersion;
				api_.Request(masterVersion);
			}
		}

		/// <summary>
		/// 呼ばれる処理
		/// </summary>
		public class TitleCallState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				// Picks a random cue from the title voice bank. Random.Range with int arguments
				// excludes the upper bound, so the index lies within 0 to Count - 1 and the bank
				// must hold at least one cue.
				List<CriAtomEx.CueInfo> cue_info_list = GameSystem.instance.cri_manager.GetCueInfoList("title_voice");
				string cue_name = cue_info_list[UnityEngine.Random.Range(0, cue_info_list.Count)].name;
				Debug.Log("Title Call :" + cue_name);
				GameSystem.instance.cri_manager.PlayVoice("title_voice", cue_name, null);

				// Each account path passes through here on its way to TitleMainState.
				state_machine_.SetState<TitleMainState>();
			}
		}

		/// <summary>
		/// アプリバージョンチェック状態
		/// </summary>
		public class TitleCheckAppVersionState : StateBase<TitleStateControl>
		{
			private loginCheckServerAPI api_ = new loginCheckServerAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			private void Success(loginCheckServerRespons response)
			{
				// Status 1 swaps the server path for one from the response and sets the resource
				// and HTML paths to fixed values. Any other status keeps the current paths.
				if(response.status == 1)
				{
					Debug.Log("接続先切り替え");
					//サーバーURL変更
					WebClient.WebConfig.SERVER_PATH = response.serverPath;
                    //リソースサーバ変更
                    WebClient.WebConfig.RESOURCE_PATH = "https://stg.game.example/resource_rev/";
                    //HTMLサーバ変更	
                    WebClient.WebConfig.HTML_PATH = "https://stg.game.example/html_rev/";
				}
				//TOSバージョンチェックへ
				state_machine_.SetState<TitleCheckTOSVersionState>();
			}

			/// <summary>
			/// Same pattern as the other request states: hide the indicator, enable input for the
			/// error window, then reconnect from its callback.
			/// </summary>
			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				api_.success_handler = Success;
				api_.failure_handler = Error;
				// Success always moves on to the terms-of-service version check.
				api_.Request();
			}
		}

		/// <summary>
		/// バックアップＩＤ確認状態
		/// </summary>
		public class TitleCheckBackupIdState : StateBase<TitleStateControl>
		{
			/// <summary>
			/// Decides how to find the account: no device ID shows a popup, no stored UUID goes to
			/// the nonce request, and otherwise the server login check runs.
			/// </summary>
			public override void OnEnter()
			{
				// An empty device ID blocks the flow; the popup's OK re-enters this state to check
				// again.
				if(string.IsNullOrEmpty(GameSystem.instance.deviceId))
				{
					GameSystem.instance.input_service.isInputEnable = true;
					//WiFiオフの処理
					List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
						// OKボタンを押した時の処理
						OnPush));
					GameSystem.instance.common_popup_window.Open("WiFiの設定をONに下さい。", popuplist);
				}
				else if(string.IsNullOrEmpty(GameSystem.instance.GetUUID()))
				{
					//ユーザーデータ作成へ
					state_machine_.SetState<TitleGetNonceState>();
				}
				else
				{
					//ユーザーデータ読込へ
					state_machine_.SetState<TitleCheckUserDataState>();
				}
			}

			/// <summary>
			/// Re-entering the same state repeats the device ID check after the user dismisses the
			/// popup.
			/// </summary>
			private void OnPush()
			{
				state_machine_.SetState<TitleCheckBackupIdState>();
			}
		}

		/// <summary>
		/// 脱獄チェック状態
		/// </summary>
		public class TitleCheckBreakState : StateBase<TitleStateControl>
		{
			private usersPrisonBreakAPI api_ = new usersPrisonBreakAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				// Only a jailbroken device triggers the report request; either path ends in
				// TitleEndState.
				if(GameSystem.instance.IsJailbroken())
				{
					Connect();
				}
				else
				{
					MoveNextScene();
				}
			}

			private void Success(usersPrisonBreakRespons response)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				MoveNextScene();
            }

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				api_.success_handler = Success;
				api_.failure_handler = Error;
				api_.Request();
			}

			private void MoveNextScene()
			{
				state_machine_.SetState<TitleEndState>();
			}
		}

		/// <summary>
		/// 利用規約状態
		/// </summary>
		public class TitleCheckTOSState : StateBase<TitleStateControl>
		{
			/// <summary>
			/// Set by the webview message handler when the policy link is chosen, and read by Next
			/// when the webview closes.
			/// </summary>
			private bool open_browser_;

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				state_machine_.tos_window_.Open(OnClose);
			}

			/// <summary>
			/// Agreement stores the new TOS version and continues. Refusal shows the terms in a
			/// webview, and the TOS window opens again afterwards.
			/// </summary>
			private void OnClose(bool is_agree)
			{
				if(is_agree)
				{
					GameSystem.instance.SetTOSVersion(state_machine_.new_tos_version_);
					GameSystem.instance.input_service.isInputEnable = false;
					state_machine_.SetState<TitleCheckBackupIdState>();
				}
				else
				{
					OpenWebview();
				}
			}

			private void OpenWebview()
			{
				// Cleared before each webview session so that an earlier policy request does not
				// carry over.
				open_browser_ = false;

                GameSystem.instance.webview_window.SetReceivedMessage(
                    (UniWebViewMessage message) =>
					{
						// A message with the path "openPolicy" marks the browser request and calls
						// the webview's button handler.
						if (message.path == "openPolicy")
						{
                            open_browser_ = true;
							GameSystem.instance.webview_window.OnClickButton();
						}
					}
				);

				GameSystem.instance.webview_window.Open(WebClient.WebViewURL.TOS_URL, Next);
			}

			/// <summary>
			/// Runs when the webview closes. It goes to the browser confirmation only if the policy
			/// message arrived; otherwise it reopens the TOS window.
			/// </summary>
			private void Next()
			{
				if (open_browser_)
				{
					OpenBrowser();
				}
				else
				{
					OnEnter();
				}
			}

			private void OpenBrowser()
			{
				var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					() =>
					{
						// Both choices re-enter OnEnter, so the TOS window is shown again until
						// the user agrees.
						Application.OpenURL(WebClient.WebViewURL.POLICY_URL);
						OnEnter();
					}
				));
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
					() =>
					{
						OnEnter();
					}
				));
				GameSystem.instance.common_popup_window.Open("ブラウザを開きます。\nよろしいですか？", list);
			}
		}

		/// <summary>
		/// 利用規約更新状態
		/// </summary>
		public class TitleCheckTOSVersionState : StateBase<TitleStateControl>
		{
			private termsServiceAPI terms_service_ = new termsServiceAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			private void Success(termsServiceResponse response)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				state_machine_.new_tos_version_ = response.termsServiceVer;
				// The TOS window is shown only when GameSystem decides this version needs showing;
				// otherwise the flow skips straight to the backup ID check.
				if(GameSystem.instance.IsShowTOS(state_machine_.new_tos_version_) )
				{
					//利用規約
					state_machine_.SetState<TitleCheckTOSState>();
				}
				else
				{
					//利用規約はなし
					state_machine_.SetState<TitleCheckBackupIdState>();
				}
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				terms_service_.success_handler = Success;
				terms_service_.failure_handler = Error;
				terms_service_.Request();
			}
		}

		/// <summary>
		/// ユーザーデータ確認
		/// </summary>
		public class TitleCheckUserDataState : StateBase<TitleStateControl>
		{
			private loginCheckAPI login_check_ = new loginCheckAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			private void Success(loginCheckRespons responce)
			{
				// Cleared first so that only the single-account path leaves a value for
				// TitleUpdateUuidState.
				state_machine_.user_data_select_ = UserDataSelect.kNone;
				// No account for this UUID clears the stored UUID and falls back to the nonce
				// path, the same as a device with no UUID.
				if(responce.userData == null)
				{
					//UserIDのみで、該当データなしは、UUIDだけでは復活出来ないので.
					GameSystem.instance.SetUUID(null);
					//UserData無し
					state_machine_.SetState<TitleGetNonceState>();				}
				else if(responce.userData.Count == 1)
				{
					// One account is used directly: the device comparison picks the update or call
					// state.
					state_machine_.select_data_ = responce.userData[0];
					state_machine_.user_data_select_ = state_machine_.GetUserDataSelect(
						responce.userData[0]);
					state_machine_.GoUserDataState(state_machine_.user_data_select_);
				}
				else if(responce.userData.Count == 2)
				{
					// Two accounts are left for the user to choose between. A count other than 1
					// or 2 matches no branch and leaves the state unchanged.
					state_machine_.user_data_list_ = responce.userData;
					//２人、ユーザー選択
					state_machine_.SetState<TitleSelectUserDataState>();
				}
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;

				login_check_.success_handler = Success;
				login_check_.failure_handler = Error;
				// Sends the stored UUID and device ID; the response lists the accounts matching
				// them.
				login_check_.Request(GameSystem.instance.uuid, GameSystem.instance.deviceId);
			}
		}

		/// <summary>
		/// ゲーム終了状態へ（ホーム、チュートリアル）
		/// </summary>
		public class TitleEndState : StateBase<TitleStateControl>
		{
			/// <summary>
			/// Picks the scene that follows the title from the tutorial flag, the resources to
			/// update, the event scenarios and the login bonus.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log("Title End");
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.cri_manager.StopBGM(500);

				// Tutorial users get a tutorial sequence override. They go first to the tutorial
				// download scene if tutorial or voice resources need updating, and otherwise to
				// the home menu.
				if(GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
				{
					//チュートリアル
					List<MasterResourcesData> resource_list = GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.TutorialAndVoice);
					if(resource_list != null && resource_list.Count > 0)
					{
						//ダウンロード画面
						GameSystem.instance.scene_manager.NextScene(SceneName.TutorialDownload);
						Tutorial.TutorialSequence builder_ = new Tutorial.TutorialSequence();
						GameSystem.instance.scene_manager.SetOverrideSequence(builder_.CreateTutorialSequence(GameSystem.instance.user_parameter_.user_data_.tutorialFlag));
					}
					else
					{
						//チュートリアル画面へ移行
						Tutorial.TutorialSequence builder_ = new Tutorial.TutorialSequence();
						GameSystem.instance.scene_manager.SetOverrideSequence(builder_.CreateTutorialSequence(GameSystem.instance.user_parameter_.user_data_.tutorialFlag));
						GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
					}

				}
				else
				{
					// Passes the login bonus data received in TitleGetUserDataState to the login
					// bonus scene through a static field.
					LoginBonus.LoginBonusParam.LoginBonus = state_machine_.login_bonus_.loginBonusData;

					//ADVシナリオ読み込み
					if (state_machine_.event_Adv_ != null)
					{
						// Keeps only events with a script name and a viewFlag of 0. If event_Adv_
						// is null, the static eventData is left unchanged.
						var scriptName = state_machine_.event_Adv_.FindAll(x => x.scriptName != string.Empty);
						LoginADV.LoginADVParam.eventData = scriptName.FindAll(x => x.viewFlag == 0);
					}
                    //更新リソースあり
                    List<MasterResourcesData> resource_list = GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.All);
					// Pending resource updates always go to the Download scene; only when there
					// are none does it choose an event scenario, the login bonus or home.
					if(resource_list == null || resource_list.Count == 0)
					{
						//ADVシナリオ
						if (LoginADV.LoginADVParam.eventData != null && LoginADV.LoginADVParam.eventData.Count > 0)
						{
							// Plays the first pending event scenario and removes it from the list,
							// with the login bonus scene set as the scene after the adventure.
							LoginADV.LoginADVParam.EventInfomation = LoginADV.LoginADVParam.eventData[0].informationId;
							var adventure = new Adventure.AdventureData();
							adventure.script_name = LoginADV.LoginADVParam.eventData[0].scriptName;
							Adventure.AdventureSystem.adventure_data = adventure;

							//終わったので削除
							LoginADV.LoginADVParam.eventData.Remove(LoginADV.LoginADVParam.eventData[0]);
							adventure.next_scene_name = SceneName.LoginBonus;
							GameSystem.instance.scene_manager.NextScene(SceneName.Adventure);
							return;
						}
						//ログインボーナスシーン
						else if (state_machine_.login_bonus_.loginBonusData != null
						    && state_machine_.login_bonus_.loginBonusData.Count > 0)
						{
							// The login bonus scene is used only if bonus data is present;
							// otherwise the flow goes to the home menu.
							GameSystem.instance.scene_manager.NextScene(SceneName.LoginBonus);
						}
						else
						{
							//なにも無いので、holeへ
                            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
						}
                    }
                    else
                    {
						//あり
						GameSystem.instance.scene_manager.NextScene(SceneName.Download);
					}
				}
			}
		}

		/// <summary>
		/// ナンス取得状態
		/// </summary>
		public class TitleGetNonceState : StateBase<TitleStateControl>
		{
			private loginNonceAPI login_nonce = new loginNonceAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			private void Success(loginNonceRespons responce)
			{
				// The nonce is kept for the account creation request whichever branch follows.
				state_machine_.nonce_ = responce.nonce;
				if(responce.userData == null)
				{
					//データ無しならユーザー作成へ
					state_machine_.SetState<TitleUserCreateState>();
				}
				else
				{
					//データありならユーザー選択へ
					GameSystem.instance.loading_indicator.SetActive(false);
					// An existing account for this device is offered against creating a new one;
					// the loading indicator is hidden because a window follows.
					state_machine_.exist_user_data_ = responce.userData;
					state_machine_.SetState<TitleSelectNewUserDataState>();
				}
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				login_nonce.success_handler = Success;
				login_nonce.failure_handler = Error;
				login_nonce.Request();
			}
		}

		/// <summary>
		/// ユーザーデータ状態
		/// </summary>
		public class TitleGetUserDataState : StateBase<TitleStateControl>
		{
			private titleHomeAPI title_home_ = new titleHomeAPI();

			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				Connect();
			}

			private void Success(titleHomeRespons responce)
			{
				// Stores the user data before TitleEndState reads its tutorial flag.
				GameSystem.instance.user_parameter_.SetUserData(responce.userData);

				state_machine_.event_Adv_ = responce.eventData;
				state_machine_.login_bonus_ = responce.loginBonus;

				// A fixed placeholder user name is replaced with another fixed name, and a warning
				// is logged.
				if(GameSystem.instance.user_parameter_.user_data_.userName.Equals("サンプルマン"))
				{
					GameSystem.instance.user_parameter_.user_data_.userName = "ハルト";
					Debug.LogWarning("override name : サンプルマン to" + GameSystem.instance.user_parameter_.user_data_.userName);
				}
				GameSystem.instance.loading_indicator.SetActive(false);
				// Continues with the jailbreak check, which leads to TitleEndState.
				state_machine_.SetState<TitleCheckBreakState>();
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				title_home_.success_handler = Success;
				title_home_.failure_handler = Error;
				title_home_.Request();
			}
		}

		/// <summary>
		/// 初期化状態
		/// </summary>
		public class TitleInitState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				// Input stays off through the fades and checks until a later state enables it.
				GameSystem.instance.input_service.isInputEnable = false;
				GameSystem.instance.SetDeviceId();
				GameSystem.instance.cri_manager.LoadACB("title_voice");
				GameSystem.instance.cri_manager.PlayBGM("main_bgm", "title", null, 500);
				Debug.Log("Title Init");
				// The next state starts only from the fade's completion callback.
				GameSystem.instance.fade_controller.Fade(0, 1.0f, _nextState);
			}

			private void _nextState()
			{
				state_machine_.SetState<TitleStartState>();
			}
		}

		/// <summary>
		/// 待機状態
		/// </summary>
		public class TitleMainState : StateBase<TitleStateControl>
		{
			/// <summary>
			/// Waiting state. It shows the version and ID labels, records the selected account's
			/// IDs, hides the mask, enables input and arms the back-key exit prompt.
			/// </summary>
			public override void OnEnter()
			{
				state_machine_.SetGameVersionLabel(GameSystem.instance.appVersion);
				// Depends on select_data_, which every path into TitleCallState sets before this
				// state is entered.
				GameSystem.instance.SetPublicId(state_machine_.select_data_.publicId);
				GameSystem.instance.SetUserId(state_machine_.select_data_.userId);
				state_machine_.SetUserIdLabel(state_machine_.select_data_.publicId);
				state_machine_.mask_.SetActive(false);
				state_machine_.touch_navi_.play();
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.android_backkey.SetEvent(state_machine_._checkExitGame);
				Debug.Log("Title Main");
			}

			/// <summary>
			/// Removes the back-key handler so it does not fire during later states.
			/// </summary>
			public override void OnExit()
			{
				GameSystem.instance.android_backkey.Reset();
			}
		}

		/// <summary>
		/// 新規・既存ユーザー選択状態
		/// </summary>
		public class TitleSelectNewUserDataState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				state_machine_.mask_.SetActive(true);
				// The window reports whether the user chose a new account or the existing one.
				state_machine_.new_select_window_.Open(state_machine_.exist_user_data_, OnSelect);
			}

			private void OnSelect(bool is_new)
			{
				if(is_new == true)
				{
					//新規
					state_machine_.SetState<TitleUserCreateState>();
				}
				else
				{
					// Choosing the existing account adopts its UUID and copies its IDs into
					// select_data_. No update request is made on this path.
					GameSystem.instance.SetUUID(state_machine_.exist_user_data_.uuid);

					state_machine_.select_data_ = new loginCheckRespons.UserData();
					state_machine_.select_data_.uuid = state_machine_.exist_user_data_.uuid;
					state_machine_.select_data_.userId = state_machine_.exist_user_data_.userId;
					state_machine_.select_data_.publicId = state_machine_.exist_user_data_.publicId;
					state_machine_.SetState<TitleCallState>();
				}
			}
		}

		/// <summary>
		/// ユーザー選択状態
		/// </summary>
		public class TitleSelectUserDataState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				// Hides the loading indicator left on by the login check request.
				GameSystem.instance.loading_indicator.SetActive(false);
				state_machine_.mask_.SetActive(true);
				state_machine_.select_window_.Open(state_machine_.user_data_list_ , OnSelect);
			}

			private void OnSelect(loginCheckRespons.UserData data)
			{
				// The choice is stored before confirming; OK uses it, and Cancel reopens the list.
				state_machine_.select_data_ = data;
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					// OKボタンを押した時の処理
					OnOK));
				popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,
					OnCancel));
				// For example, level 5 and name "Ken" produce "Lv.5 Ken" followed by the
				// confirmation line.
				string titleText = "Lv."+data.userLevel+" "+data.userName + "\nでよろしいですか？";
				GameSystem.instance.common_popup_window.Open(titleText, popuplist);
			}

			private void OnOK()
			{
				// The comparison result goes to a local variable while the field stays kNone, so
				// TitleUpdateUuidState skips its notice on this path.
				state_machine_.user_data_select_ = UserDataSelect.kNone;
				UserDataSelect data_select = state_machine_.GetUserDataSelect(state_machine_.select_data_);
				state_machine_.GoUserDataState(data_select);
			}

			private void OnCancel()
			{
				state_machine_.select_window_.Open(state_machine_.user_data_list_ , OnSelect);
			}
		}

		/// <summary>
		/// スタート状態
		/// </summary>
		public class TitleStartState : StateBase<TitleStateControl>
		{
			public override void OnEnter()
			{
				Debug.Log("Title Start");
				// The next state starts only from the fade's completion callback.
				GameSystem.instance.fade_controller.Fade(0.5f, 0, _nextState);
			}

			private void _nextState()
			{
				state_machine_.SetState<TitleCheckAppVersionState>();
			}
		}

		/// <summary>
		/// デバイスID更新状態
		/// </summary>
		public class TitleUpdateDeviceIdState : StateBase<TitleStateControl>
		{
			private loginUpdatedeviceidAPI login_updatedeviceid_ = new loginUpdatedeviceidAPI();

			public override void OnEnter()
			{
				// Connects at once with no notice popup.
				Connect();
			}

			private void Success(loginUpdatedeviceidRespons respons)
			{
				// The UUID returned in the response's insert field becomes the stored UUID.
				GameSystem.instance.SetUUID(respons.insert);
				state_machine_.SetState<TitleCallState>();
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				login_updatedeviceid_.success_handler = Success;
				login_updatedeviceid_.failure_handler = Error;
				// Sends the selected account's UUID with this device's ID.
				login_updatedeviceid_.Request(state_machine_.select_data_.uuid, GameSystem.instance.deviceId);
			}
		}

		/// <summary>
		/// UUID更新状態
		/// </summary>
		public class TitleUpdateUuidState : StateBase<TitleStateControl>
		{
			private loginUpdateuuidAPI login_updateuuid_ = new loginUpdateuuidAPI();

			public override void OnEnter()
			{
				// The notice popup appears only when the single-account check chose kUpdateUUID;
				// otherwise the request goes straight out.
				if(state_machine_.user_data_select_ == UserDataSelect.kUpdateUUID)
				{
					GameSystem.instance.loading_indicator.SetActive(false);
					GameSystem.instance.input_service.isInputEnable = true;
					List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> popuplist = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					popuplist.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
						ClosePopup));
					GameSystem.instance.common_popup_window.Open("端末識別情報を変更します", popuplist);
				}
				else
				{
					//選択無しの時、もしくは、iOS時
					ClosePopup();
				}
			}

			/// <summary>
			/// Resets the selection so a later visit does not reuse it.
			/// </summary>
			public override void OnExit()
			{
				state_machine_.user_data_select_ = UserDataSelect.kNone;
			}

			private void ClosePopup()
			{
				Connect();
			}

			private void Success(loginUpdateuuidRespons responce)
			{
				// On success the selected account's UUID replaces the stored one.
				GameSystem.instance.SetUUID(state_machine_.select_data_.uuid);
				state_machine_.SetState<TitleCallState>();
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				login_updateuuid_.success_handler = Success;
				login_updateuuid_.failure_handler = Error;
				// Sends the stored UUID and the current device ID.
				login_updateuuid_.Request(GameSystem.instance.uuid, GameSystem.instance.deviceId);
			}
		}

		/// <summary>
		/// ユーザー作成状態
		/// </summary>
		public class TitleUserCreateState : StateBase<TitleStateControl>
		{
			private loginSignatureAPI login_signature = new loginSignatureAPI();

			public override void OnEnter()
			{
				// Reached from the nonce state, either with no existing account or when the user
				// chooses a new one.
				Connect();
			}

			private void Success(loginSignatureRespons responce)
			{
				// The new account's UUID and user ID are stored, and select_data_ is built so
				// TitleMainState can show its public ID.
				GameSystem.instance.SetUUID(responce.loginData.uuid);
				GameSystem.instance.SetUserId(responce.loginData.userId);

				state_machine_.select_data_ = new loginCheckRespons.UserData();
				state_machine_.select_data_.uuid = responce.loginData.uuid;
				state_machine_.select_data_.userId = responce.loginData.userId;
				state_machine_.select_data_.publicId = responce.loginData.publicId;
				state_machine_.SetState<TitleCallState>();
			}

			private void Error(ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, false, false, EndError);
			}

			private void EndError(bool result)
			{
				Connect();
			}

			private void Connect()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;

				login_signature.success_handler = Success;
				login_signature.failure_handler = Error;
				// Depends on nonce_ from TitleGetNonceState, so this state must follow it.
				login_signature.Request(state_machine_.nonce_, state_machine_.secret_, GameSystem.instance.deviceId);
			}
		}
		#endregion state
	}
}
