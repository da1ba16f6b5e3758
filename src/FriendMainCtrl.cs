/*
 * Drives the friend screen by turning a friend-list response into three lists (friends, sent
 * requests, received requests), each shown in its own scroll area behind a tab. Initialize must
 * run first. It fills the lists, builds the tabs and scroll areas in Completed, and sets
 * isCompleate, which the three button handlers check before acting. Sorting and reloads rebuild
 * the lists, then either initialise or refresh each scroll area through CreateCell. The three
 * lists are shared state: SettingFriendData clears and refills them in place while the sort
 * methods read from them, so the order of these calls matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using TrainingSelect_Common;

public class FriendMainCtrl : MonoBehaviour {

	[SerializeField] private UIButton back_button;
	[SerializeField] private UILabel friend_count_label;
	[SerializeField] private FriendScrollViewAreaCtrl friend_scroll;
	[SerializeField] private FriendScrollViewAreaCtrl send_scroll;
	[SerializeField] private FriendScrollViewAreaCtrl receive_scroll;
	[SerializeField] private TabController tab_ctrl;
	[SerializeField] private SortWindow_Single sort_window;
	[SerializeField] private UILabel sort_label;
	[SerializeField] private FriendIdSearchCtrl search_ctrl;
	[SerializeField] private Common.MenuUIBase[] menu_base;

	/// <summary>
	/// Sorting, badge counting and cell creation all use these lists. SettingFriendData replaces
	/// their contents in place and never swaps the list objects.
	/// </summary>
	private List<FriendListData> friend_list_data = new List<FriendListData>();
	private List<FriendListData> send_list_data = new List<FriendListData>();
	private List<FriendListData> receive_list_data = new List<FriendListData>();
	/// <summary>
	/// Holds the scroll area on view. Start sets it to friend_scroll and ChangeScrollArea swaps it.
	/// Completed moves every other area aside when it initialises them.
	/// </summary>
	private FriendScrollViewAreaCtrl now_show_scroll;
	/// <summary>
	/// select_sort_id indexes this list, so entries 0, 1 and 2 must stay in the order of
	/// FriendSortType's first three values.
	/// </summary>
	private List<string> sort_list_up = new List<string> { "最終ログイン", "Lv昇順", "Lv降順" };
	/// <summary>最大フレンド人数</summary>
	private int friendMax;
	/// <summary>
	/// Starts at 0, which is LastLogin and matches the login-time order Initialize applies.
	/// </summary>
	private int select_sort_id;				//選択中のソートID
	private readonly int tab_depth = 15;	//水平タブの幅の深度を増やす
	/// <summary>
	/// Stays false until Completed runs, so the button handlers do nothing before the tabs and
	/// scroll areas exist.
	/// </summary>
	private bool isCompleate = false;

	//フレンドのソート状態
	public enum FriendSortType {
		LastLogin,
		LevelUp,
		LevelDown,
		/// <summary>
		/// None has no entry in sort_list_up. FriendDataComplet handles any id outside the first
		/// three in its fallback branch.
		/// </summary>
		None
	}

	public enum FriendType {
		Friend,
		Send,
		Receive,
	}

	/// <summary> フレンド戻るボタン処理 </summary>
	public void OnBackButton() {
		if(!isCompleate) { return; }
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
		AllButtonEnabledChange( false );
		GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
	}

	/// <summary> フレンド並び替えボタン </summary>
	public void OnSortButton() {
		if(!isCompleate) { return; }
		// The back key event is cleared while the sort window is open and registered again at the
		// end of the completion callback below.
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
		sort_window.Initialize( string.Empty );
		sort_window.gameObject.SetActive( true );
		sort_window.Show( sort_list_up, select_sort_id,
			() => {
				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
				sort_window.ReleasePoolData();
				// The chosen line is read only after the pool data is released. The id then picks
				// both the label text and the sort to run, and an id with no matching branch
				// changes neither.
				select_sort_id = sort_window.GetLineSortID();
				if( select_sort_id == (int)FriendSortType.LastLogin ) {//最終ログイン
					sort_label.text = sort_list_up[select_sort_id];
					LoginSort();
				}else if( select_sort_id == (int)FriendSortType.LevelUp ) {//Lv昇順
					sort_label.text = sort_list_up[select_sort_id];
					LevelSortUp();
				}else if( select_sort_id == (int)FriendSortType.LevelDown ) {//Lv降順
					sort_label.text = sort_list_up[select_sort_id];
					LevelSortDown();
				}
				GameSystem.instance.android_backkey.SetEvent( () => OnBackButton() );
			}
		);
	}

	/// <summary> フレンドID検索ボタン </summary>
	public void OnIdSearchButton() {
		if(!isCompleate) { return; }
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
		// The flag decides whether a fresh server request is made. Either way, the back key is
		// handed back to this screen.
		search_ctrl.OnOpen( ( reload ) => {
			if( reload ) {
				ReloadFriendList();
			}
			GameSystem.instance.android_backkey.SetEvent( () => OnBackButton() );
		} );
	}

	/// <summary>
	/// Only back_button is toggled here.
	/// </summary>
	public void AllButtonEnabledChange( bool enabled ) {
		if( back_button != null )
			back_button.isEnabled = enabled;
	}

	public void Initialize( friendListRespons res ) {
		foreach( var menu in menu_base ) {
			menu.showUI();
		}
		// The newest loginTime comes first, which matches the default select_sort_id of 0.
		var sort_friend_date   = res.friendList.OrderByDescending(f => f.loginTime).ToArray();
		var sort_send_data     = res.applicatList.OrderByDescending(f => f.loginTime).ToArray();
		var sort_receive_data  = res.acceptList.OrderByDescending(f => f.loginTime).ToArray();

		SettingFriendData( sort_friend_date, FriendType.Friend );
		SettingFriendData( sort_send_data, FriendType.Send );
		SettingFriendData( sort_receive_data, FriendType.Receive );
		// friendMax must be set before Completed writes it into the count label. For example, 12
		// friends and a max of 50 show "12/50".
		friendMax = res.friendMax;
		Completed();
	}

	/// <summary> リストのリロード </summary>
	public void ReloadFriendList() {
		// Only the success path rebuilds the lists. A failure opens the error window and leaves
		// the current data shown.
		var friend = new friendAPI();
		friend.failure_handler = new WebClient.APIRequest<friendListRespons>.FailureHandle( ResponsError );
		friend.success_handler = ( success ) => {
			// A destroyed Unity object compares equal to null, so a reply that arrives after the
			// screen is gone is dropped.
			if( this == null ) {
				return;
			}
			FriendDataComplet( success );
		};
		friend.Request();
	}

	public void SetBackKey() {
		GameSystem.instance.android_backkey.SetEvent( () => OnBackButton() );
	}

	/// <summary> 必要な情報の読み込み完了 </summary>
	private void FriendDataComplet( friendListRespons res ) {
		if( this == null ) {
			return;
		}
		// The lists are first refilled in server order. The sort methods below read them back and
		// write the sorted order.
		SettingFriendData( res.friendList, FriendType.Friend );
		SettingFriendData( res.applicatList, FriendType.Send );
		SettingFriendData( res.acceptList, FriendType.Receive );
		if( select_sort_id == (int)FriendSortType.LastLogin ) {//最終ログイン
			LoginSort();
		}else if( select_sort_id == (int)FriendSortType.LevelUp ) {//Lv昇順
			LevelSortUp();
		}else if( select_sort_id == (int)FriendSortType.LevelDown ) {//Lv降順
			LevelSortDown();
		}else {
			CreateCell( friend_list_data, res.friendList, friend_scroll, FriendType.Friend );
			CreateCell( send_list_data, res.applicatList, send_scroll, FriendType.Send );
			CreateCell( receive_list_data, res.acceptList, receive_scroll, FriendType.Receive );
			SettingFriendData( res.friendList, FriendType.Friend );
			SettingFriendData( res.applicatList, FriendType.Send );
			SettingFriendData( res.acceptList, FriendType.Receive );
		}
		friendMax = res.friendMax;
		friend_count_label.text = friend_list_data.Count + "/" + friendMax.ToString();
		TabBadgeSet( 0, friend_list_data );
		TabBadgeSet( 1, send_list_data );
		TabBadgeSet( 2, receive_list_data );
	}

	private void Completed() {
		friend_count_label.text = friend_list_data.Count + "/" + friendMax.ToString();
		// Tabs are numbered in the order they are added here (0 friends, 1 sent, 2 received), and
		// TabBadgeSet relies on that numbering.
		tab_ctrl.tab_setting_list_.Add( new KeyValuePair<string, System.Action>( "フレンド一覧", () => {
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			ChangeScrollArea( friend_scroll );
		} ) );	//フレンドリスト
		tab_ctrl.tab_setting_list_.Add( new KeyValuePair<string, System.Action>( "送った申請一覧", () => {
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			ChangeScrollArea( send_scroll );
		} ) );	//申請一覧
		tab_ctrl.tab_setting_list_.Add( new KeyValuePair<string, System.Action>( "貰った申請一覧", () => {
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
			ChangeScrollArea( receive_scroll );
		} ) );	//承認一覧
		// The tabs must exist before TabBadgeSet below fetches their components.
		tab_ctrl.CreateTab( TabController.TabType.Vertical , tab_depth);
		tab_ctrl.InitializeOpenTab( 0 );

		TabBadgeSet( 0, friend_list_data );
		TabBadgeSet( 1, send_list_data );
		TabBadgeSet( 2, receive_list_data );

		// The == chain reads as (now_show_scroll == friend_scroll) == false, so every area except
		// the one on view is moved aside after initialising. Which areas move therefore depends on
		// whether Start has already set now_show_scroll.
		friend_scroll.Initialize( this, friend_list_data.ToArray(), now_show_scroll == friend_scroll == false );
		send_scroll.Initialize( this, send_list_data.ToArray(), now_show_scroll == send_scroll == false );
		receive_scroll.Initialize( this, receive_list_data.ToArray(), now_show_scroll == receive_scroll == false );
		// This is set only after the scroll areas exist; from here on the buttons respond.
		isCompleate = true;
		GameSystem.instance.android_backkey.SetEvent( () => OnBackButton() );
	}

	/// <summary> 障害発生時の処理 </summary>
	private void ResponsError( ErrorClass error ) {
		if( this == null ) {
			return;
		}
		// The callback is empty, so closing the error window triggers nothing further here.
		GameSystem.instance.error_window.Open( error, false, true, ( isFlg ) => {
		} );
	}

	/// <summary> フレンドの情報を格納する </summary>
	/// <param name="datas"> 詳細情報 </param>
	/// <param name="type"> どの種類の時に使用されるのか(フレンド / 申請に出したフレンド一覧 / 申請の承認をしたフレンド) </param>
	private void SettingFriendData( friendListRespons.FriendData[] datas, FriendType type ) {
		var list = new List<FriendListData>();
		// Any type other than Receive or Send writes into the friend list.
		if( type == FriendType.Receive ) {
			list = receive_list_data;
		} else if( type == FriendType.Send ) {
			list = send_list_data;
		} else {
			list = friend_list_data;
		}

		// A null array counts as empty, so the target list ends up cleared.
		if( datas == null ) {
			datas = new friendListRespons.FriendData[0];
		}

		list.Clear();

		foreach( var data in datas ) {
			// Null entries are skipped, so a list can be shorter than its array. For [a, null, b],
			// the list holds two items.
			if( data == null ) { continue; }
			FriendListData item = new FriendListData();
			item.data = data;
			item.type = type;
			list.Add( item );
		}
	}

	/// <summary> スクロールするエリアを変更する際に呼ぶ </summary>
	private void ChangeScrollArea( FriendScrollViewAreaCtrl select_area ) {
		now_show_scroll.MoveScreenOutside();
		select_area.ShowView();
		now_show_scroll = select_area;
	}

	/// <summary> 初回データを指定し、CellPrefabから生成する </summary>
	private void CreateCell( List<FriendListData> old_data, friendListRespons.FriendData[] new_data, FriendScrollViewAreaCtrl scroll_area, FriendType type ) {
		// Unlike in SettingFriendData, null entries in new_data are wrapped as they are.
		List<FriendListData> list_data = new List<FriendListData>();
		if( new_data == null ) {
			new_data = new friendListRespons.FriendData[0];
		}
		foreach( var data in new_data ) {
			FriendListData item = new FriendListData();
			item.data = data;
			item.type = type;
			list_data.Add( item );
		}

		// old_data only chooses the path. If it is null or empty, the area is built with
		// Initialize, which also moves it aside when it is not on view. Otherwise Reflesh
		// regenerates it in place.
		if( old_data == null || old_data.Count <= 0 ) {
			scroll_area.Initialize( this, list_data.ToArray(), now_show_scroll == scroll_area == false );
		} else {
			scroll_area.Reflesh( list_data.ToArray() );
		}
	}

	/// <summary> ロード完了後にバッチを表示させる </summary>
	/// <param name="tab_number"> タブナンバー</param>
	/// <param name="datas"> フレンドデーター </param>
	private void TabBadgeSet( int tab_number, List<FriendListData> datas ) {
		// Counts entries whose viewFlag is 0, the pending state. Flags [0, 1, 0] give 2 and the
		// badge shows; with no zero flags the badge is hidden.
		int badge_count = 0;
		foreach(var data in datas) {
			if( data.data == null) {
				continue;
			}
			//申請待ち
			if( data.data.viewFlag == 0 ) {
				badge_count++;
			}
		}
		tab_ctrl.GetTabComponent<FriendTabItem>( tab_number ).SetNum( badge_count );
		if( badge_count > 0 ) {
			tab_ctrl.GetTabComponent<FriendTabItem>( tab_number ).Show();
		} else {
			tab_ctrl.GetTabComponent<FriendTabItem>( tab_number ).Hide();
		}
	}
	
	/// <summary> レベルの昇順で並び替える </summary>
	private void LevelSortUp() {
		// OrderBy is stable, so equal levels keep their existing order. Levels [5, 3, 5] become
		// [3, 5, 5], and the two 5s keep their relative order.
		var sort_friend_date   = friend_list_data.Select(f => f.data).OrderBy(f => f.userLv).ToArray();
		var sort_send_data	   = send_list_data.Select(f => f.data).OrderBy(f => f.userLv).ToArray();
		var sort_receive_data  = receive_list_data.Select(f => f.data).OrderBy(f => f.userLv).ToArray();

		// Cells are rebuilt before the lists are refilled, so CreateCell's emptiness check sees
		// each list as it stood before this sort.
		CreateCell( friend_list_data, sort_friend_date, friend_scroll, FriendType.Friend );
		CreateCell( send_list_data, sort_send_data, send_scroll, FriendType.Send );
		CreateCell( receive_list_data, sort_receive_data, receive_scroll, FriendType.Receive );

		SettingFriendData( sort_friend_date, FriendType.Friend );
		SettingFriendData( sort_send_data, FriendType.Send );
		SettingFriendData( sort_receive_data, FriendType.Receive );
	}

	/// <summary> レベルの降順で並び替える </summary>
	private void LevelSortDown() {
		// Works like LevelSortUp with the order reversed: levels [5, 3, 7] become [7, 5, 3].
		var sort_friend_date   = friend_list_data.Select(f => f.data).OrderByDescending(f => f.userLv).ToArray();
		var sort_send_data	   = send_list_data.Select(f => f.data).OrderByDescending(f => f.userLv).ToArray();
		var sort_receive_data  = receive_list_data.Select(f => f.data).OrderByDescending(f => f.userLv).ToArray();

		CreateCell( friend_list_data, sort_friend_date, friend_scroll, FriendType.Friend );
		CreateCell( send_list_data, sort_send_data, send_scroll, FriendType.Send );
		CreateCell( receive_list_data, sort_receive_data, receive_scroll, FriendType.Receive );

		SettingFriendData( sort_friend_date, FriendType.Friend );
		SettingFriendData( sort_send_data, FriendType.Send );
		SettingFriendData( sort_receive_data, FriendType.Receive );
	}

	/// <summary> 最新のログインで並び替える </summary>
	private void LoginSort() {
		// Puts the newest loginTime first, the same order Initialize applies.
		var sort_friend_date   = friend_list_data.Select(f => f.data).OrderByDescending(f => f.loginTime).ToArray();
		var sort_send_data     = send_list_data.Select(f => f.data).OrderByDescending(f => f.loginTime).ToArray();
		var sort_receive_data  = receive_list_data.Select(f => f.data).OrderByDescending(f => f.loginTime).ToArray();

		CreateCell( friend_list_data, sort_friend_date, friend_scroll, FriendType.Friend );
		CreateCell( send_list_data, sort_send_data, send_scroll, FriendType.Send );
		CreateCell( receive_list_data, sort_receive_data, receive_scroll, FriendType.Receive );

		SettingFriendData( sort_friend_date, FriendType.Friend );
		SettingFriendData( sort_send_data, FriendType.Send );
		SettingFriendData( sort_receive_data, FriendType.Receive );
	}

	private void Awake() {
		// Reset on load so the buttons stay inert until Initialize has gone through Completed.
		isCompleate = false;
	}

	private void Start() {
		now_show_scroll = friend_scroll;
	}

	private void Update() {
		// Polled every frame so the sort window is deactivated once it reports that it has ended.
		if( sort_window.IsEnd() ) {
			sort_window.gameObject.SetActive( false );
		}
	}
}
