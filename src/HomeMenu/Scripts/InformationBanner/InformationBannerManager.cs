/*
 * Runs the information carousel and the in-app web view that shows the centered item's page.
 * createBannerList builds banners and page dots, then centers either the requested id or the
 * default. Each centering callback marks the item read, updates the title, date and URL, and opens
 * the web view. On the first centering the opener is only stored in open_webview_ for the caller
 * to invoke, which waitReadyWebView waits for. Later centerings hide the view, clear its cache,
 * and reopen it once it reports hidden. A page message with path browser asks before opening an
 * external URL, and resuming the app reopens the view.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

namespace Information
{
	public class InformationBannerManager : MonoBehaviour
	{
		#region public
		/// <summary>
		/// Null until the first centering stores _openWebView here. Callers then invoke it to show
		/// the first page.
		/// </summary>
		public Action open_webview_;
		/// <summary>
		/// OnApplicationPause calls this directly whenever web_view_ exists, so it must be assigned
		/// before the app can pause.
		/// </summary>
		public Action hide_webview_;
		#endregion

		#region SerializeField
		[SerializeField]
		private BannerListControl banner_list_control_;

		[SerializeField]
		private Common.PageListControl page_list_control_;

		[SerializeField]
		private UICenterOnChild center_on_child_;

		[SerializeField]
		private WebViewObject web_view_;

		[SerializeField]
		private Transform top_left_;
		[SerializeField]
		private Transform bottom_right_;
		[SerializeField]
		private Camera camera_;

		[SerializeField]
		private UILabel info_title_;

		[SerializeField]
		private UILabel info_post_dat_;

		[SerializeField]
		private UIWrapContent wrap_content_;

		[SerializeField]
		private UIScrollView scroll_view_;
		#endregion

		#region private
		private int view_info_id_;

		private string url_ = string.Empty;

		private int current_index_;

		private int banner_count_;

		// 初回ロード判定
		private bool first_load_;

		// ブラウザを開いたか
		private bool is_open_browser_;

		private WebViewObject.OnHide on_hide_;
		#endregion

		#region public method
		/// <summary>
		/// Must be called before the first centering. Otherwise first_load_ is still false and the
		/// first item goes through the hide-and-reopen path instead of open_webview_.
		/// </summary>
		public void InitWebView()
		{
			first_load_ = true;
			web_view_.SetInsets( top_left_, bottom_right_, camera_);
		}

		private Action back_key_;
		public void setBackKey( Action in_event )
		{
			back_key_ = in_event;
		}

		public void createBannerList( List<WebClient.Struct.InformationData> in_item_list, int in_select_id )
		{
			// An empty list leaves everything untouched, including the centering callback.
			if(in_item_list.Count == 0) { return; }

			// ドラッグの有効無効切り替え
			scroll_view_.enabled = false;
			// Dragging is enabled only when there is more than one banner.
			if(in_item_list.Count > 1) { scroll_view_.enabled = true; }

			banner_count_ = in_item_list.Count;

			// The callback is set before the items exist, so the centering done below already
			// triggers _updateCenterItem.
			center_on_child_.onFinished = _updateCenterItem;
			banner_list_control_.createItem( in_item_list );
			page_list_control_.createItem( banner_count_ );

			wrap_content_.SortBasedOnScrollMovement();

			// Select id 0 means no preselection and keeps the default centering.
			if(in_select_id == 0)
			{
				center_on_child_.Recenter();
			}
			else
			{
				var item = banner_list_control_.getSelectBannerItem(in_select_id);
				if(item != null)
				{
					center_on_child_.CenterOn(item.transform);
					page_list_control_.updateItem(item.banner_id);
					// Keeps arrow navigation in step with a preselected banner. If no banner
					// matches in_select_id, the default centering is used.
					current_index_ = item.banner_id;
				}
				else
				{
					center_on_child_.Recenter();
				}
			}
		}

		// WebViewを隠す
		public void hideWebView()
		{
			if(web_view_.is_show == true)
			{
				// キャッシュの削除
				web_view_.CleanCache();
				web_view_.Hide();
			}
		}

		public void nextItem()
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );
			_nextItem();
		}

		public void prevItem()
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );
			_prevItem();
		}

		public List<int> getReadList()
		{
			List<int> read_list = new List<int>();

			foreach(var item in banner_list_control_.info_banner_list)
			{
				if(item.is_read)
				{
					read_list.Add(item.info_data.infoId);
				}
			}

			return read_list;
		}

		public void waitReadyWebView(Action in_complete)
		{
			StartCoroutine( _waitReadyWebView( in_complete ) );
		}
		#endregion

		/// <summary>
		/// Polls once per frame until open_webview_ has been set by the first centering, then runs
		/// the completion.
		/// </summary>
		private System.Collections.IEnumerator _waitReadyWebView( Action in_complete )
		{
			for(;;)
			{
				// webviewの準備が終わったら
				if(open_webview_ != null)
				{
					break;
				}
				yield return null;
			}

			in_complete();
		}

		private void _nextItem()
		{
			current_index_++;
			// The last index is count*2-1 when there are two banners, because the list control
			// doubles them, and count-1 otherwise. For example, with count 2, index 3 becomes 4,
			// which exceeds 3, so it wraps to 0. With count 3, index 2 becomes 3 and wraps to 0.
			if( current_index_ > (banner_count_ == 2 ? banner_count_ * 2 : banner_count_) - 1)
			{
				current_index_ = 0;
			}
			center_on_child_.CenterOn(banner_list_control_.info_banner_list[current_index_].transform);
		}

		private void _prevItem()
		{
			current_index_--;
			if( current_index_ < 0)
			{
				// Wrapping backwards from 0 lands on that same last index, 3 for two banners.
				current_index_ = (banner_count_ == 2 ? banner_count_ * 2 : banner_count_) - 1;
			}
			center_on_child_.CenterOn(banner_list_control_.info_banner_list[current_index_].transform);
		}

		private void _openWebView()
		{
			web_view_.setOnWebShouldCloseEvent( back_key_ );
			// Both handlers are added on each open and removed again in _show, so repeated opens
			// do not stack them.
			web_view_.on_load_complete_ += _loadResult;
			web_view_.on_show_ += _show;
			if( on_hide_ != null )
			{
				// on_hide_ is unsubscribed only when non-null.
				web_view_.on_hide_ -= on_hide_;
			}
			web_view_.Show( url_ );;
		}

		private void _updateCenterItem()
		{
			var item = center_on_child_.centeredObject.GetComponent<InformationBannerItem>();

			// Works only when the centered record's infoId changes.
			if( view_info_id_ != item.info_data.infoId )
			{
				view_info_id_ = item.info_data.infoId;

				item.setUnread(false);
				// Marks the item read, then passes its record to syncReadCloneItem so the
				// duplicate banner for the same record can match.
				banner_list_control_.syncReadCloneItem(item.info_data);

				url_ = item.info_data.webUrl;

				// 情報のタイトルと日付を更新
				_updateInfoTitle(item.info_data);

				page_list_control_.updateItem( item.banner_id );

				// 初回の場合はウェブビューオープン
				if( first_load_ )
				{
					open_webview_ = _openWebView;
					first_load_ = false;
				}
				else if( web_view_ != null )
				{
					if( web_view_.is_show == true)
					{
						web_view_.Hide();
					}
					web_view_.CleanCache();
					// The view is hidden and cleared first. The waiter then opens the new URL only
					// once is_show reports false.
					_prepareUpdateWebView();
				}
			}
		}

		System.Collections.IEnumerator wait_update_webview_;
		/// <summary>
		/// Runs once per frame until the view is not shown, then opens url_ and clears its own
		/// handle.
		/// </summary>
		System.Collections.IEnumerator _waitUpdateWebView()
		{
			for(;;)
			{
				if(web_view_.is_show != true)
				{
					_openWebView();
					wait_update_webview_ = null;
					break;
				}
				yield return null;
			}
		}

		private void _prepareUpdateWebView()
		{
			// Stops any waiter still running, so only one reopen is ever pending.
			if(wait_update_webview_ != null)
			{
				StopCoroutine(wait_update_webview_);
				wait_update_webview_ = null;
			}

			wait_update_webview_ = _waitUpdateWebView();
			StartCoroutine( wait_update_webview_ );
		}

		const string browser_ = "browser";

		// 情報のタイトルと日付を更新
		private void _updateInfoTitle(WebClient.Struct.InformationData in_info_data)
		{
			info_title_.text = in_info_data.title;
			// DateTime.Parse reads days with the current culture, and the result is shown as
			// year/month/day hour:minute, for example 2-digit month and day with a 24-hour clock.
			info_post_dat_.text = DateTime.Parse( in_info_data.days ).ToString( "yyyy/MM/dd HH:mm" );
		}
		private void _loadResult(bool in_result, string in_error)
		{
			// A failed load shows the same url_ again. A successful one calls
			// android_backkey.Reset on GameSystem.
			if(in_result == false)
			{
				web_view_.Show( url_ );
			}
			else
			{
				GameSystem.instance.android_backkey.Reset();
			}
		}

		private void _show()
		{
			// Runs when the view appears. It hides the loading indicator, re-enables input and
			// routes page messages to the browser prompt.
			GameSystem.instance.loading_indicator.SetActive(false);
			
			web_view_.on_received_message_ = _openBrowserAlertWindow;

			GameSystem.instance.input_service.isInputEnable = true;

			// Both handlers are removed after the first show, so _loadResult stops retrying once
			// the view has appeared.
			web_view_.on_load_complete_ -= _loadResult;
			web_view_.on_show_ -= _show;
		}

		private void _openBrowserAlertWindow(UniWebViewMessage in_message)
		{
			// Only messages whose path is exactly browser open the prompt. All other messages are
			// ignored.
			if( string.Equals( in_message.path, browser_ ) != true )
			{
				return;
			}

			if( web_view_ != null )
			{
				if( web_view_.is_show == true)
				{
					web_view_.Hide();
				}
				// The view is hidden and its cache cleared so the popup is not covered by the web
				// view.
				web_view_.CleanCache();
			}

			List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
			// OK
			buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => {
				// Sets is_open_browser_ so that resuming the app reopens the web view.
				is_open_browser_ = true;
				string url = in_message.args["url"];
				string scheme = in_message.args["scheme"];
				// The address is built as scheme + "://" + url, both read from the message
				// arguments.
				Application.OpenURL(scheme + "://" + url);
			}));
			// Cancel
			buttons.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, () => {
				// Cancelling reopens the web view through the waiter.
				_prepareUpdateWebView();
			}));
			GameSystem.instance.common_popup_window.Open( "ブラウザを開きます。\nよろしいですか？", buttons, true );
		}

		#region アプリの内外を跨いだ場合のWebViewの処理
		void OnApplicationPause(bool pauseStatus)
		{
			// On pause the cache is cleared and hide_webview_ is invoked, whenever a web view
			// exists.
			if( pauseStatus == true )
			{
				if( web_view_ != null )
				{
					web_view_.CleanCache();
					hide_webview_();
				}
			}
			else
			{
				// ブラウザから戻ってきた場合は再度表示
				if(is_open_browser_ == true)
				{
					is_open_browser_ = false;
					_prepareUpdateWebView();
				}
			}
		}
		#endregion

		void OnDestroy()
		{
			if( web_view_ != null )
			{
				if(wait_update_webview_ != null)
				{
					// Stops a pending reopen so it cannot run after destruction. Both delegates
					// are cleared as well.
					StopCoroutine(wait_update_webview_);
				}
			}

			if(open_webview_ != null)
			{
				open_webview_ = null;
			}

			if(hide_webview_ != null)
			{
				hide_webview_ = null;
			}
		}
	}
}
