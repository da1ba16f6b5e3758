/*
 * Runs the home screen as a state machine whose nested state classes share this controller's
 * fields through state_machine_. On Start it enters HomeMenuInitState, and the states then chain
 * in order: the home request, the forced-information deadline check, the information list,
 * banners, daily missions, asset loading, operator popups and the login alert, ending in
 * HomeMenuMainState. Each network state uses the same retry pattern: on failure it shows the error
 * window, and when that window closes it sends the same request again. The response stored in
 * responce_ feeds every later state. A server-given countdown, checked in Update, can send the
 * player to the Information scene at any time after the popups state starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HomeMenu
{
/// <summary>
/// Every nested state receives this controller as state_machine_. Because the states are nested
/// classes, they can read and write its private fields directly.
/// </summary>
public class HomeMenuStateControl : StateMachineBase<HomeMenuStateControl>
{
	[ SerializeField ] private NewsFeedMessageController news_feed_controller_ = null;
	public NewsFeedMessageController news_feed_controller { get { return news_feed_controller_; } }
	[ SerializeField ] private BackButton back_button_ = null;
	[ SerializeField ] private HomeCharacterManager home_chara_manager_ = null;
	[ SerializeField ] private HomeCharacterSystem home_chara_lua_sys_ = null;
	[ SerializeField ] private BgLoader bg_loader_ = null;
	[ SerializeField ] private EventBannerController event_banner_controller_ = null;
	[ SerializeField ] private RaidAnnounceBallonController raid_announce_controller_ = null;
	[ SerializeField ] private SubAnnounceBallonController sub_announce_controller_ = null;
	[ SerializeField ] private SubMenuController sub_menu_controller_ = null;
	[ SerializeField ] private LauncherController launcher_controller_ = null;
	[ SerializeField ] private EXPController exp_ = null;
	[ SerializeField ] private APController ap_ = null;
	[ SerializeField ] private BPController bp_ = null;
	[ SerializeField ] private ShopButtonController shop_ = null;
	/// <summary>
	/// Seconds without input that HomeMenuMainState waits before switching to HomeMenuViewState,
	/// which leaves the menus hidden.
	/// </summary>
	[ SerializeField ] private float inactive_time_ = 5.0f;

	/// <summary>
	/// Set by HomeMenuConnectionState from the home request, and read by almost every later state.
	/// It stays null until that request succeeds.
	/// </summary>
	private WebClient.API.titleHomeRespons responce_ = null;
	/// <summary>
	/// Written by HomeMenuInformationConnectionState, and read by HomeMenuAlertState to decide
	/// whether to show the alert and what text to put in it.
	/// </summary>
	private int unread_info_count_ = 0;
	private bool is_contact_state_ = false;
	public bool is_contact_state { get { return is_contact_state_; } set { is_contact_state_ = value; } }

	/// <summary>
	/// The animated menus that showUIMenu and hideUIMenu drive together. home_menu_ready_counter_
	/// counts how many of them have finished their current show or hide.
	/// </summary>
	[ SerializeField ] private List<Common.MenuUIBase> home_menu_list_ = new List<Common.MenuUIBase>();
	private int home_menu_ready_counter_ = 0;
	/// <summary>
	/// Voice bank names loaded by HomeMenuLoadState. HomeMenuExitState later unloads them by the
	/// same names.
	/// </summary>
	private List<string> voice_name_list_ = null;

	/// <summary>
	/// True while a show or hide is still running. Example: with 3 menus where one is inactive, the
	/// counter becomes 1 at once and this stays true until both active menus call back (counter 3).
	/// </summary>
	public bool is_busy_menu
	{
		get 
		{
			return (home_menu_list_.Count > home_menu_ready_counter_);
		}
	}

	private bool is_going_to_change_visible_menu_ = false;
	public bool is_going_to_change_visible_menu { get { return is_going_to_change_visible_menu_; } }

	// Use this for initialization
	protected override void Start()
	{
		Debug.Log( "start." );
		// Starting the counter at the list size makes is_busy_menu false before any show or hide
		// has been requested.
		home_menu_ready_counter_ = home_menu_list_.Count;
		SetState< HomeMenuInitState >();
	}

	/// <summary>
	/// Only valid after HomeMenuConnectionState has stored the response. Before that, responce_ is
	/// null.
	/// </summary>
	public List<WebClient.API.titleHomeRespons.EventData> getEventData()
	{
		return responce_.eventData;
	}
	private List<int> greeting_character_id_list_ = null;
	public List<int> greeting_character_id_list
	{
		get
		{
			return greeting_character_id_list_;
		}
		set
		{
			greeting_character_id_list_ = value;
		}
	}
	/// <summary>
	/// Parses the server time string from the home response with DateTime.Parse, which throws if
	/// the string is not a recognised date. HomeMenuLoadState uses the result to build the seasonal
	/// voice bank name.
	/// </summary>
	public string getMonth()
	{
		System.DateTime date = System.DateTime.Parse( responce_.serverDatetime );
		return HomeMenuMessageDefine.getMonth( date );
	}
	public int getTimeHour()
	{
		System.DateTime date = System.DateTime.Parse( responce_.serverDatetime );
		return HomeMenuMessageDefine.getTimeHour( date );
	}
	public void setHomeCharacterSystem( HomeCharacter in_chara )
	{
		in_chara.setHomeCharacterSystem( home_chara_lua_sys_ );
	}

	/// <summary>
	/// Resets the counter, then counts inactive menus as done at once. Each active menu adds one
	/// only when its show callback fires, so callers can poll is_busy_menu to wait for all of them.
	/// </summary>
	public void showUIMenu()
	{
		is_going_to_change_visible_menu_ = true;
		home_menu_ready_counter_ = 0;
		foreach ( Common.MenuUIBase ui in home_menu_list_ )
		{
			if ( ui == null ) continue;
			if ( ui.gameObject.activeSelf == false )
			{
				home_menu_ready_counter_++;
				continue;
			}
			ui.showUI( delegate()
			{
				home_menu_ready_counter_++;
			});
		}
	}
	/// <summary>
	/// Mirrors showUIMenu for hiding. It also clears is_going_to_change_visible_menu_, so that flag
	/// tells whether the last request was a show.
	/// </summary>
	public void hideUIMenu()
	{
		is_going_to_change_visible_menu_ = false;
		home_menu_ready_counter_ = 0;
		foreach ( Common.MenuUIBase ui in home_menu_list_ )
		{
			if ( ui == null ) continue;
			if ( ui.gameObject.activeSelf == false )
			{
				home_menu_ready_counter_++;
				continue;
			}
			ui.hideUI( delegate()
			{
				home_menu_ready_counter_++;
			});
		}
	}


	public void pushCharacter()
	{
		SetState< HomeMenuContactState >();
	}
	public void pushBackKey()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
	// Ends any character drag in progress before the confirm popup opens, so the drag does not
	// stay active behind the dialog.
	home_chara_manager_.forceDragEnd();		
	SetState< HomeMenuBackTitleCheckState >();
	}
	/// <summary>
	/// The public entry for leaving contact mode. It adds the select sound before sharing
	/// _pushContactBackButton with the back button.
	/// </summary>
	public void pushContactBackKey()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
		_pushContactBackButton();
	}

	public bool isTouchScreen() { return ( Input.touchCount > 0 ); }
	public bool isPressScreen() { return ( Input.touchCount > 0 ); }

	/// <summary>
	/// Starts a coroutine so the tutorial pointer appears only after every menu has finished its
	/// show animation.
	/// </summary>
	public void showLauncherTutorialPointer()
	{
		StartCoroutine( waitShowLauncherTutorialPointer() );
	}
	private IEnumerator waitShowLauncherTutorialPointer()
	{
		showUIMenu();
		while ( is_busy_menu )
		{
			yield return null;
		}
		launcher_controller_.activatePartyTutorial();

	}

	/// <summary>
	/// Runs the forced-information countdown every frame, but only after
	/// HomeMenuDirectionMessageState has set start_remaining_update_. HomeMenuInitState clears it
	/// again.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if ( start_remaining_update_ )
		{
			_checkRemindInformation();
		}
	}

	/// <summary>
	/// Stops the countdown and re-enables global input, since several states leave input disabled
	/// while a request is in flight.
	/// </summary>
	protected override void OnDestroy()
	{
		start_remaining_update_ = false;
		GameSystem.instance.input_service.isInputEnable = true;
	}

	/// <summary>
	/// Unloads exactly the banks recorded by HomeMenuLoadState. It does nothing if loading never
	/// reached that step.
	/// </summary>
	private void _unloadVoiceData()
	{
		if (voice_name_list_ == null || voice_name_list_.Count <= 0) return;
		foreach ( var file_name in voice_name_list_ )
		{
			GameSystem.instance.cri_manager.UnloadACB( file_name );
		}
	}

	/// <summary>
	/// Makes the speaking character leave, then returns to the main state. HomeMenuContactState's
	/// OnExit then hides the back button again.
	/// </summary>
	private void _pushContactBackButton()
	{
		home_chara_manager_.leaveSpeakerCharacter( true );
		SetState< HomeMenuMainState >();
	}
	/// <summary>
	/// When enabling, both the on-screen back button and the Android back key are bound to leave
	/// contact mode. When disabling, only the back key binding is reset, and the button is hidden.
	/// </summary>
	private void _enableContactBackButton( bool in_enable )
	{
		if (in_enable)
		{
			back_button_.setClickEvent( _pushContactBackButton );
			GameSystem.instance.android_backkey.SetEvent(() =>
			{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			_pushContactBackButton();
				});
		}
		else
		{
			GameSystem.instance.android_backkey.Reset();
		}
		back_button_.gameObject.SetActive( in_enable );
	}

	/// <summary>
	/// Seconds left before the forced information screen, as reported by the server. It is counted
	/// from start_time_, which uses realtimeSinceStartup.
	/// </summary>
	private int remaining_time_ = 0;
	private float start_time_ = 0.0f;
	private bool start_remaining_update_ = false;

	/// <summary>
	/// 残り時間が0以下になっていないかチェックする
	/// </summary>
	private void _checkRemindInformation()
	{
		// Example: remaining_time_ 120 and 119.7 s elapsed gives 120 - 119 = 1, which keeps
		// waiting. At 120.2 s the result is 0, so it transitions.
		int l_now_time = remaining_time_ - Mathf.FloorToInt( Time.realtimeSinceStartup - start_time_ );
		if ( l_now_time <= 0 )
		{
			// Cleared first so the transition fires only once, even if Update runs again before
			// the scene changes.
			start_remaining_update_ = false;

			// お知らせ画面へ遷移
			if ( GameSystem.instance.common_popup_window.IsOpen ) GameSystem.instance.common_popup_window.CancelClose();
			// Clearing the stored server time makes HomeMenuConnectionState store a fresh one on
			// the next visit, because it only stores the time when the field is empty or the
			// previous scene was Information.
			GameSystem.instance.user_parameter_.server_date_time = string.Empty;
			GameSystem.instance.scene_manager.NextScene( SceneName.Information );
		}
	}

	/// <summary>
	/// On resume it runs the same check immediately, so a deadline that passed while the app was
	/// paused is acted on without waiting for Update.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus )
	{
		if (pauseStatus == false)
		{
			_checkRemindInformation();
		}
	}

//--------------------------------------------------------------------------------

private class HomeMenuAlertState : StateBase< HomeMenuStateControl >
{
	/// <summary>
	/// Shown after the operator popups. It shows one OK popup summarising unread information and
	/// friend notices, but only on a fresh login with something to report.
	/// </summary>
	public HomeMenuAlertState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter ()
	{
		// Input may still be disabled from the popup read request. The OK button needs it enabled.
		GameSystem.instance.input_service.isInputEnable = true;

		// Both skip paths and the OK button end in _nextState, so the main state is always reached
		// from here.
		if ( !_checkLogin() )
		{
			_nextState();
			return;
		}
		if ( !_checkAlert() )
		{
			_nextState();
			return;
		}

		// Uses the first user character, which HomeMenuConnectionState guarantees exists in
		// tutorial mode. The character's alphabet name selects the voice bank and cue.
		int chara_id = state_machine_.responce_.userChara[0].characterId;
		string name = GameSystem.instance.master_data_service.masterCharacters[ chara_id ].alphabetName;

		GameSystem.instance.cri_manager.PlayVoice( name + "_common_voice", name + "_notice" );

		List<KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >> buttons = new List<KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >>();
		buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => { _nextState(); } ) );
		GameSystem.instance.common_popup_window.Open( "通知", _getAlertText(), buttons, true );
	}

	/// <summary>
	/// Starts the home screen's live content (login message, news feed, banner rotation) just
	/// before entering the main state.
	/// </summary>
	private void _nextState()
	{
		state_machine_.home_chara_manager_.playLoginMessage();
		state_machine_.news_feed_controller_.startUpdate();
		state_machine_.raid_announce_controller_.enableUpdateBanner( true );
		state_machine_.sub_announce_controller_.enableUpdateBanner( true );
		state_machine_.SetState< HomeMenuMainState >();
	}

	/// <summary>
	/// Builds up to two lines. Example: 3 unread notices and 0 friend notices gives only the first
	/// line, "…3件…", followed by a newline.
	/// </summary>
	private string _getAlertText()
	{
		string message = string.Empty;
		// お知らせ
		if (state_machine_.unread_info_count_ > 0)
		{
			message += string.Format( "未確認のお知らせが{0}件あります\n", state_machine_.unread_info_count_ );
		}

		if (state_machine_.responce_.friendNum > 0)
		{
			// フレンドリクエスト
			message += string.Format( "未確認のフレンド通知が{0}件あります", state_machine_.responce_.friendNum );
		}

		return message;
	}

	/// <summary>
	/// Same rule as HomeMenuConnectionState._isLogin: never during the tutorial, and otherwise only
	/// when arriving from Download, Title or LoginBonus.
	/// </summary>
	private bool _checkLogin()
	{
		if ( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			return false;
		}

		var prev = GameSystem.instance.scene_manager.previous;
		return ( prev == SceneName.Download || prev == SceneName.Title || prev == SceneName.LoginBonus );
	}

	private bool _checkAlert()
	{
		return ( state_machine_.unread_info_count_ > 0 || state_machine_.responce_.friendNum > 0 );
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuBackTitleCheckState : StateBase< HomeMenuStateControl >
{
	public HomeMenuBackTitleCheckState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter ()
	{
		Debug.Log( "HomeMenu BackTitle" );

		List<KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >> buttons = new List<KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >>();
		buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
		{
			// Input is disabled before the scene change so no further taps reach the home screen.
			// HomeMenuExitState then unloads the voices.
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.scene_manager.NextScene( SceneName.Title );
			state_machine_.SetState< HomeMenuExitState >();
		} ) );
		buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, () => { state_machine_.SetState< HomeMenuMainState >(); } ) );
		string msg = "タイトルに戻ります\nよろしいですか？";
		GameSystem.instance.common_popup_window.Open( msg, buttons, true );
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuBannerConnectionState : StateBase< HomeMenuStateControl >
{
	private WebClient.API.titleHomeBannerAPI home_banner_list_ = new WebClient.API.titleHomeBannerAPI();

	public HomeMenuBannerConnectionState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		_connection();
	}

	/// <summary>
	/// 通信する
	/// </summary>
	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		// Handlers are reassigned on every call. The same API object is reused when _errorCallback
		// retries.
		home_banner_list_.success_handler = _requestSuccess;
		home_banner_list_.failure_handler = _requestFailure;
		home_banner_list_.Request();
	}

	/// <summary>
	/// リクエスト成功
	/// </summary>
	/// <param name="in_response">レスポンス結果</param>
	private void _requestSuccess( WebClient.API.titleHomeBannerResponse in_response )
	{
		Debug.Log( "通信成功" );

		// Banners are only built outside the tutorial and when the list is not empty. Either way
		// the flow continues to the mission request.
		if ( !GameSystem.instance.user_parameter_.user_data_.isTutorial() && in_response.bannerData.Count > 0 )
		{
			state_machine_.event_banner_controller_.createBannerList( in_response.bannerData );
		}

		state_machine_.SetState< HomeMenuMissionConnectionState >();
	}

	/// <summary>
	/// リクエスト失敗
	/// </summary>
	/// <param name="in_error">エラー名</param>
	private void _requestFailure( WebClient.API.ErrorClass in_error )
	{
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.loading_indicator.SetActive( false );
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
	}

	/// <summary>
	/// エラーのコールバック関数
	/// </summary>
	/// <param name="in_result">エラーコールバック結果</param>
	private void _errorCallback( bool in_result )
	{
		// The result from the error window is ignored. Input is disabled again and the same
		// request is resent, so the state loops until it succeeds.
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuCheckForcedInformationState : StateBase< HomeMenuStateControl >
{
	private WebClient.API.informationRemainingTimeAPI info_remaining_time_ = new WebClient.API.informationRemainingTimeAPI();

	public HomeMenuCheckForcedInformationState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		_connection();
	}

	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		info_remaining_time_.success_handler = _requestSuccess;
		info_remaining_time_.failure_handler = _requestFailure;
		info_remaining_time_.Request( GameSystem.instance.user_parameter_.server_date_time );
	}

	private void _requestSuccess( WebClient.API.informationRemainingTimeRespons in_response )
	{
		// Zero or less means the deadline has already passed, so the player goes straight to the
		// Information scene and the state chain stops here.
		if ( in_response.remainingTime <= 0 )
		{
			GameSystem.instance.user_parameter_.server_date_time = string.Empty;
			GameSystem.instance.scene_manager.NextScene( SceneName.Information );
			return;
		}

		// Starts the local countdown that _checkRemindInformation evaluates once
		// HomeMenuDirectionMessageState enables it.
		state_machine_.remaining_time_ = in_response.remainingTime;
		state_machine_.start_time_ = Time.realtimeSinceStartup;

		state_machine_.SetState< HomeMenuInformationConnectionState >();
	}

	private void _requestFailure( WebClient.API.ErrorClass in_error )
	{
		GameSystem.instance.loading_indicator.SetActive( false );
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
	}

	private void _errorCallback( bool in_result )
	{
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuConnectionState : StateBase< HomeMenuStateControl >
{
	private WebClient.API.titleHomeAPI title_home_ = new WebClient.API.titleHomeAPI();

	public HomeMenuConnectionState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		_connection();
	}

	/// <summary>
	/// 通信する
	/// </summary>
	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		title_home_.success_handler = _requestSuccess;
		title_home_.failure_handler = _requestFailure;
		title_home_.Request();
	}

	/// <summary>
	/// リクエスト成功
	/// </summary>
	/// <param name="in_response">レスポンス結果</param>
	private void _requestSuccess( WebClient.API.titleHomeRespons in_response )
	{
		bool is_tutorial = GameSystem.instance.user_parameter_.user_data_.isTutorial();

		// responce_ and in_response are the same object, so the tutorial replacement of userChara
		// below is also visible through responce_.
		state_machine_.responce_ = in_response;
		if ( is_tutorial )
		{
			// チュートリアル中は、司会のキホに
			WebClient.API.titleHomeRespons.UserChara chara = new WebClient.API.titleHomeRespons.UserChara();
			// Tutorial mode always shows this fixed character and costume, whatever the server
			// returned.
			chara.characterId = 3;
			chara.costumeId = 3000;
			in_response.userChara = new List<WebClient.API.titleHomeRespons.UserChara>();
			in_response.userChara.Add( chara );
		}

		GameSystem.instance.user_parameter_.user_data_ = in_response.userData;
		// Reads index 0, so the server is expected to return at least one character outside the
		// tutorial.
		GameSystem.instance.user_parameter_.partner_.characterId = in_response.userChara[ 0 ].characterId;
		GameSystem.instance.user_parameter_.partner_.costumeId = in_response.userChara[ 0 ].costumeId;

		//-----
		// Set Contact Url.
		GameSystem.instance.user_parameter_.contact_url = in_response.url.contact;

		//-----
		// Set Sub Menu Count.
		if ( is_tutorial )
		{
			state_machine_.sub_menu_controller_.setTutorialMode();
			}
		else
		{
			state_machine_.sub_menu_controller_.setGiftCount( in_response.gift );
		}

		//--------------------------------------------------------------------------------
		//	ランチャーのカウントを設定する

		if ( is_tutorial )
		{
			state_machine_.launcher_controller_.setTutorialMode();
		}
		else
		{
			state_machine_.launcher_controller_.setNewPartnerCount( in_response.viewChara );
			state_machine_.launcher_controller_.setAlartMenu( _isAlertToUser( in_response ) );
		}

		//--------------------------------------------------------------------------------
		//	追加パネルのセットアップ

		if ( is_tutorial )
		{
			state_machine_.ap_.setColliderEnable( false );
			state_machine_.bp_.setColliderEnable( false );
			state_machine_.shop_.setColliderEnable( false );
		}

		//--------------------------------------------------------------------------------
		//	Show Episode and Friend Count.
		state_machine_.launcher_controller_.menu_window.setEpisodeCount( in_response.episodeData );
		state_machine_.launcher_controller_.menu_window.setFriendCount( in_response.friendNum );

		//--------------------------------------------------------------------------------
		//	チュートリアル用表示をアクティブにするのを決定
		if ( !is_tutorial )
		{
			if ( in_response.firstQuestFlg == 1 )
			{
				state_machine_.launcher_controller_.activateQuestTutorial();
			}
			if ( in_response.shopLimitedItem.Count > 0 )
			{
				state_machine_.sub_announce_controller_.createBannerList( in_response.shopLimitedItem );
			}
			if ( in_response.eventData.Count > 0 )
			{
				state_machine_.raid_announce_controller_.createBannerList( in_response.eventData );
			}
		}

		// ユーザーパラメータの設定
		_updateUserParam( in_response );

		// ニュースフィードのセット
		_setNewsFeed( in_response );

		// 返答メッセージを持つキャラのリスト
		_setGreetingCharacterList( in_response );

		//--------------------------------------------------------------------------------
		// 表示するストーリーの取得
		if ( !is_tutorial && in_response.eventData != null )
		{
			// From here the scene changes to Adventure or LoginBonus without calling _nextState,
			// so this state is the last one entered before leaving.
			LoginBonus.LoginBonusParam.LoginBonus = in_response.loginBonus.loginBonusData;

			if (in_response.eventData != null)
			{
				// Keeps only events that have a script and are not yet viewed. The first of them
				// is played now, and the rest stay in LoginADVParam.eventData.
				var l_start_adv_scenarios = in_response.eventData.FindAll(x => x.scriptName != string.Empty);
				LoginADV.LoginADVParam.eventData = l_start_adv_scenarios.FindAll(x => x.viewFlag == 0);
			}

			if ( LoginADV.LoginADVParam.eventData != null && LoginADV.LoginADVParam.eventData.Count > 0 )
			{
				Adventure.AdventureData data = new Adventure.AdventureData();

				data.script_name = LoginADV.LoginADVParam.eventData[0].scriptName;
				LoginADV.LoginADVParam.EventInfomation = LoginADV.LoginADVParam.eventData[0].informationId;
				Adventure.AdventureSystem.adventure_data = data;

				Debug.Log(LoginADV.LoginADVParam.eventData.Count);

				//--------------------------------------------------------------------------------
				// ログインADVかイベントADVを再生するフラグが立っているか
				if ( ( in_response.loginBonus.loginBonusData != null && in_response.loginBonus.loginBonusData.Count > 0 ) || LoginADV.LoginADVParam.eventData.Count > 0 )
				{
					// The default is to come back to the home menu after the adventure. The loop
					// below, or a pending login bonus, changes that to LoginBonus.
					data.next_scene_name = SceneName.HomeMenu;
					if ( LoginADV.LoginADVParam.eventData.Count > 0 )
					{
						foreach(var p in LoginADV.LoginADVParam.eventData)
						{
							if (p.eventId <= 0)
								continue;
							if (p.viewFlag == 1)
								continue;

							// Looks up the event's starting adventure in master data. If this
							// entry's script is that start script, the login bonus scene follows
							// the adventure.
							var l_event_data = GameSystem.instance.master_data_service.masterEvents[p.eventId];

							int episode_id = 0;
							// startAdv is a string in master data. Entries that do not parse to a
							// positive episode id are skipped.
							if (!int.TryParse(l_event_data.startAdv, out episode_id))
								continue;
							if (episode_id <= 0)
								continue;

							var l_first_adv = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];
							if (string.Equals(p.scriptName, l_first_adv.script))
							{
								data.next_scene_name = SceneName.LoginBonus;
								break;
							}

						}
					}

					// ログインボーナスを再生するのでADV終了後はログインボーナスを表示する
					if ( in_response.loginBonus.loginBonusData != null && in_response.loginBonus.loginBonusData.Count > 0 )
					{
						data.next_scene_name = SceneName.LoginBonus;
					}

					// リストから削除
					if ( LoginADV.LoginADVParam.eventData.Count > 0 )
					{
						// Removes the entry being played now, so only the remaining unviewed
						// scripts stay queued.
						LoginADV.LoginADVParam.eventData.Remove( LoginADV.LoginADVParam.eventData[ 0 ] );
					}
					// ADVのシーンへ遷移
					GameSystem.instance.scene_manager.NextScene( SceneName.Adventure );
				}
				else
				{
					_nextState();
				}
			}
			// ログインボーナスのシーンへ遷移
			else if ( in_response.loginBonus.loginBonusData != null && in_response.loginBonus.loginBonusData.Count > 0 )
			{
				// The whole login bonus block is passed with the scene change, in addition to the
				// static parameter set above.
				GameSystem.instance.scene_manager.NextScene( SceneName.LoginBonus, null, in_response.loginBonus );
			}
			else
			{
				_nextState();
			}
		}
		else if ( !is_tutorial && in_response.loginBonus.loginBonusData != null && in_response.loginBonus.loginBonusData.Count > 0  )
		{
			LoginBonus.LoginBonusParam.LoginBonus = in_response.loginBonus.loginBonusData;
			GameSystem.instance.scene_manager.NextScene( SceneName.LoginBonus, null, in_response.loginBonus  );
		}
		else
		{
			_nextState();
		}
	}

	/// <summary>
	/// リクエスト失敗
	/// </summary>
	/// <param name="in_error">エラー名</param>
	private void _requestFailure( WebClient.API.ErrorClass in_error )
	{
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.loading_indicator.SetActive( false );
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
		}

	/// <summary>
	/// エラーのコールバック関数
	/// </summary>
	/// <param name="in_result">エラーコールバック結果</param>
	private void _errorCallback( bool in_result )
	{
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}

	/// <summary>
	/// ２つ目のステートを呼ぶ
	/// </summary>
	private void _nextState()
	{
		// On a fresh login the Information scene is shown first. login_flg also makes
		// HomeMenuMainState skip its show animation.
		if ( _isLogin() )
		{
			GameSystem.instance.user_parameter_.server_date_time = string.Empty;
			GameSystem.instance.user_parameter_.login_flg = true;
			GameSystem.instance.scene_manager.NextScene( SceneName.Information );
			return;
		}

		// Keeps an existing server time unless coming back from Information. That reference time
		// is what the remaining-time request measures from.
		if (string.IsNullOrEmpty( GameSystem.instance.user_parameter_.server_date_time ) || GameSystem.instance.scene_manager.previous == SceneName.Information)
		{
			GameSystem.instance.user_parameter_.server_date_time = state_machine_.responce_.serverDatetime;
		}
		state_machine_.SetState<HomeMenuCheckForcedInformationState>();
	}

	/// <summary>
	/// ログイン中であるかどうか
	/// </summary>
	private bool _isLogin()
	{
		if ( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) return false;

		var prev = GameSystem.instance.scene_manager.previous;
		return ( prev == SceneName.Download || prev == SceneName.Title || prev == SceneName.LoginBonus );
	}

	private void _updateUserParam( WebClient.API.titleHomeRespons in_response )
	{
		// Copies the profile values into the shared user parameters. Free and paid rare currency
		// are summed into one shown value.
		GameSystem.instance.user_parameter_.setEX( in_response.userData.expData.exp, in_response.userData.expData.needExp );
		GameSystem.instance.user_parameter_.setAP( in_response.userData.ap, in_response.userData.apMax );
		GameSystem.instance.user_parameter_.setBP( in_response.userData.bp, in_response.userData.bpMax );
		GameSystem.instance.user_parameter_.setManadite( in_response.userData.manadite );
		GameSystem.instance.user_parameter_.setRareManadite( in_response.userData.rareManadite + in_response.userData.rareManaditeFree );
		GameSystem.instance.user_parameter_.setApRecoverTime( in_response.userData.apRecoverTime );
		GameSystem.instance.user_parameter_.setBpRecoverTime( in_response.userData.bpRecoverTime );

		state_machine_.exp_.setLevel( in_response.userData.userLevel );

		GameSystem.instance.user_parameter_.user_data_.firstBadgeFlg = in_response.firstBadgeFlg;
	}

	private void _setNewsFeed( WebClient.API.titleHomeRespons in_response )
	{
		if ( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) return;

		List<string> l_news_feed_list = new List<string>();
		// Keeps only each feed's body text. Daily mission lines are appended later by
		// HomeMenuMissionConnectionState.
		foreach ( var feed in in_response.newsfeed )
		{
			l_news_feed_list.Add( feed.body );
		}
		state_machine_.news_feed_controller.setNewsfeedList( l_news_feed_list );
	}

	private void _setGreetingCharacterList( WebClient.API.titleHomeRespons in_response )
	{
		List<int> l_list = new List<int>();
		foreach ( var data in in_response.greeting )
		{
			int character_id = 0;
			// An id that fails to parse is still added, as 0, so the list keeps one entry per
			// greeting.
			int.TryParse( data.characterId, out character_id );
			l_list.Add( character_id );
		}
		state_machine_.greeting_character_id_list = l_list;
	}

	/// <summary>
	/// ユーザーに通知履歴があるかどうか
	/// </summary>
	private bool _isAlertToUser( WebClient.API.titleHomeRespons in_response )
	{
		// The launcher alert is raised if there are any episodes or friend notices to show.
		return ( in_response.episodeData > 0 || in_response.friendNum > 0 );
	}
}

//--------------------------------------------------------------------------------

public class HomeMenuContactState : StateBase< HomeMenuStateControl >
{
	IEnumerator enable_contact_back_button_ = null;

	public HomeMenuContactState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu Contact" );
		state_machine_.is_contact_state = true;
		state_machine_._enableContactBackButton( false );
		// Subscribing here keeps character touches working while in contact mode. OnExit removes
		// the same handler.
		state_machine_.home_chara_manager_.touch_event += state_machine_.pushCharacter;

		//------
		enable_contact_back_button_ = EnableContactBackButtonCoroutine();

		// The wait for the back button only starts once touchAction reports back, so the button
		// cannot appear before the character reacts.
		state_machine_.home_chara_manager_.touchAction(() =>
		{
			state_machine_.StartCoroutine( enable_contact_back_button_ );
		} );
	}
	public override void OnUpdate()
	{
	}
	public override void OnExit()
	{
		state_machine_.is_contact_state = false;
		state_machine_._enableContactBackButton( false );
		state_machine_.home_chara_manager_.touch_event -= state_machine_.pushCharacter;

		// The field is cleared when the coroutine finishes, so only a still-running wait is
		// stopped here.
		if ( enable_contact_back_button_ != null )
		{
			state_machine_.StopCoroutine( enable_contact_back_button_ );
			enable_contact_back_button_ = null;
		}
	}

	private IEnumerator EnableContactBackButtonCoroutine()
	{
		while ( !state_machine_.home_chara_manager_.is_ready_message )
		{
			yield return null;
		}
		state_machine_._enableContactBackButton( true );
		enable_contact_back_button_ = null;
		yield return null;
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuDirectionMessageState : StateBase< HomeMenuStateControl >
{
	int counter_ = 0;
	private WebClient.API.popupReadAPI popup_read_ = new WebClient.API.popupReadAPI();
	private List<int> read_popup_id_list_ = new List<int>();

	public HomeMenuDirectionMessageState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		// The countdown begins here, after loading, so it can interrupt the home screen from this
		// point on.
		state_machine_.start_remaining_update_ = true;

		// No popups, or the tutorial, skips both the popups and the read request.
		if (state_machine_.responce_.popupData.Count <= 0 || GameSystem.instance.user_parameter_.user_data_.isTutorial())
		{
			state_machine_.SetState< HomeMenuAlertState >();
			return;
		}
		
		GameSystem.instance.input_service.isInputEnable = true;
		_openPopup();
	}

	private void _openPopup()
	{
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
		{
			counter_++;
			// Example: with 2 popups, the first OK raises counter_ to 1 and opens the second
			// popup. The second OK raises it to 2, which is not below 2, so the read request is
			// sent.
			if (counter_ >= state_machine_.responce_.popupData.Count)
			{
				GameSystem.instance.input_service.isInputEnable = false;
				_connection();
			}
			else
			{
				_openPopup();
			}
		} ) );

		// The id is recorded when its popup opens, so the request lists every popup shown, in
		// order.
		read_popup_id_list_.Add( state_machine_.responce_.popupData[counter_].popupId );

		GameSystem.instance.common_popup_window.Open( "運営からのお知らせ", state_machine_.responce_.popupData[counter_].message, buttons, true );
	}

	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		popup_read_.success_handler = _requestSuccess;
		popup_read_.failure_handler = _requestFailure;
		// On a retry the same id list is sent again, because it is only appended in _openPopup.
		popup_read_.Request( read_popup_id_list_ );
	}

	private void _requestSuccess(WebClient.API.popupReadRespons in_response)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		state_machine_.SetState<HomeMenuAlertState>();
	}

	private void _requestFailure(WebClient.API.ErrorClass in_error)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
	}

	private void _errorCallback( bool in_result )
	{
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}

}

//--------------------------------------------------------------------------------

public class HomeMenuExitState : StateBase< HomeMenuStateControl >
{
	public HomeMenuExitState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu Exit" );
		state_machine_._unloadVoiceData();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuInformationConnectionState : StateBase< HomeMenuStateControl >
{
	private WebClient.API.informationListAPI info_list_ = new WebClient.API.informationListAPI();

	public HomeMenuInformationConnectionState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		_connection();
	}

	/// <summary>
	/// 通信する
	/// </summary>
	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		info_list_.success_handler = _requestSuccess;
		info_list_.failure_handler = _requestFailure;
		info_list_.Request();
	}

	/// <summary>
	/// リクエスト成功
	/// </summary>
	/// <param name="in_response">レスポンス結果</param>
	private void _requestSuccess( WebClient.API.informationListRespons in_response )
	{
		Debug.Log( "通信成功" );

		if ( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			state_machine_.sub_menu_controller_.setInformationCount( in_response.responce.viewInfo );
			state_machine_.sub_menu_controller_.setInformationEnable( in_response.responce.informations.Count > 0 );
			// Outside the tutorial the unread count feeds both the sub menu badge and
			// HomeMenuAlertState's check.
			state_machine_.unread_info_count_ = in_response.responce.viewInfo;
		}

		if ( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			// The tutorial skips the banner and mission requests and goes straight to asset
			// loading.
			state_machine_.SetState< HomeMenuLoadState >();
		}
		else
		{
		state_machine_.SetState< HomeMenuBannerConnectionState >();
	}
	}

	/// <summary>
	/// リクエスト失敗
	/// </summary>
	/// <param name="in_error">エラー名</param>
	private void _requestFailure( WebClient.API.ErrorClass in_error )
	{
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.loading_indicator.SetActive( false );
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
	}

	/// <summary>
	/// エラーのコールバック関数
	/// </summary>
	/// <param name="in_result">エラーコールバック結果</param>
	private void _errorCallback( bool in_result )
	{
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuInitState : StateBase< HomeMenuStateControl >
{
	public HomeMenuInitState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		GameSystem.instance.input_service.isInputEnable = false;
		state_machine_.start_remaining_update_ = false;

		// Records a "Login" event through the tracking client on every entry to the home menu.
		GrowthPush.GetInstance().TrackEvent( "Login" );

		state_machine_.SetState< HomeMenuConnectionState >();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuLoadState : StateBase< HomeMenuStateControl >
{
	public HomeMenuLoadState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu Load" );

		GameSystem.instance.cri_manager.StopSE();
		GameSystem.instance.loading_indicator.SetActive( true );
		GameSystem.instance.cri_manager.LoadACB( "main_bgm");
		_loadBg();
	}

	/// <summary>
	/// The BGM and character movement start only when leaving this state, after the scene has
	/// started.
	/// </summary>
	public override void OnExit()
	{
		GameSystem.instance.cri_manager.PlayBGM( "main_bgm", "home", null, 500 );
		state_machine_.home_chara_manager_.setup();
		state_machine_.home_chara_manager_.startMove();
	}

	private void _complete()
	{
		GameSystem.instance.loading_indicator.SetActive( false );
		// The next state is set only after the scene manager finishes starting the scene.
		GameSystem.instance.scene_manager.StartScene( () =>
		{
			state_machine_.SetState< HomeMenuDirectionMessageState >();
		} );
	}

	private void _loadBg()
	{
		string l_bg_name = state_machine_.responce_.backGround;
		// A fixed default background is used when the server sends none, and always during the
		// tutorial.
		if ( string.IsNullOrEmpty( l_bg_name ) || GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			l_bg_name = "bg_sedokan_campus_courtyard_gate";
		}
		state_machine_.bg_loader_.loadBg( l_bg_name, _loadMessage );
	}

	private void _loadMessage()
	{
		List<string> chara_names = new List<string>();
		List<string> event_chara_names = new List<string>();

		foreach ( var data in state_machine_.responce_.userChara )
		{
			string name = GameSystem.instance.master_data_service.masterCharacters[ data.characterId ].alphabetName;

			if (!string.IsNullOrEmpty( name ))
			{
				chara_names.Add( name );
			}

			// Event message names are added only for home messages whose costume matches this
			// character's costume.
			if ( state_machine_.responce_.homeMessage.Count > 0 )
			{
				foreach ( var home_msg in state_machine_.responce_.homeMessage )
				{
					if ( home_msg.costumeId == data.costumeId )
					{
						event_chara_names.Add( name + "_" + home_msg.eventName );
					}
				}
			}
		}

		state_machine_.home_chara_manager_.loadMessageData( chara_names, event_chara_names, _loadVoice );
	}

	private void _loadVoice()
	{
		state_machine_.StartCoroutine( _loadCharacterVoiceFileCoroutine( _loadModel ) );
	}

	private void _loadModel()
	{
		state_machine_.home_chara_manager_.initializeModel();
		state_machine_.home_chara_manager_.createCharacter( state_machine_.responce_.userChara, state_machine_.responce_.homeMessage, _loadLuaSystem );
	}

	private void _loadLuaSystem()
	{
		state_machine_.StartCoroutine( _loadLuaSystemCoroutine( _complete ) );
	}

	/// <summary>
	/// キャラボイスのロード
	/// </summary>
	private IEnumerator _loadCharacterVoiceFileCoroutine( System.Action in_on_complete )
	{
		// Example: one character with two matching home messages gives four banks: common, the
		// monthly one, and one per event. All loads are issued before the first yield, and the
		// callback also runs before it.
		List<string> l_voice_name_list = new List<string>();
		//--------------------------------------------------------------------------------
		// ロードするボイスのファイル名を集める

		foreach ( var chara in state_machine_.responce_.userChara )
		{
			// Ids of 0 or less are skipped so master data is never looked up with them.
			if ( chara.characterId <= 0 ) continue;

			string l_name = GameSystem.instance.master_data_service.masterCharacters[ chara.characterId ].alphabetName;
			l_voice_name_list.Add( l_name + "_common_voice" );
			l_voice_name_list.Add( l_name + "_" + state_machine_.getMonth() + "_voice" );
				
			foreach ( var msg in state_machine_.responce_.homeMessage )
			{
				if ( msg.costumeId == chara.costumeId )
				{
						l_voice_name_list.Add( l_name + "_" + msg.eventName + "_voice" );
					}
				}
			}

		//--------------------------------------------------------------------------------
		// 読み込む

		foreach ( var file_name in l_voice_name_list )
		{
			GameSystem.instance.cri_manager.LoadACB( file_name );
		}

		// Stored so HomeMenuExitState can unload exactly these banks.
		state_machine_.voice_name_list_ = l_voice_name_list;

		in_on_complete.Invoke();
		yield return null;
	}

	private IEnumerator _loadLuaSystemCoroutine( System.Action in_on_complete )
	{
		state_machine_.home_chara_lua_sys_.Initialize();
		// Waits frame by frame until the system reports initialized, then waits one more frame
		// before calling back.
		yield return new WaitWhile( () => !state_machine_.home_chara_lua_sys_.initialized );
		yield return null;
		in_on_complete();
	}
}

//--------------------------------------------------------------------------------

public class HomeMenuMainState : StateBase< HomeMenuStateControl >
{
	private float inactive_elapsed_time_ = 0.0f;

	public HomeMenuMainState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu Main" );
		
		// android backkey event setting.
		if ( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			// The back key is bound only outside the tutorial. OnExit resets it either way.
			GameSystem.instance.android_backkey.SetEvent( state_machine_.pushBackKey );
		}
		// UI animation to Show.
		if ( !GameSystem.instance.user_parameter_.login_flg )
		{
		// After a fresh login (login_flg set by HomeMenuConnectionState) the show animation is
		// skipped.
		state_machine_.showUIMenu();
		}
		// event of Set Touch the character.
		state_machine_.home_chara_manager_.touch_event += state_machine_.pushCharacter;
	}
	public override void OnUpdate()
	{
		updateTransitionCounter();
	}
	/// <summary>
	/// Leaving the main state always hides the menus, so HomeMenuViewState and the popups run with
	/// the UI hidden.
	/// </summary>
	public override void OnExit()
	{
		GameSystem.instance.android_backkey.Reset();
		// UI animation to Hide.
		state_machine_.hideUIMenu();
		// event of Clear delegation to Touch the character.
		state_machine_.home_chara_manager_.touch_event -= state_machine_.pushCharacter;
	}

	private void updateTransitionCounter()
	{
		// The idle timer resets during the tutorial, while a popup or the menu window is open, and
		// on any touch.
		if ( GameSystem.instance.user_parameter_.user_data_.isTutorial()
			|| GameSystem.instance.common_popup_window.IsOpen
			|| state_machine_.launcher_controller_.menu_window.is_open
			|| state_machine_.isPressScreen() )
		{
			inactive_elapsed_time_ = 0f;
					return;
				}
				
		// Example: at 60 fps about 300 untouched frames exceed the default 5 s and trigger the
		// switch.
		inactive_elapsed_time_ += Time.deltaTime;
		if ( inactive_elapsed_time_ > state_machine_.inactive_time_ )
		{
			_transitionViewState();
				return;
			}
		}

	private void _transitionViewState()
	{
		state_machine_.SetState<HomeMenuViewState>();
	}
}

//--------------------------------------------------------------------------------

private class HomeMenuMissionConnectionState : StateBase< HomeMenuStateControl >
{
	private WebClient.API.missionDailyListAPI mission_list_ = new WebClient.API.missionDailyListAPI();

	public HomeMenuMissionConnectionState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		_connection();
	}

	private void _connection()
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		mission_list_.success_handler = _requestSuccess;
		mission_list_.failure_handler = _requestFailure;
		mission_list_.Request();
	}

	private void _requestSuccess(WebClient.API.missionDailyListResponse in_response)
	{
		Debug.Log( "通信成功" );

		if ( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
		{
			state_machine_.sub_menu_controller_.setMissionClearCount( in_response.response.missionClear );
			if ( in_response.response.missions.Count > 0 )
			{
				var info = in_response.response.missions;
				foreach ( var i in info )
				{
					// Colour markup highlights the label. Example: progress 2 of target 5 gives "…
					// name  2/5".
					string message = "[ffef90]デイリーミッション[-]  " + i.name + "  " + i.progress + "/" + i.target;
					state_machine_.news_feed_controller_.addNewsFeed( message );
				}
			}
		}

			GameSystem.instance.loading_indicator.SetActive(false);
		state_machine_.SetState<HomeMenuLoadState>();
	}

	private void _requestFailure(WebClient.API.ErrorClass in_error)
	{
		GameSystem.instance.input_service.isInputEnable = true;
		GameSystem.instance.loading_indicator.SetActive(false);
		GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
	}

	private void _errorCallback( bool in_result )
	{
		GameSystem.instance.input_service.isInputEnable = false;
		_connection();
	}

}

//--------------------------------------------------------------------------------

private class HomeMenuViewState : StateBase< HomeMenuStateControl >
{
	public HomeMenuViewState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu View" );

		GameSystem.instance.android_backkey.SetEvent(() =>
		{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
		_transitionMain();
		});
		// Touching a character still enters contact mode from this state.
		state_machine_.home_chara_manager_.touch_event += state_machine_.pushCharacter;
	}
	public override void OnUpdate()
	{
		// Checked every frame, so the first touch returns to the main state.
		if ( state_machine_.isTouchScreen() )
		{
			_transitionMain();
					return;
				}
	}
	public override void OnExit()
	{
		GameSystem.instance.android_backkey.Reset();
		state_machine_.home_chara_manager_.touch_event -= state_machine_.pushCharacter;
	}

	private void _transitionMain()
	{
		state_machine_.SetState<HomeMenuMainState>();
	}
}

//--------------------------------------------------------------------------------

public class HomeMenuWindowState : StateBase< HomeMenuStateControl >
{
	public HomeMenuWindowState()
	{
	}

	//--------------------------------------------------------------------------------

	public override void OnEnter()
	{
		Debug.Log( "HomeMenu Window" );
		state_machine_.launcher_controller_.menu_window.openWindow( () =>
		{
			state_machine_.SetState< HomeMenuMainState >();
		} );
	}
	public override void OnUpdate()
	{
	}
	public override void OnExit()
	{
	}
}

//--------------------------------------------------------------------------------
}

//--------------------------------------------------------------------------------

}
