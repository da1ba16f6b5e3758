/*
 * Drives the duel festa top screen: it fills the labels from the event response, routes its four
 * buttons to other scenes and guards against the closed-event case. Initialize must be called
 * first. It stores the response and settings, maps the back key to HomeButton, fills the labels,
 * runs the open check and only then sets isCompleate. Every button handler returns early until
 * that flag is set. Each handler disables all four buttons before changing scene, and the settings
 * parameter is passed on so the next scene can return here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;


public class DuelFestaTopMainCtrl : MonoBehaviour {

	private const int quintette_grid_widht = 60;
	private const int double_grid_widht = 120;

	[SerializeField]
	private DuelCharaIconAreaCtrl chara_icon_area;
	[SerializeField]
	private MenuUIBase[] menu_base;
	[SerializeField]
	private UILabel period_time_label;//### ～ ###の文字
	[SerializeField]
	private UISprite title_sprite;//ギルタイトル的なやつ
	[SerializeField]
	private UILabel rank_label;//ランキング
	[SerializeField]
	private UILabel time_label;//AAなんちゃらの時間
	[SerializeField]
	private UILabel point_label;//AAなんちゃらのポイント
	[SerializeField]
	private UIButton team_edit_button;
	[SerializeField]
	private UIButton reward_button;
	[SerializeField]
	private UIButton player_select_button;
	[SerializeField]
	private UIButton home_button;
	/// <summary>
	/// Reset in Awake and set at the end of Initialize. Every public handler, including the
	/// back-key route, does nothing while this is false.
	/// </summary>
	private bool isCompleate = false;//初期設定完了受理

	private eventDuelRespons data = null;//使用するデータ
	private DuelFestaSettingParameter param = null;//デュエルフェスタのパラメーター

	private readonly string phoenix_title_icon_name = "duel_text_phoenix";//Phoenixタイトルアイコンの名前
	private readonly string gryps_title_icon_name = "duel_text_gryps";//Grypsタイトルアイコンの名前

	public enum EventType {
		Gryps = 1,
		Phoenix = 2
	}

	public void HomeButton() {
		if(!this.isCompleate) return;
		AllButtonIsEnabled(false);
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
	}

	public void TeamEditButton() {
		if(!this.isCompleate) return;
		AllButtonIsEnabled(false);
		GameSystem.instance.android_backkey.Reset();
		TeamEditSetting setting = new TeamEditSetting();
		setting.scene_name_ = SceneName.DuelFestaTop;
		// An eventType of 1 picks the Gryps edit type, and any other value picks Pheonix.
		setting.edit_type_ = (this.data.userData.eventType == 1) ? EditType.Gryps : EditType.Pheonix;
		setting.parameter_ = this.param;
		GameSystem.instance.cri_manager.PlaySE("common_se", "next");
		GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, setting);
	}

	public void RewardButton() {
		if(!this.isCompleate) return;
		GameSystem.instance.android_backkey.Reset();
		AllButtonIsEnabled(false);
		GameSystem.instance.cri_manager.PlaySE("common_se", "next");
		RankingParam rk = new RankingParam();
		// This branches on the settings parameter's event_type, not on the response's eventType. A
		// value of 1 picks "bg_griffin" and any other value picks "bg_phoenix".
		rk.bgName = (param.event_type == 1) ? "bg_griffin" : "bg_phoenix";
		rk.eventId = this.param.event_id;
		rk.previousScene = SceneName.DuelFestaTop;
		rk.previousSceneParam = this.param;
		GameSystem.instance.scene_manager.NextScene(SceneName.Ranking2, null, rk);
	}

	public void PlayerSelectButton() {
		if(!this.isCompleate) return;
		AllButtonIsEnabled(false);
		GameSystem.instance.android_backkey.Reset();
		// A deckFlag of 0 blocks entry. The popup's OK callback is the only thing that turns the
		// buttons back on; the back key stays reset.
		if(this.data.userData.deckFlag == 0) {
			string text = "デッキ編成を行ってください。";
			var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => {
				AllButtonIsEnabled(true);
			}
			));
			GameSystem.instance.common_popup_window.Open(text, buttons);
			return;
		}
		GameSystem.instance.cri_manager.PlaySE("common_se", "next");
		GameSystem.instance.scene_manager.NextScene(SceneName.DuelFestaPlayerSelect, null, this.param);
	}

	public void Initialize(eventDuelRespons in_data, DuelFestaSettingParameter setting_param) {
		foreach(MenuUIBase mb in this.menu_base) {
			mb.showUI();
		}
		this.data = in_data;
		this.param = setting_param;
		// Because of the isCompleate guard, a back press before Initialize finishes is ignored.
		GameSystem.instance.android_backkey.SetEvent(this.HomeButton);
		DuelDataManager.Instance.ResetSelectDeckNumbaer();
		PlayerInformation();
		// This runs before isCompleate is set. On a closed event it has already disabled the
		// buttons, so only its popup can leave the screen.
		FestaOpenCheck();
		this.isCompleate = true;
	}

	private void PlayerInformation() {
		this.title_sprite.spriteName = (data.userData.eventType == 1) ? gryps_title_icon_name : phoenix_title_icon_name;
		// A duelRank of 0 means no rank, so a dash is shown and the update-time label is hidden
		// instead of left stale.
		if(data.userData.duelRank == 0) {
			this.time_label.gameObject.SetActive(false);
			this.rank_label.text = string.Format("ランキング -位");
		}
		else {
			this.rank_label.text = string.Format("ランキング {0}位", this.data.userData.duelRank);
			if(!string.IsNullOrEmpty(data.userData.updateDate)) { 
				DateTime rank_update;
				// If parsing fails, rank_update keeps default(DateTime), and that value is
				// formatted below.
				DateTime.TryParse(this.data.userData.updateDate.ToString(), out rank_update);
				var culture = new CultureInfo("ja-JP"); //カルチャ情報の作成
				// With the ja-JP culture, "ddd" gives the Japanese abbreviated weekday, and "時点"
				// is appended as literal text.
				this.time_label.text = rank_update.ToString("M月d日(ddd) HH:mm時点", culture);
			}
		}
		
		this.point_label.text = string.Format("スコア {0}P", this.data.userData.duelPoint);
		// The period label is written only when both ends are present; otherwise it keeps whatever
		// text it already had.
		if(!string.IsNullOrEmpty(data.userData.startTime) && !string.IsNullOrEmpty(data.userData.endTime)) {
			DateTime startTime;
			DateTime.TryParse(this.data.userData.startTime.ToString(), out startTime);
			var s_culture = new CultureInfo("ja-JP");
			DateTime endTime;
			DateTime.TryParse(this.data.userData.endTime.ToString(), out endTime);
			var e_culture = new CultureInfo("ja-JP");
			this.period_time_label.text = string.Format("{0} ～ {1}", startTime.ToString("M月d日(ddd) HH:mm", s_culture), endTime.ToString("M月d日(ddd) HH:mm", e_culture));
		}
		// The party list is copied to an array, and deckFlag is passed along with it.
		this.chara_icon_area.ViewSetting(this.data.parties.ToArray(), this.data.userData.deckFlag);
	}

	private void FestaOpenCheck() {
		// Any non-zero value leaves the screen usable.
		if(this.data.eventOpenFlg != 0) {//0 if closed and timer runs out.
			return;
		}
		AllButtonIsEnabled(false);
		GameSystem.instance.android_backkey.Reset();
		string text = "開催期間が過ぎました。\nホームへ戻ります。";
		var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		// OK is the only button, and its only action is returning home, so a closed event cannot
		// continue to the other scenes.
		buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => {
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
		}
		));
		GameSystem.instance.common_popup_window.Open(text, buttons);

	}

	/// <summary>
	/// Used with false before every scene change so that a second tap during the transition finds
	/// the buttons disabled. The deck popup's OK uses true to turn them back on.
	/// </summary>
	private void AllButtonIsEnabled(bool isEnabled) {
		this.team_edit_button.isEnabled = isEnabled;
		this.reward_button.isEnabled = isEnabled;
		this.player_select_button.isEnabled = isEnabled;
		this.home_button.isEnabled = isEnabled;
	}

	private void Awake() {
		this.isCompleate = false;
	}
}
