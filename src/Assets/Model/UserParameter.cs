/*
 * Holds the logged-in user's server data and the current values shown on screen. Each setter
 * stores its numbers and then raises a matching event with the new values, so listeners always
 * read updated properties. AP and BP recovery is handed to time controllers, which call back setAP
 * or setBP and the recover-time handlers as time passes. AddUserItem changes the item list in
 * place.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ログイン中のユーザーのパラメータ
/// AP・BP 等を変更すると、表示側へイベントで通知する
/// </summary>
public class UserParameter
{
	// 1AP/1BP 回復に必要な時間(秒)
	private const int kApRecoveryTime = 180;
	private const int kBpRecoveryTime = 1800;
	// チュートリアル完了のステップ
	private const int kTutorialEnd = 100;

	/// <summary>
	/// ユーザーデータ(api/title/home の userData)
	/// </summary>
	public class UserData
	{
		/// <summary>
		/// 経験値
		/// </summary>
		public class ExpData
		{
			public int exp;
			public int needExp;
		}

		public int userId;
		public string userName;
		public int userLevel;
		public int tutorialFlag;
		public int firstBadgeFlg;
		public int ap;
		public int apMax;
		public int apRecoverTime;
		public int bp;
		public int bpMax;
		public int bpRecoverTime;
		public int manadite;
		public int rareManadite;
		public int rareManaditeFree;
		public ExpData expData;
		public int userMaxWeaponStock;
		public int userMaxCostumeStock;

		/// <summary>
		/// チュートリアル中か
		/// </summary>
		public bool isTutorial()
		{
			// tutorialFlag 99 still counts as in the tutorial, and 100 or more does not.
			return tutorialFlag < kTutorialEnd;
		}
	}

	/// <summary>
	/// パートナー(ホームに立つキャラクター)
	/// </summary>
	public class UserPartner
	{
		public int characterId;
		public int costumeId;
	}

	public UserData user_data_ { get; set; }
	public UserPartner partner_ { get; set; }
	public List<WebClient.Struct.Item> user_item_list_ { get; private set; }
	public string server_date_time { get; set; }
	public string contact_url { get; set; }
	public bool login_flg { get; set; }
	public bool tutorial_voice { get; set; }

	/// <summary>
	/// Display values changed only through the setters below, kept apart from user_data_'s raw
	/// fields.
	/// </summary>
	public int current_ap { get; private set; }
	public int max_ap { get; private set; }
	public int current_bp { get; private set; }
	public int max_bp { get; private set; }
	public int current_ex { get; private set; }
	public int max_ex { get; private set; }
	public int current_manadite { get; private set; }
	public int current_raremanadite { get; private set; }
	public int current_eventpoint { get; private set; }

	/// <summary>
	/// The AP, BP and EX events pass (current, max); the others pass the single new value.
	/// </summary>
	public event Action<int, int> APUpdateEvent;
	public event Action<int, int> BPUpdateEvent;
	public event Action<int, int> EXUpdateEvent;
	public event Action<int> APRecoverTimeUpdateEvent;
	public event Action<int> BPRecoverTimeUpdateEvent;
	public event Action<int> ManaditeUpdateEvent;
	public event Action<int> RareManaditeUpdateEvent;
	public event Action<int> EventUpdateEvent;

	public UserParameter()
	{
		// Starts with empty objects and strings so readers see no nulls before server data
		// arrives.
		user_data_ = new UserData();
		partner_ = new UserPartner();
		user_item_list_ = new List<WebClient.Struct.Item>();
		server_date_time = string.Empty;
		contact_url = string.Empty;
	}

	/// <summary>
	/// Replaces the reference without raising any event or touching the current_ values.
	/// </summary>
	public void SetUserData( UserData data )
	{
		user_data_ = data;
	}

	/// <summary>
	/// Stores the values before raising the event, so a handler reading current_ap sees the new
	/// value. The AP time controller also calls this as its tick callback.
	/// </summary>
	public void setAP( int current, int max )
	{
		current_ap = current;
		max_ap = max;
		if( APUpdateEvent != null )
		{
			APUpdateEvent( current, max );
		}
	}

	public void setBP( int current, int max )
	{
		current_bp = current;
		max_bp = max;
		if( BPUpdateEvent != null )
		{
			BPUpdateEvent( current, max );
		}
	}

	public void setEX( int current, int max )
	{
		current_ex = current;
		max_ex = max;
		if( EXUpdateEvent != null )
		{
			EXUpdateEvent( current, max );
		}
	}

	public void setManadite( int value )
	{
		current_manadite = value;
		if( ManaditeUpdateEvent != null )
		{
			ManaditeUpdateEvent( value );
		}
	}

	public void setRareManadite( int value )
	{
		current_raremanadite = value;
		if( RareManaditeUpdateEvent != null )
		{
			RareManaditeUpdateEvent( value );
		}
	}

	public void setEventPoint( int value )
	{
		current_eventpoint = value;
		if( EventUpdateEvent != null )
		{
			EventUpdateEvent( value );
		}
	}

	/// <summary>
	/// AP が全回復するまでの時間(秒)を設定し、回復のカウントを始める
	/// </summary>
	public void setApRecoverTime( int time )
	{
		// Starts from current_ap and max_ap, so setAP must have run first. Passes the
		// full-recovery time and 180 s per point, with setAP and _updateApRecoverTime as
		// callbacks.
		GameSystem.instance.user_time_manager_.ap_time_controller.startCountdown( current_ap, max_ap, time, kApRecoveryTime, setAP, _updateApRecoverTime );
	}

	/// <summary>
	/// BP が全回復するまでの時間(秒)を設定し、回復のカウントを始める
	/// </summary>
	public void setBpRecoverTime( int time )
	{
		// Works like the AP version, with 1800 s per point and the BP callbacks.
		GameSystem.instance.user_time_manager_.bp_time_controller.startCountdown( current_bp, max_bp, time, kBpRecoveryTime, setBP, _updateBpRecoverTime );
	}

	/// <summary>
	/// 所持アイテムの設定
	/// </summary>
	public void SetUserItemData( List<WebClient.Struct.Item> items )
	{
		// Null becomes an empty list so AddUserItem can always iterate. A non-null list is kept by
		// reference, so AddUserItem changes the caller's list too.
		user_item_list_ = items ?? new List<WebClient.Struct.Item>();
	}

	/// <summary>
	/// 所持アイテムを増やす
	/// </summary>
	public void AddUserItem( int id, int type, int count )
	{
		// Matches on both id and type. An existing entry with id 5, type 2 and cnt 3, plus a count
		// of 4, gives cnt 7; with no match, a new entry is appended.
		foreach( WebClient.Struct.Item item in user_item_list_ )
		{
			if( item.id == id && item.type == type )
			{
				item.cnt += count;
				return;
			}
		}

		WebClient.Struct.Item new_item = new WebClient.Struct.Item();
		new_item.id = id;
		new_item.type = type;
		new_item.cnt = count;
		user_item_list_.Add( new_item );
	}

	/// <summary>
	/// Forwards the controller's remaining-time tick to APRecoverTimeUpdateEvent listeners.
	/// </summary>
	private void _updateApRecoverTime( int time )
	{
		if( APRecoverTimeUpdateEvent != null )
		{
			APRecoverTimeUpdateEvent( time );
		}
	}

	private void _updateBpRecoverTime( int time )
	{
		if( BPRecoverTimeUpdateEvent != null )
		{
			BPRecoverTimeUpdateEvent( time );
		}
	}
}
