/*
 * Runs the account takeover dialog as a state machine. The player enters an ID and a password with
 * the on-screen keyboard. The server first checks them and returns the account's user name; after
 * a confirm popup, a second request performs the takeover and passes the returned UUID to SetUUID.
 * OK closes the content and starts the check, while Cancel or the back key closes it and exits. A
 * server error, or Cancel in the confirm popup, reopens the content with the entered values kept.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Title
{
	/// <summary>
	/// タイトル用引き継ぎ管理.
	/// </summary>
	public class TitleInheritWindow : StateMachineBase<TitleInheritWindow>
	{
		#region 定数
		// パスワードの最大長.
		private const int kPasswordMaxLength = 12;
		// パスワードの最小長.
		private const int kPasswordMinLength = 6;
		// 引き継ぎIDの最大長.
		private const int kIDMaxKebgth		 = 8;
		#endregion
		
		// パスワード.
		[SerializeField] private string password_ = string.Empty;
		// 引き継ぎID.
		[SerializeField] private string inheritId_ = string.Empty;
		
		/// <summary>
		/// The animations and SetActive calls all target content_, not this object, so the state
		/// machine's own object stays active while the content is hidden.
		/// </summary>
		[SerializeField] GameObject content_;
		[SerializeField] UIPanel panel_;
		
		// 引継ぎのID.
		[SerializeField] private UILabel inheritId_label_;
		// パスワード.
		[SerializeField] private UILabel password_label_;
		// パスワードの初期値.
		[SerializeField] private GameObject default_password_;
		// 決定ボタン.
		[SerializeField] private UIButton ok_button_;
		// キーボード.
		[SerializeField] private AppTouchScreenKeyboard keyboard_;
		// 引き継ぎのユーザー名.
		private string inherit_user_name_ = string.Empty;
		
		private System.Action callback_;
		/// <summary>
		/// Tells TitleInheritCloseState where to go once the close animation ends: true leads to
		/// exit, false to the check request.
		/// </summary>
		bool is_cancel_ = false;
		public bool is_open{get; private set;}
		
		#region プロパティ
		/// <summary>
		/// A call made while the window is open is ignored. Input is disabled here and turned back
		/// on by the completion of the slide-in tween in OpenInner.
		/// </summary>
		public void StartState(System.Action callback)
		{
			// 呼ばれる条件を満たしていないとき.
			if (is_open)
			{
				return;
			}

			is_open	 = true;
			callback_ = callback;

			GameSystem.instance.input_service.isInputEnable	= false;

			SetState<TitleInheritInitState>();
		}
		#endregion
		public void OnClickOKButton()
		{
			GameSystem.instance.android_backkey.Reset();
			
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			GameSystem.instance.input_service.isInputEnable = false;
			is_cancel_ = false;
			SetState<TitleInheritCloseState>();
		}
		
		public void OnClickCancelButton()
		{
			// Cancel takes the same path as the back key: cancel sound, is_cancel_ set to true,
			// then close and exit.
			OnBackKey();
		}

		public void OnClickPassword()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

			AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
			
			info.type		   = TouchScreenKeyboardType.ASCIICapable;
			info.delegate_result = this.SetPassword;

			// Only the password keyboard is secure; message_max_ caps the input at
			// kPasswordMaxLength, 12 characters.
			info.secure		   = true;
			info.message_max_  = kPasswordMaxLength;
			info.init_message_ = this.password_label_.text;

			info.debug_message_= this.GetDebugPasswordMessage(this.password_label_.text);

			this.keyboard_.stertKeyboard(info);
		}

		#region テキストフィールドの編集.
		/// <summary>
		/// 引継ぎIDの変更.
		/// </summary>
		public void OnClickId()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

			AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
			
			info.type				  = TouchScreenKeyboardType.ASCIICapable;
			info.delegate_result      = this.SetInheritId;

			// The ID is capped at 8 characters and, unlike the password, is shown and logged in
			// plain text.
			info.message_max_         = kIDMaxKebgth;
			info.init_message_        = this.inheritId_label_.text;

			info.debug_message_       = this.GetDebugPasswordMessage(this.inheritId_label_.text);

			this.keyboard_.stertKeyboard(info);
		}

		/// <summary>
		/// Reached only through TitleInheritExitState. The callback is cleared after one call, and
		/// setting is_open to false lets StartState run again.
		/// </summary>
		private void OnExit()
		{
			is_open	 = false;
			GameSystem.instance.input_service.isInputEnable  = true;
			if (callback_ != null)
			{
				callback_();
				callback_ = null;
			}
			
		}
		
		private void OnBackKey()
		{
			GameSystem.instance.android_backkey.Reset();
			
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
			GameSystem.instance.input_service.isInputEnable = false;
			is_cancel_ = true;
			SetState<TitleInheritCloseState>();
		}
		
		/// <summary>
		/// Fades content_ out over 0.1 s and scales it to 2.5 over 0.25 s. The callback runs when
		/// the scale finishes, after content_ has been deactivated.
		/// </summary>
		private void Close(System.Action callback){
			LeanTween.value(this.content_, OnAlphaValue, 1, 0, 0.1f);
			LeanTween.scale(this.content_, new Vector3(2.5f,2.5f,1), 0.25f).onComplete = ()=>{
				this.content_.SetActive(false);
				callback();
			};
		}
		
		#endregion
		#region ステート
		/// <summary>
		/// 引継ぎ認証チェック状態.
		/// </summary>
		public class TitleInheritCheckConnectState : StateBase<TitleInheritWindow>
		{
			private WebClient.API.inheritingCheckAPI api_
				= new WebClient.API.inheritingCheckAPI();
			
			public TitleInheritCheckConnectState()
			{
			}
			
			public override void OnEnter()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				
				// The handlers are reassigned on every OnEnter, before the request is sent.
				api_.success_handler = Success;
				api_.failure_handler = Error;
				// Sends the ID and password as last accepted by SetInheritId and SetPassword.
				api_.Request(state_machine_.inheritId_, state_machine_.password_);
			}
			
			private void Success( WebClient.API.inheritingCheckResponse response )
			{
				// Stored so TitleInheritCheckState can show the name in the confirm popup.
				state_machine_.inherit_user_name_ = response.userName;
				GameSystem.instance.loading_indicator.SetActive(false);
				state_machine_.SetState<TitleInheritCheckState>();
			}
			
			private void Error(WebClient.API.ErrorClass response)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				// Input is turned back on so the error window can be used. EndError disables it
				// again and reopens the content with the fields unchanged.
				GameSystem.instance.input_service.isInputEnable = true;
				
				GameSystem.instance.error_window.Open(response, false, false, EndError );
			}
			
			private void EndError(bool result)
			{
				GameSystem.instance.input_service.isInputEnable = false;
				
				state_machine_.SetState<TitleInheritOpenState>();
			}
		}
		
		/// <summary>
		/// 引継ぎチェック完了状態.
		/// </summary>
		public class TitleInheritCheckState : StateBase<TitleInheritWindow>
		{
			public TitleInheritCheckState()
			{
			}
			
			public override void OnEnter()
			{
				GameSystem.instance.input_service.isInputEnable = true;
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				// OK moves on to the takeover request; Cancel returns to TitleInheritOpenState
				// with the same ID and password.
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(_pushOk)));
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, new EventDelegate.Callback(_pushCancel)));

				string message = "このユーザーのデータを引き継ぎます。\n\n" + this.state_machine_.inherit_user_name_;
				GameSystem.instance.common_popup_window.Open(message, list, false);
			}
			
			private void _pushOk()
			{
				state_machine_.SetState<TitleInheritConnectState>();
			}

			private void _pushCancel()
			{
				state_machine_.SetState<TitleInheritOpenState>();
			}
		}
		
		/// <summary>
		/// 引継ぎ終了状態.
		/// </summary>
		public class TitleInheritCloseState : StateBase<TitleInheritWindow>
		{
			public TitleInheritCloseState()
			{
			}
			
			public override void OnEnter()
			{
				GameSystem.instance.input_service.isInputEnable = false;
				state_machine_.Close(OnClose);
			}
			
			private void OnClose()
			{
				// The branch is taken only after the close animation, so the server request or the
				// exit starts with the content already hidden.
				if(state_machine_.is_cancel_ )
				{
					state_machine_.SetState<TitleInheritExitState>();
				}else
				{
					state_machine_.SetState<TitleInheritCheckConnectState>();
				}
			}
		}
		
		/// <summary>
		/// 引継ぎ終了状態.
		/// </summary>
		public class TitleInheritCompleteState : StateBase<TitleInheritWindow>
		{
			public TitleInheritCompleteState()
			{
			}
			
			/// <summary>
			/// Entered only after the takeover request succeeds and the UUID has been passed on;
			/// its OK exits the window.
			/// </summary>
			public override void OnEnter()
			{
				GameSystem.instance.input_service.isInputEnable = true;
				
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(_pushOk)));
				GameSystem.instance.common_popup_window.Open("引継ぎに成功しました。", list, false);
			}
			
			private void _pushOk()
			{
				state_machine_.SetState<TitleInheritExitState>();
			}

		}
		
		/// <summary>
		/// 引継ぎ実行状態
		/// </summary>
		public class TitleInheritConnectState : StateBase<TitleInheritWindow>
		{
			private WebClient.API.inheritingExecAPI api_
				= new WebClient.API.inheritingExecAPI();
			
			public TitleInheritConnectState()
			{
			}
			
			public override void OnEnter()
			{
				GameSystem.instance.loading_indicator.SetActive(true);
				GameSystem.instance.input_service.isInputEnable = false;
				
				api_.success_handler = Success;
				api_.failure_handler = Error;
				// Sends the same ID and password that passed the check.
				api_.Request(state_machine_.inheritId_, state_machine_.password_);
			}
			
			private void Success( WebClient.API.inheritingExecResponse response )
			{
				GameSystem.instance.SetUUID(response.uuid);
				
				GameSystem.instance.loading_indicator.SetActive(false);
				state_machine_.SetState<TitleInheritCompleteState>();
			}
			
			private void Error(WebClient.API.ErrorClass response)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				
				GameSystem.instance.error_window.Open(response, false, false, EndError );
			}
			
			private void EndError(bool result)
			{
				GameSystem.instance.input_service.isInputEnable = false;
				
				state_machine_.SetState<TitleInheritOpenState>();
			}
		}
		
		/// <summary>
		/// 引継ぎ終了状態
		/// </summary>
		public class TitleInheritExitState : StateBase<TitleInheritWindow>
		{
			public TitleInheritExitState()
			{
			}
			
			public override void OnEnter()
			{	
				state_machine_.OnExit();
			}
		}

		/// <summary>
		/// 初期化状態
		/// </summary>
		public class TitleInheritInitState : StateBase<TitleInheritWindow>
		{
			public TitleInheritInitState()
			{
			}
			
			public override void OnEnter()
			{
				// Both fields are cleared through the setters, so the labels, the empty-password
				// placeholder and the OK button reset too. This state runs only from StartState,
				// so reopening after an error keeps the fields.
				state_machine_.SetInheritId(string.Empty);
				state_machine_.SetPassword(string.Empty);
				state_machine_.SetState<TitleInheritOpenState>();
			}
		}
		
		/// <summary>
		/// メイン状態
		/// </summary>
		public class TitleInheritMainState : StateBase<TitleInheritWindow>
		{
			public TitleInheritMainState()
			{
			}
			
			/// <summary>
			/// Idle while the form is shown; the buttons and the keyboard callbacks drive the next
			/// transitions.
			/// </summary>
			public override void OnEnter()
			{
			}
		}
		
		/// <summary>
		/// 開始状態.
		/// </summary>
		public class TitleInheritOpenState : StateBase<TitleInheritWindow>
		{
			
			IEnumerator enumerator_;
			
			public TitleInheritOpenState()
			{
			}
			
			public override void OnEnter()
			{
				GameSystem.instance.input_service.isInputEnable = false;
				
				state_machine_.OnAlphaValue(0);
				state_machine_.content_.SetActive(true);
				// The coroutine is not started with StartCoroutine; OnUpdate steps it once per
				// update instead.
				enumerator_ = state_machine_.OpenInner();
			}
			
			public override void OnUpdate()
			{
				// MoveNext runs the enumerator to its next yield. Once it returns false, after the
				// move tween completes and OnBackKey is registered, the state switches to Main.
				if(!enumerator_.MoveNext()){
					state_machine_.SetState<TitleInheritMainState>();
				}
			}
			
		}
		#endregion
		#region パスワード
		/// <summary>
		/// パスワードを変更する
		/// </summary>
		private void SetPassword(string result)
		{
			// Only the masked form is logged; null is treated as empty for the log only.
			Debug.Log("password : " + ConvertSecure(result ?? string.Empty));
			
			// パスワードにセットするときに現在使用中のキーボードで使用可能か判定.
			if (this.keyboard_.checkSpace(result) && Utility.IsAlphabetAndNumber(result))
			{
				this.password_ = result;
				// The label shows one asterisk per character, so abc123 appears as six asterisks.
				this.password_label_.text = ConvertSecure(this.password_);
			}
			else
			{
				// A rejected result clears the password rather than keeping the previous one.
				this.password_ = string.Empty;
				this.password_label_.text = ConvertSecure(this.password_);
			}

			if (string.IsNullOrEmpty(this.password_))
			{
				this.default_password_.SetActive(true);
			}
			else
			{
				this.default_password_.SetActive(false);
			}

			this.SetEnableOkButton();
		}
		#endregion
		
		/// <summary>
		/// 引継ぎIDを変更する
		/// </summary>
		private void SetInheritId(string result)
		{
			Debug.Log("inheritId : " + result);
			
			// 引継ぎIDにセットするときに現在使用中のキーボードで使用可能か判定.
			if (this.keyboard_.checkSpace(result) && Utility.IsAlphabetAndNumber(result))
			{
				this.inheritId_ = result;
				this.inheritId_label_.text = this.inheritId_;
			}
			else
			{
				// Same check as for the password: a rejected ID clears both the field and the
				// label.
				this.inheritId_ = string.Empty;
				this.inheritId_label_.text = this.inheritId_;
			}
			
			this.SetEnableOkButton();
		}
		
		/// <summary>
		/// OKボタンが有効化を設定する
		/// </summary>
		private void SetEnableOkButton()
		{
			// Both fields must hold accepted, non-empty values; for example, an ID set with the
			// password empty leaves OK disabled.
			if (! string.IsNullOrEmpty(this.password_) && ! string.IsNullOrEmpty(this.inheritId_))
			{
				this.ok_button_.isEnabled = true;
			}
			else
			{
				this.ok_button_.isEnabled = false;
			}
		}
		/// <summary>
		/// 秘密文字形式に変換する
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		private string ConvertSecure(string str)
		{
			StringBuilder builder = new StringBuilder();
			// One asterisk is appended per character, so an empty string gives an empty result.
			for (int i = 0; i < str.Length; ++i)
			{
				builder.Append("*");
			}

			return builder.ToString();
		}

		/// <summary>
		/// Returns its input unchanged; it supplies debug_message_ for both keyboards.
		/// </summary>
		private string GetDebugPasswordMessage(string message)
		{
			// 入力されている文字列を返す.
			return message;
		}

		/// <summary>
		/// Same slide-down and fade-in as the other title dialogs, but applied to content_. The
		/// loop yields null so the enumerator can be stepped by MoveNext. OnBackKey is registered
		/// only after the tween ends, once the content is in place.
		/// </summary>
		private IEnumerator OpenInner()
		{
			// This local flag tracks only the move tween; it shadows the is_open property, which
			// stays true.
			bool is_open = false;
			this.content_.transform.localPosition = new Vector3(0,500,0);
			this.content_.transform.localScale = Vector3.one;
			yield return new WaitForSeconds(0.2f);
			LeanTween.value(this.content_, OnAlphaValue, 0, 1, 0.25f);
			LTDescr tween = LeanTween.move(this.content_, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
			
			tween.onComplete = ()=>{
				GameSystem.instance.input_service.isInputEnable = true;
				is_open = true;
			};
			while (!is_open)
			{
				yield return null;
			}
			GameSystem.instance.android_backkey.SetEvent(OnBackKey);
		}
		
		
		
		private void OnAlphaValue( float val ){
			this.panel_.alpha = val;
		}
	}
}
