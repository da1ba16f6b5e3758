/*
 * Runs a pop-up menu window on the home screen. Opening fades it in, keeps its buttons untappable
 * until the scale tween ends, and makes the Android back key close it. Push handlers call PlaySE
 * with the select cue and then change scene, open the option or data-transfer window, or show a
 * confirmation popup. Sub-windows and popups set the back key to _closeWindow again when they
 * finish. Closing reverses both tweens and runs the callback saved at open time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherWindowMenu : MonoBehaviour
{
	[SerializeField]
	private LeanTweenScale window_tween_scale_;
	
	[SerializeField]
	private TweenAlpha fade_alpha_;
	
	[SerializeField]
	private List<UIEventTrigger> button_list_;

	[SerializeField]
	private UIButton back_button_;

	[SerializeField]
	private OptionMainCtrl option_;

	[SerializeField]
	private Inherit.InheritWindow inherit_window_;

	[SerializeField]
	private TweenAlpha bg_alpha_;

	[SerializeField]
	private Badge unread_episode_;

	[SerializeField]
	private Badge alert_friend_;

	/// <summary>
	/// Stored by openWindow, then invoked and cleared in _closeWindow, so each open pairs with one
	/// callback call.
	/// </summary>
	private Action end_callback_;

	private bool is_open_;
	public bool is_open { get { return is_open_; } }

	public void openWindow( Action in_callback )
	{
		is_open_ = true;
		// コールバック
		end_callback_ = in_callback;

		// フェードイン
		fade_alpha_.PlayForward();
		// Buttons lose their colliders while the scale tween plays, and _activeAllButton, passed
		// as the tween's end callback, turns them back on.
		_buttonEnable( false );

		// メインウィンドウ演出
		window_tween_scale_.play( _activeAllButton  );
		back_button_.gameObject.SetActive( true );
		// From here the back key closes this window. Handlers that hand control to another window
		// or scene reset it first.
		GameSystem.instance.android_backkey.SetEvent( _closeWindow );
	}

	// エピソードへ
	public void pushEpisode()
	{ _nextScene( SceneName.Episode ); }

	// 持ち物へ
	public void pushItem()
	{ _nextScene( SceneName.Item ); }

	// フレンドへ
	public void pushFriend()
	{ _nextScene( SceneName.Friend ); }
	
	// ユーザープロフィールへ
	public void pushProfile()
	{ _nextScene( SceneName.UserProfile ); }
	
	// オプションへ
	public void pushOption()
	{ 
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");

		// The callback runs when the option window finishes and gives the back key back to this
		// window.
		option_.Open( 
			() => 
			{
				GameSystem.instance.android_backkey.SetEvent( _closeWindow );
			} 
		);
	}
	
	// データ引継ぎへ
	public void pushBackup()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		// The background fades in while the transfer window runs. _hideBg, its end callback, fades
		// it out and restores the back key.
		bg_alpha_.PlayForward();
		inherit_window_.StartState( _hideBg );
	}
	
	// 法的表記へ
	public void pushLegalSignage()
	{ _nextScene( SceneName.Legal ); }
	
	// サポートへ
	public void pushSupport()
	{
		_checkBrowserJumpSupport();
	}

	// ヘルプへ
	public void pushHelp()
	{
		// Unlike _nextScene, this does not reset the back key before changing scene.
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		GameSystem.instance.scene_manager.NextScene( SceneName.Help );
	}

	// タイトルへ戻る
	public void pushBackTitle()
	{
		_checkBackTitle();
	}


	// シーン移行
	public void _nextScene( SceneName in_scene_name ) 
	{ 
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		GameSystem.instance.scene_manager.NextScene( in_scene_name ); 
	}

	/// <summary>
	/// The saved callback runs before the tweens reverse, so the caller hears of the close as the
	/// animation starts, not when it ends.
	/// </summary>
	public void _closeWindow()
	{
		is_open_ = false;
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		end_callback_();
		end_callback_ = null;
		back_button_.gameObject.SetActive( false );

		// ウインドウ閉じる
		fade_alpha_.PlayReverse();
		window_tween_scale_.reversePlay( null );
	}

	// 未読エピソード数をセット
	public void _setEpisodeCount( int in_count )
	{ 
		// Counts of zero or below return early and leave the badge as it was; only positive counts
		// update its label.
		if ( in_count <= 0 ) return;

		unread_episode_.setNumLabel( in_count );
	}

	// フレンド申請数をセット
	public void _setFriendCount( int in_count )
	{ 
		// Same rule as the episode badge: only positive counts reach the label.
		if ( in_count <= 0 ) return;

		alert_friend_.setNumLabel( in_count );
	}



	private void _hideBg()
	{
		GameSystem.instance.android_backkey.SetEvent( _closeWindow );
		bg_alpha_.PlayReverse();
	}


	// ブラウザジャンプダイアログ
	private void _checkBrowserJumpSupport()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		// Each popup button is paired with its callback. OK opens the support page in the browser,
		// and both OK and Cancel hand the back key back to _closeWindow and re-enable input.
		var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => { 
			Application.OpenURL( "http://support.example/contact/faq_list/1775" );
			GameSystem.instance.android_backkey.SetEvent( _closeWindow );
			GameSystem.instance.input_service.isInputEnable = true;
		})); 
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel ,() => { 
			GameSystem.instance.android_backkey.SetEvent( _closeWindow );
			GameSystem.instance.input_service.isInputEnable = true;
		})); 
		GameSystem.instance.common_popup_window.Open( "ブラウザを開きます。\nよろしいですか？" , list, true );
	}

	// ブラウザジャンプダイアログ
	private void _checkBrowserJumpHelp()
	{
		// Same dialog flow as the support check, with the help page as the browser target.
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => { 
			Application.OpenURL( "http://help.example/html/scene/Help/help_big.html" );
			GameSystem.instance.android_backkey.SetEvent( _closeWindow );
			GameSystem.instance.input_service.isInputEnable = true;
		})); 
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel ,() => { 
			GameSystem.instance.android_backkey.SetEvent( _closeWindow );
			GameSystem.instance.input_service.isInputEnable = true;
		})); 
		GameSystem.instance.common_popup_window.Open( "ブラウザを開きます。\nよろしいですか？" , list, true );
	}

    //! Titleへ
	void _checkBackTitle()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		// Unlike the browser dialogs, neither button re-enables input. OK leaves it off for the
		// title change, and Cancel only restores the back key.
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => { 
			GameSystem.instance.input_service.isInputEnable = false;//入力を受け付けない
			GameSystem.instance.scene_manager.NextScene( SceneName.Title ); 
		})); 
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel ,() => { 
			GameSystem.instance.android_backkey.SetEvent( _closeWindow );
		})); 
		GameSystem.instance.common_popup_window.Open( "タイトルへ戻ります。\nよろしいですか？" , list, true );
	}


	private void _activeAllButton() { _buttonEnable( true ); }

	private void _buttonEnable( bool in_enable )
	{
		foreach( var button in button_list_ )
		{
			// Buttons without a BoxCollider are skipped rather than failing.
			if( button.gameObject.GetComponent< BoxCollider >() )
				button.gameObject.GetComponent< BoxCollider >().enabled = in_enable;
		}
	}
}
