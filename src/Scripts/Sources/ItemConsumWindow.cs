/*
 * Drives the AP or BP recovery-item popup from a server round trip. Show stores the type and end
 * callback, turns on the loading indicator and requests the item list; its success handler counts
 * the owned recovery items and runs success_event_, which subscribes GetRecoverTime to the
 * matching recover-time event. When that event fires, GetRecoverTime fills the matching
 * ConsumWindow, opens the common popup with OK or Shop plus Cancel, and unsubscribes. OK calls the
 * item-use API and writes the new point value back to the user parameters, while
 * QuestSuccessEvent, UseEvent and CloseEvent are hooks that ResteCallBack clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemConsumWindow : MonoBehaviour
{
	/// <summary>
	/// Values double as the item id: AP is 1 and BP is 2, matched against items of type 3.
	/// </summary>
	public enum ItemType
	{
		AP = 1,
		BP,
	}

	private ItemType current_type_ = ItemType.AP;
	[SerializeField]
	private ConsumWindow _ApWindow;
	[SerializeField]
	private ConsumWindow _BpWindow;

	// 成功した時のイベント
	private Action success_event_	= null;
	private Action failure_event_	= null;
	private Action show_end_event_	= null;

	private int item_count_			= 0;

	/// <summary>
	/// Caller's scene parameter, handed to the shop scene so the caller can be restored after
	/// shopping; cleared once the shop is opened or an item is used.
	/// </summary>
	private object param_			= null;

	// ネットワークの通信を伴うフローの場合のイベントは以下
	public Action QuestSuccessEvent;
	/// <summary>
	/// Run from Cancel and cleared before it runs, so it fires once.
	/// </summary>
	public Action CloseEvent;
	public Action UseEvent;


	/// <summary>
	/// AP消費アイテムがいるとき、アイテム購入画面を表示
	/// </summary>
	public void Show( ItemType type, DuelFestaSettingParameter parameter, Action close_event )
	{
		param_ = parameter;
		CloseEvent = close_event;
		Show ( type, null, true ) ;
	}

	public void Show( ItemType type, ReliefSettingParameter r_param, Action close_event )
	{
		param_ = r_param;
		Show( type , close_event, true ) ;
	}

	public void Show( ItemType type, object parameter , Action close_event )
	{
		param_ = parameter;
		Show( type, close_event, true );
	}

	public void Show( ItemType type, bool show_title = true )
	{
		Show(type, null, true);
	}

	public void Show( ItemType type, Action end_ev, bool show_title = true )
	{
		current_type_ = type;
		show_end_event_ = end_ev;

		GameSystem.instance.loading_indicator.SetActive( true );
		// Clears itself before showing, so it cannot reopen the window if run again.
		success_event_ = () => 
		{
			success_event_ = null;
			ShowWindow( type, show_title );
		};

		ItemListApi();
	}

	private void ShowWindow( ItemType type, bool show_title  )
	{
		current_type_ = type;

		if ( type == ItemType.AP )
		{
			_ApWindow.ShowTitle( show_title );
			// The popup waits for the next recover-time update, which supplies the seconds
			// GetRecoverTime needs.
			GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent += GetRecoverTime;
		}
		else
		{
			_BpWindow.ShowTitle( show_title );
			GameSystem.instance.user_parameter_.BPRecoverTimeUpdateEvent += GetRecoverTime;
		}
	}

	private void GetRecoverTime(int in_time)
	{
		// in_time is the seconds until full recovery, turned into a TimeSpan below; 5400 seconds
		// becomes 1:30:00.
		GameSystem.instance.loading_indicator.SetActive( false );
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> btn_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		Transform tr = null;

		// 回復時間はAPまたはBPの回復時間を現在時刻からTimeSpanで表したもの
		TimeSpan ts = new TimeSpan( 0, 0, in_time );

		// 引数によって、どちらを表示するか決まる
		switch ( current_type_ )
		{
		case ItemType.AP:
			// in_timeは現在のAP回復までの時間
			// item_countは、ItemListApiで取得。現在のApアイテムの保有数量
			// current_type_ as int = 1 , APアイテム
			// ts = 現在のAP回復までの時間
			_ApWindow.Initialize( (int)current_type_ , 3, item_count_ , ts);
			tr = _ApWindow.transform;
			break;

		case ItemType.BP:
			// 上のAPと同じ
			_BpWindow.Initialize( (int)current_type_ , 3, item_count_ , ts);
			tr = _BpWindow.transform;
			break;
		}

		// アイテム数が0個でないか？
		// で、購入画面か、使用画面を分けている
		if ( item_count_ > 0 )
		{
			// With items owned, OK uses one; with none, a Shop button takes its place.
			btn_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, ItemUseEvent ) );
		}
		else
		{
			btn_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Shop, () => 
			{ 
				// param_ travels with the shop scene so the calling scene can be restored, then is
				// dropped here.
				GameSystem.instance.scene_manager.PushScene( SceneName.Shop, null, new ShopSceneParameter{ pop_scene_parameter_ = param_, is_item_ = true } );
				param_ = null;
			} ) );
		}

		btn_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, () => 
		{ 
			if(CloseEvent != null)
			{
				Action close = CloseEvent;
				CloseEvent = null;
				close();
			}
			else if( show_end_event_ != null )
			{
				show_end_event_();
			}
		} ) );

		GameSystem.instance.common_popup_window.Open( tr, btn_list, true, new Vector2( 900, 650 ) );

		// なんとなく不具合を回避（手抜き対応）
		StartCoroutine( UIPanelSetIconShow( tr ) );

		// Unsubscribes after the first update so later timer updates do not reopen the popup.
		if ( current_type_ == ItemType.AP )
		{
			GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent -= GetRecoverTime;
		}
		else
		{
			GameSystem.instance.user_parameter_.BPRecoverTimeUpdateEvent -= GetRecoverTime;
		}
	}

	// なんとなく不具合を回避（手抜き対応）
	private IEnumerator UIPanelSetIconShow( Transform root )
	{
		yield return new WaitForSeconds( 0.3f );
		NGUITools.FindInParents<UIPanel>( root.gameObject ).gameObject.SetActive( false );
		yield return null;
		NGUITools.FindInParents<UIPanel>( root.gameObject ).gameObject.SetActive( true );
	}

	private void ItemUseEvent()
	{
		param_ = null;
		GameSystem.instance.loading_indicator.SetActive( true );
		// After a successful use the end callback runs, unless ItemUseApiSuccess finds a quest or
		// use hook first.
		success_event_ = () =>
		{
			if ( show_end_event_ != null )	show_end_event_();
		};

		// The item id sent is the type's number, 1 for AP and 2 for BP.
		int type = (int)current_type_;
		ItemUseApi( type.ToString() );
	}



	private void ItemListApi()
	{
		WebClient.API.itemListAPI api = new WebClient.API.itemListAPI();
		api.success_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.SuccessHandle( ItemListApiSuccess );
		api.failure_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.FailureHandle( ApiFailure );
		api.Request();
	}
	private void ItemListApiSuccess( WebClient.API.itemListRespons res )
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		item_count_ = 0;

		if ( res.responce.items != null )
		{
			// Only the first item of type 3 whose id equals the current type counts; none found
			// leaves the count at 0, which leads to the Shop button.
			WebClient.Struct.Item item = res.responce.items.FirstOrDefault( c => c.type == 3 && c.id == (int)current_type_ );

			if ( item != null )
			{
				// このItemのcnt（所持数）をメンバ変数に格納
				item_count_ = item.cnt;
			}
		}

		if ( success_event_ != null ) success_event_();
	}



	private void ItemUseApi( string item_id )
	{
		WebClient.API.itemUseAPI api = new WebClient.API.itemUseAPI();
		api.success_handler = new WebClient.APIRequest<WebClient.API.itemUseRespons>.SuccessHandle( ItemUseApiSuccess );
		api.failure_handler = new WebClient.APIRequest<WebClient.API.itemUseRespons>.FailureHandle( ApiFailure );
		api.Request( item_id );
	}
	private void ItemUseApiSuccess( WebClient.API.itemUseRespons res )
	{
		GameSystem.instance.loading_indicator.SetActive(false);

		// The response type decides which gauge is written, keeping its existing max and stopping
		// that recovery timer.
		if ( res.responce.type == 1 )
		{
			GameSystem.instance.user_parameter_.setAP( res.responce.afterPoint, GameSystem.instance.user_parameter_.max_ap );
			GameSystem.instance.user_parameter_.setApRecoverTime(0);
		}
		else
		{
			GameSystem.instance.user_parameter_.setBP( res.responce.afterPoint, GameSystem.instance.user_parameter_.max_bp );
			GameSystem.instance.user_parameter_.setBpRecoverTime(0);
		}
		// ResteCallBack after QuestSuccessEvent also clears UseEvent and show_end_event_, so the
		// branches below then do nothing.
		if (QuestSuccessEvent != null)
		{
			QuestSuccessEvent();
			ResteCallBack();
		}
		if(UseEvent != null)
		{
			UseEvent();
			ResteCallBack();
		}
		else if ( success_event_ != null )
		{
			success_event_();
		}
	}

	private void ApiFailure( WebClient.API.ErrorClass error )
	{
		GameSystem.instance.loading_indicator.SetActive(false);

		if ( failure_event_ != null )
		{
			failure_event_();
			ResteCallBack();
		}

		// Only OK reports true; for title-bound error codes ErrorWindow changes scene itself and
		// never calls this, otherwise the user lands on HomeMenu.
		GameSystem.instance.error_window.Open( error, false, true, (flg)=>
		{
			if ( flg )
			{
				ResteCallBack();
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			}
		});
	}

	/// <summary>
	/// Clears the public hooks and the end callback; success_event_ and param_ are left as they
	/// are.
	/// </summary>
	private void ResteCallBack()
	{
		QuestSuccessEvent = null;
		CloseEvent = null;
		UseEvent = null;
		show_end_event_ = null;
	}
}
