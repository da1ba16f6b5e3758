/*
 * Drives an options popup for BGM, SE and voice volume, message speed and push notifications. Open
 * reads saved values from PlayerPrefs into both current and before_ fields, and Setting then syncs
 * the toggle groups. Toggle changes arrive through EventDelegates built in Awake and attached in
 * OnEnable; volume changes are saved and applied at once. OK saves every setting and closes. Back
 * or close asks for confirmation and, on OK, restores and saves the values from when the popup
 * opened. CloseComplete runs the caller's callback and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// =================================================================

public class OptionMainCtrl : ConfirmationPopup
	{
		/// <summary>
		/// Callback passed to Open and invoked in CloseComplete once the popup has fully hidden;
		/// null is allowed.
		/// </summary>
		private Action on_end;
		/// <summary>
		/// Buttons disabled while the discard confirmation is shown, and re-enabled on Cancel or on
		/// the next Open.
		/// </summary>
		[SerializeField]
		private UIButton[] button;


		//-------------------------------------------------------------
		/// <summary> BGMのトルグラス </summary>
		[SerializeField]
		private UIToggle[] bgm_toggles;
		/// <summary> SEのトルグラス </summary>
		[SerializeField]
		private UIToggle[] se_toggles;
		/// <summary> ボイスのトルグラス </summary>
		[SerializeField]
		private UIToggle[] voice_toggles;
		/// <summary> メッセージ速度のトルグラス </summary>
		[SerializeField]
		private UIToggle[] message_speed_toggles;
		/// <summary> プッシュ通知のトルグラス </summary>
		[SerializeField]
		private UIToggle[] push_toggles;

		/// <summary> BGMの音量(表記用) </summary>
		private float bgm_volume;
		/// <summary> SEの音量(表記用) </summary>
		private float se_volume;
		/// <summary> ボイスの音量(表記用) </summary>
		private float voice_volume;
		/// <summary> メッセージ速度(表記用) </summary>
		private int message_speed;
		/// <summary> プッシュ設定(表記用) </summary>
		private int isPush;

		/// <summary> 遷移前のBGMの音量(表記用) </summary>
		private float before_bgm_volume;
		/// <summary> 遷移前のSEの音量(表記用) </summary>
		private float before_se_volume;
		/// <summary> 遷移前のボイスの音量(表記用) </summary>
		private float before_voice_volume;
		/// <summary> 遷移前のメッセージ速度(表記用) </summary>
		private int before_message_speed;
		/// <summary> 遷移前のプッシュ設定(表記用) </summary>
		private int before_isPush;

		/// <summary> BGMの音量変更 </summary>
		private List<EventDelegate> bgm_toggle_event_ = new List<EventDelegate>();
		/// <summary> SEの音量変更 </summary>
		private List<EventDelegate> se_toggle_event_ = new List<EventDelegate>();
		/// <summary> ボイスの音量変更 </summary>
		private List<EventDelegate> voice_toggle_event_ = new List<EventDelegate>();
		/// <summary> メッセージ速度変更 </summary>
		private List<EventDelegate> message_speed_toggle_event_ = new List<EventDelegate>();
		/// <summary> プッシュ設定 </summary>
		private List<EventDelegate> push_toggle_event_ = new List<EventDelegate>();

		/// <summary> 開いた時の処理
		/// </summary>
		public void Open(Action on_end)
		{
			// Stored first so that CloseComplete can call it whenever the popup finishes hiding.
			this.on_end = on_end;

			// Clears the current back-key handler; OnBackKey is registered later in OpenComplete,
			// once the popup is fully shown.
			GameSystem.instance.android_backkey.Reset();

			// Each value is loaded into both the current and the before_ field; the before_ copy
			// is what the discard path in OnBackKey restores. Missing keys default to volume 1,
			// message speed 1 and push 0.
			this.before_bgm_volume = this.bgm_volume = PlayerPrefs.GetFloat( "option_bgm_volume", 1f );
			this.before_se_volume = this.se_volume = PlayerPrefs.GetFloat( "option_se_volume", 1f );
			this.before_voice_volume = this.voice_volume = PlayerPrefs.GetFloat( "option_voice_volume", 1f );
			this.before_message_speed = this.message_speed = PlayerPrefs.GetInt( "adv_option_message_speed", 1 );
			this.before_isPush = this.isPush = PlayerPrefs.GetInt( "option_push_key", 0 );

			// The discard path closes with the buttons still disabled by OnBackKey, so they are
			// re-enabled here.
			AllButtonEnabled( true );

			// Runs before SetActive(true); if the object is still inactive, OnEnable has not
			// attached the change events, so syncing the toggles cannot trigger the save-and-apply
			// handlers.
			Setting();

			// Activating triggers OnEnable, which hooks up the toggle events and loads the
			// title_voice cue sheet before base.Open starts the popup.
			gameObject.SetActive( true );
			base.Open();
		}
		public void OnClose()
		{
			// The close button takes the same confirm-and-discard path as the back key instead of
			// closing directly.
			OnBackKey();
		}
		public override void Close()
		{
			base.Close();
		}
	
		// ポップアップが全部表示された時に呼ばれる
		protected override void OpenComplete()
		{
			// The back key works only once the popup is fully shown; OnBackKey and OnOkButton
			// reset it again.
			GameSystem.instance.android_backkey.SetEvent( OnBackKey );
		}

		// ポップアップが全部隠れた時に呼ばれる
		protected override void CloseComplete()
		{
			// このポップアップがいなくなった時のイベント
			if( on_end != null ) {
				// Runs before base.CloseComplete and before deactivation, so the callback sees
				// this object still active.
				on_end();
			}

			base.CloseComplete();

			// Deactivating fires OnDisable, which detaches the toggle events and unloads the
			// title_voice cue sheet.
			gameObject.SetActive (false);
		}

		/// <summary> オッケーボタンが押された時の処理
		/// </summary>
		public void OnOkButton()
		{
			// Reset first so that the back key cannot open the discard prompt while the popup
			// closes.
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

			// Writes every setting, including volumes already saved by the toggle handlers;
			// message speed and push are stored only here or on the discard path.
			SetBGMVolume();
			SetSEVolume();
			SetVoiceVolume();
			SetMessageSpeed();
			SetPush();

			Close();
		}

		/// <summary> 初期値に戻す
		/// </summary>
		public void InitSetting()
		{
			// The fields are set before Setting, so the toggle handlers find the values unchanged
			// and neither save nor apply them; the defaults take effect only on OK.
			this.bgm_volume = 1.0f;
			this.se_volume = 1.0f;
			this.voice_volume = 1.0f;
			this.message_speed = 1;
			this.isPush = 0;

			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			Setting();
		}


		//=============================================================
		/// <summary> トルグラスの状態変更 </summary>
		private void Setting()
		{
			// Maps a volume to a toggle index as volume*5, truncated: 1.0 gives 5 and 0.4 gives 2.
			// This inverts Awake's i/(Length-1) when a group has six toggles.
			int bgm_no = (int)( ( this.bgm_volume * 10 ) / 2 );
			for(int i = 0; i < bgm_toggles.Length; ++i) {
				// Only the toggle whose index matches is switched on; if the index is past the
				// end, none is.
				bgm_toggles[ i ].Set(i == bgm_no, true);
			}

			int se_no = (int)( ( this.se_volume * 10 ) / 2 );
			for(int i = 0; i < se_toggles.Length; ++i) {
				se_toggles[ i ].Set(i == se_no, true);
			}

			int voice_no = (int)( ( this.voice_volume * 10 ) / 2 );
			for(int i = 0; i < voice_toggles.Length; ++i) {
				voice_toggles[ i ].Set(i == voice_no, true);
			}

			// Message speed and push values serve directly as toggle indexes.
			for(int i = 0; i < message_speed_toggles.Length; ++i) {
				message_speed_toggles[ i ].Set(i == this.message_speed, true);
			}

			for(int i = 0; i < push_toggles.Length; ++i) {
				push_toggles[ i ].Set(i == this.isPush, true);
			}
		}

		//=============================================================
		/// <summary> 戻るボタンの処理 </summary>
		private void OnBackKey()
		{
			// Reset so that a second back press does nothing while the confirmation is open;
			// Cancel registers it again.
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );

			// Stays disabled on the OK path, which closes; Cancel re-enables the buttons, and so
			// does the next Open.
			AllButtonEnabled( false );

			var word = string.Format( "変更した設定が保存されませんがよろしいでしょうか？" );

			// ボタンが押された時の処理を作る
			var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>(); 

			// OKボタンが押された時の処理
			list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, delegate()
					{
						// Discard restores the values read at Open, then saves and applies them,
						// undoing volume changes the toggle handlers had already stored.
						this.bgm_volume = this.before_bgm_volume;
						this.se_volume = this.before_se_volume;
						this.voice_volume = this.before_voice_volume;
						this.message_speed = this.before_message_speed;
						this.isPush = this.before_isPush;

						SetBGMVolume();
						SetSEVolume();
						SetVoiceVolume();
						SetMessageSpeed();
						SetPush();

						Close();
					}));

			// キャンセルボタンが押された時の処理
			list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, delegate()
					{
						// Cancel returns to editing and keeps the edited values, restoring
						// back-key handling and the buttons.
						GameSystem.instance.android_backkey.SetEvent( OnBackKey );

						AllButtonEnabled( true );
						
					}));

			// 確認ウィンドウを開く
			GameSystem.instance.common_popup_window.Open( word, list );
		}


		//>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
		// EvenDelegate(コールバック)
		//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
		private void Awake()
		{
			// Each toggle's volume is i/(Length-1); with six toggles, indexes 0 to 5 give 0, 0.2
			// and so on up to 1.0. The float divisor keeps the division from being integer
			// division.
			float bgm_tc = bgm_toggles.Length - 1;
			for(int i = 0; i < bgm_toggles.Length; ++i) {
				// The handler is bound by method name, with parameter 0 the toggle and parameter 1
				// its value, so these strings must match the private handlers below.
				var _event = new EventDelegate( this, "OnBGMVolume" );
				_event.parameters[ 0 ] = new EventDelegate.Parameter( bgm_toggles[i] );
				_event.parameters[ 1 ] = new EventDelegate.Parameter( i / bgm_tc );
				// Built once, index-aligned with the toggle arrays, so OnEnable and OnDisable add
				// and remove the same delegate instances.
				bgm_toggle_event_.Add(_event);
			}
			float se_tc = se_toggles.Length - 1;
			for(int i = 0; i < se_toggles.Length; ++i) {
				var _event = new EventDelegate( this, "OnSEVolume" );
				_event.parameters[ 0 ] = new EventDelegate.Parameter( se_toggles[i] );
				_event.parameters[ 1 ] = new EventDelegate.Parameter( i / se_tc );
				se_toggle_event_.Add(_event);
			}
			float voice_tc = voice_toggles.Length - 1;
			for(int i = 0; i < voice_toggles.Length; ++i) {
				var _event = new EventDelegate( this, "OnVoiceVolume" );
				_event.parameters[ 0 ] = new EventDelegate.Parameter( voice_toggles[i] );
				_event.parameters[ 1 ] = new EventDelegate.Parameter( i / voice_tc );
				voice_toggle_event_.Add(_event);
			}
			for(int i = 0; i < message_speed_toggles.Length; ++i) {
				var _event = new EventDelegate( this, "OnMessageSpeed" );
				_event.parameters[ 0 ] = new EventDelegate.Parameter( message_speed_toggles[i] );
				// Message speed and push use the toggle index itself as their value.
				_event.parameters[ 1 ] = new EventDelegate.Parameter( i );
				message_speed_toggle_event_.Add(_event);
			}
			for(int i = 0; i < push_toggles.Length; ++i) {
				var _event = new EventDelegate( this, "OnPushSet" );
				_event.parameters[ 0 ] = new EventDelegate.Parameter( push_toggles[i] );
				_event.parameters[ 1 ] = new EventDelegate.Parameter( i );
				push_toggle_event_.Add(_event);
			}
		}

		private void OnEnable()
		{
			for(int i = 0; i < bgm_toggles.Length; ++i) {
				// Attached on every enable and removed on disable, so handlers run only while the
				// popup is active.
				bgm_toggles[i].onChange.Add(this.bgm_toggle_event_[i]);
			}
			for(int i = 0; i < se_toggles.Length; ++i) {
				se_toggles[i].onChange.Add(this.se_toggle_event_[i]);
			}
			for(int i = 0; i < voice_toggles.Length; ++i) {
				voice_toggles[i].onChange.Add(this.voice_toggle_event_[i]);
			}
			for(int i = 0; i < message_speed_toggles.Length; ++i) {
				message_speed_toggles[i].onChange.Add(this.message_speed_toggle_event_[i]);
			}
			for(int i = 0; i < push_toggles.Length; ++i) {
				push_toggles[i].onChange.Add(this.push_toggle_event_[i]);
			}
			// Loads the cue sheet that OnVoiceVolume samples for its preview; OnDisable unloads
			// it.
			GameSystem.instance.cri_manager.LoadACB("title_voice");
		}

		private void OnDisable()
		{
			for(int i = 0; i < bgm_toggles.Length; ++i) {
				bgm_toggles[i].onChange.Remove(this.bgm_toggle_event_[i]);
			}
			for(int i = 0; i < se_toggles.Length; ++i) {
				se_toggles[i].onChange.Remove(this.se_toggle_event_[i]);
			}
			for(int i = 0; i < voice_toggles.Length; ++i) {
				voice_toggles[i].onChange.Remove(this.voice_toggle_event_[i]);
			}
			for(int i = 0; i < message_speed_toggles.Length; ++i) {
				message_speed_toggles[i].onChange.Remove(this.message_speed_toggle_event_[i]);
			}
			for(int i = 0; i < push_toggles.Length; ++i) {
				push_toggles[i].onChange.Remove(this.push_toggle_event_[i]);
			}
			GameSystem.instance.cri_manager.UnloadACB("title_voice");
		}


		//=============================================================
		/// <summary> BGMのトルグラスが押された時に呼ばれる </summary>
		private void OnBGMVolume( UIToggle toggle, float volume )
		{
			// Acts only on the toggle being switched on and only for a new value, so the old
			// toggle switching off does nothing. Saves and applies at once; OK or discard later
			// decides the final value.
			if( toggle.value && this.bgm_volume != volume ) {
				this.bgm_volume = volume;

				SetBGMVolume();

				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			}
		}

		/// <summary> SEのトルグラスが押された時に呼ばれる </summary>
		private void OnSEVolume( UIToggle toggle, float volume )
		{
			if( toggle.value && this.se_volume != volume ) {
				this.se_volume = volume;

				SetSEVolume();

				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			}
		}

		/// <summary> ボイスのトルグラスが押された時に呼ばれる </summary>
		private void OnVoiceVolume( UIToggle toggle, float volume )
		{
			if( toggle.value && this.voice_volume != volume ) {
				this.voice_volume = volume;

				SetVoiceVolume();

				// Plays a random title_voice cue as a preview at the new volume, after stopping
				// any voice already playing. Integer Random.Range excludes its upper bound, so
				// every cue index can be chosen.
				var list = GameSystem.instance.cri_manager.GetCueInfoList( "title_voice" );
				string name = list[ UnityEngine.Random.Range( 0, list.Count ) ].name;

				GameSystem.instance.cri_manager.StopVoice();
				GameSystem.instance.cri_manager.PlayVoice( "title_voice", name );
			}
		}

		/// <summary> メッセージ速度のトルグラスが押された時に呼ばれる </summary>
		private void OnMessageSpeed( UIToggle toggle, int value )
		{
			// Only updates the field; the value reaches PlayerPrefs on OK or on discard.
			if( toggle.value && this.message_speed != value ) {
				this.message_speed = value;
				
				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			}
		}

		/// <summary> プッシュ設定のトルグラスが押された時に呼ばれる </summary>
		private void OnPushSet( UIToggle toggle, int value )
		{
			// Like message speed, this is stored only when SetPush runs, on OK or on discard.
			if( toggle.value && this.isPush != value ) {
				this.isPush = value;
				
				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			}
		}


		//>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
		// 以下はPlayerPrefsに設定を保存
		//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

		/// <summary> BGMの音量を設定する </summary>
		private void SetBGMVolume()
		{
			PlayerPrefs.SetFloat("option_bgm_volume", this.bgm_volume);
			// Flushes to disk at once, so a volume picked with a toggle persists even if the app
			// ends before OK.
			PlayerPrefs.Save();
			GameSystem.instance.cri_manager.SetBGMVolume(this.bgm_volume);
		}
		/// <summary> SEの音量を設定する </summary>
		private void SetSEVolume()
		{
			PlayerPrefs.SetFloat("option_se_volume", this.se_volume);
			PlayerPrefs.Save();
			GameSystem.instance.cri_manager.SetSEVolume(this.se_volume);
		}

		/// <summary> ボイスの音量を設定する </summary>
		private void SetVoiceVolume()
		{
			PlayerPrefs.SetFloat("option_voice_volume", this.voice_volume);
			PlayerPrefs.Save();
			GameSystem.instance.cri_manager.SetVoiceVolume(this.voice_volume);
		}

		/// <summary> メッセージ速度を設定する </summary>
		private void SetMessageSpeed()
		{
			PlayerPrefs.SetInt( "adv_option_message_speed", this.message_speed );
			PlayerPrefs.Save();
		}
		/// <summary> プッシュ通知の設定を保存する </summary>
		private void SetPush()
		{
			PlayerPrefs.SetInt("option_push_key", this.isPush);
			PlayerPrefs.Save();

			// A value of 1 turns notifications off and any other value turns them on, so toggle 0,
			// the default for a missing key, means on.
			if( this.isPush == 1)
			{//非表示
				GameSystem.instance.growth_push_plugin.OffPushNotification();
			}
			else
			{//表示
				GameSystem.instance.growth_push_plugin.OnPushNotification();
			}
		}

		/// <summary> 全てのボタンの有効無効を設定する </summary>
		private void AllButtonEnabled( bool isEnabled )
		{
			// Every button in the serialized array gets the same state.
			foreach( var b in this.button ) {
				b.isEnabled = isEnabled;
			}
		}

	}
