/*
 * Shows the before/after comparison popup for a user level-up and, as a side effect, writes the
 * new level's limits into the user parameters. Show fills every label through
 * StatusesLabelSetting, then hands this window's transform to the common popup with a single OK
 * button. StatusesLabelSetting reads two rows from masterUserLevelUps and one fixed entry of
 * masterCharacters. It derives attack, defence and agility as base plus level times growth, and
 * prints the difference between the two levels in a third label set. The same call refills AP and
 * BP, stops their recovery timers, carries experience over and sets the user level, so it should
 * run once per level-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーレベルアップウィンドウ
/// </summary>
public class UserLevelUpWindow : MonoBehaviour
{
	/// <summary>
	/// One label per displayed stat; three serialized instances hold the before values, the after
	/// values and the increases.
	/// </summary>
	[Serializable]
	private class Statuses
	{
		public UILabel lv_;
		public UILabel ap_;
		public UILabel friend_;
		public UILabel attack_;
		public UILabel defence_;
		public UILabel agirity_;
	}

	[SerializeField]
	private Statuses _BeforStatuses = new Statuses();
	[SerializeField]
	private Statuses _AfterStatuses = new Statuses();
	[SerializeField]
	private Statuses _UpWidthStatuses = new Statuses();

	/// <summary>
	/// Callback for the OK button; set it before Show, which takes it and clears the field so it
	/// fires for one popup only.
	/// </summary>
	public EventDelegate.Callback ok_event_callback;

	/// <summary>
	/// 表示
	/// </summary>
	public void Show(int bf_lv, int af_lv)
	{
		// Labels and user data are updated before the popup opens, so the popup shows
		// already-filled content.
		StatusesLabelSetting(bf_lv, af_lv);

		// OKイベント
		var ok_event = ok_event_callback;
		ok_event_callback = null;

		// OKボタンのみのウィンドウを表示
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, ok_event) );

		// This window's own transform becomes the popup content, at a fixed 1100x730 size.
		GameSystem.instance.common_popup_window.Open(transform, list, true, new Vector2(1100, 730));
	}

	/// <summary>
	/// ステータス表記
	/// </summary>
	private void StatusesLabelSetting(int bf_lv, int af_lv)
	{
		// Both columns use this one fixed master character entry, so only the level changes
		// between them.
		MasterCharacterData modelChar = GameSystem.instance.master_data_service.masterCharacters[25];
		MasterUserLevelUpData bf_data = GameSystem.instance.master_data_service.masterUserLevelUps[bf_lv];
		MasterUserLevelUpData af_data = GameSystem.instance.master_data_service.masterUserLevelUps[af_lv];

		// Each stat is base + level × growth; for example base 100 and growth 5 give 115 at level
		// 3 and 125 at level 5.
		int bf_attack	= modelChar.baseAttackPoint		+ ( bf_lv * modelChar.upAttackPoint );
		int bf_deffence	= modelChar.baseEndurancePoint	+ ( bf_lv * modelChar.upEndurancePoint );
		int bf_agirity	= modelChar.baseAgilityPoint	+ ( bf_lv * modelChar.upAgilityPoint );

		int af_attack	= modelChar.baseAttackPoint		+ ( af_lv * modelChar.upAttackPoint );
		int af_deffence	= modelChar.baseEndurancePoint	+ ( af_lv * modelChar.upEndurancePoint );
		int af_agirity	= modelChar.baseAgilityPoint	+ ( af_lv * modelChar.upAgilityPoint );

		// BFステータス表記------------
		_BeforStatuses.lv_.text = string.Format( "Lv.{0}", bf_lv );

		_BeforStatuses.ap_.text		= string.Format( "{0}", bf_data.userActionPointMax );
		_BeforStatuses.friend_.text	= string.Format( "{0}", bf_data.userFriendMax );

		_BeforStatuses.attack_.text		= string.Format( "{0}", bf_attack );
		_BeforStatuses.defence_.text	= string.Format( "{0}", bf_deffence );
		_BeforStatuses.agirity_.text	= string.Format( "{0}", bf_agirity );

		// AFステータス表記------------
		_AfterStatuses.lv_.text = string.Format( "Lv.{0}", af_lv );

		_AfterStatuses.ap_.text		= string.Format( "{0}", af_data.userActionPointMax );
		_AfterStatuses.friend_.text = string.Format( "{0}", af_data.userFriendMax );

		_AfterStatuses.attack_.text		= string.Format( "{0}", af_attack );
		_AfterStatuses.defence_.text	= string.Format( "{0}", af_deffence );
		_AfterStatuses.agirity_.text	= string.Format( "{0}", af_agirity );

		// UPメモリ-------------

		// レベルアップ値
		int lv_up_width = af_lv - bf_lv;
		// When both levels are equal the increase label is emptied rather than showing (0▲); the
		// same rule repeats for each stat below.
		if ( 0 == lv_up_width )
		{
			_UpWidthStatuses.lv_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.lv_.text = string.Format( "({0}▲)", af_lv - bf_lv );
		}

		// Ap最大値
		int ap_up_width = af_data.userActionPointMax - bf_data.userActionPointMax;
		if ( 0 == ap_up_width )
		{
			_UpWidthStatuses.ap_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.ap_.text = string.Format( "({0}▲)", af_data.userActionPointMax - bf_data.userActionPointMax );
		}

		// 観客最大値
		int spe_up_width = af_data.userFriendMax - bf_data.userFriendMax;
		if ( 0 == spe_up_width )
		{
			_UpWidthStatuses.friend_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.friend_.text = string.Format( "({0}▲)", af_data.userFriendMax - bf_data.userFriendMax );
		}

		// With the earlier example, 125 - 115 gives an attack increase label of (10▲).
		int att_up_width = af_attack - bf_attack;

		if ( 0 == att_up_width )
		{
			_UpWidthStatuses.attack_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.attack_.text = string.Format( "({0}▲)", af_attack - bf_attack );
		}

		int def_up_width = af_deffence - bf_deffence;

		if ( 0 == def_up_width )
		{
			_UpWidthStatuses.defence_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.defence_.text = string.Format( "({0}▲)", af_deffence - bf_deffence );
		}

		int agi_up_width = af_agirity - bf_agirity;

		if ( 0 == agi_up_width )
		{
			_UpWidthStatuses.agirity_.text = string.Format( string.Empty );
		}
		else
		{
			_UpWidthStatuses.agirity_.text = string.Format( "({0}▲)", af_agirity - bf_agirity );
		}

		// AP is refilled to the new maximum, but AP already above it is kept: current 120 with new
		// max 100 gives overflow 20 and ap 120, while current 40 gives ap 100.
		int ap = af_data.userActionPointMax;
		int curret_ap_over_value = GameSystem.instance.user_parameter_.current_ap - af_data.userActionPointMax;

		if ( curret_ap_over_value > 0 )
		{
			ap += curret_ap_over_value;
		}

		// ユーザーデータ更新
		GameSystem.instance.user_parameter_.setAP( ap, af_data.userActionPointMax );
		GameSystem.instance.user_parameter_.setApRecoverTime( 0 );	// マックスなので止めておく

		// BP is refilled to its existing max_bp; the level rows are not consulted for it.
		GameSystem.instance.user_parameter_.setBP( GameSystem.instance.user_parameter_.max_bp, GameSystem.instance.user_parameter_.max_bp );
		GameSystem.instance.user_parameter_.setBpRecoverTime( 0 );	// マックスなので止めておく

		// Experience beyond the current max_ex is carried into the new level, whose cap comes from
		// the after row; current 130 with max_ex 100 leaves 30.
		int ex_value = GameSystem.instance.user_parameter_.current_ex - GameSystem.instance.user_parameter_.max_ex;

		GameSystem.instance.user_parameter_.setEX( ex_value, af_data.userExperiencePoint );

		// The level is written last, directly on user_data_, from the after row's userLevel.
		GameSystem.instance.user_parameter_.user_data_.userLevel = af_data.userLevel;
	}
}
