/*
 * Drives the duel top screen: Initialize takes a duel response, hands it to DuelDataManager and
 * picks the normal or the GvG layout depending on whether gvgData is present. Both layouts fill
 * the user rank labels, enable the buttons and set isCompleate, which each On* button handler
 * checks before leaving for another scene. The normal layout shows the beginner reward list or the
 * class reward effect. The GvG layout fills the guild labels and chains the tutorial popup, the
 * rank-up window, the festa open check, guild selection and the fever effect through callbacks.
 * Update redraws the fever countdown label every frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Master;

public class DuelTopMain : MonoBehaviour {
  /// <summary>
  /// Caps how many reward icons the beginner list shows and sizes reward_items; SettingView also
  /// indexes item_count_label and item_count_flame up to this count, so both arrays need at least
  /// five entries.
  /// </summary>
  private const int kRewardCount = 5;

  [SerializeField]
  private UIButton home_btn;
  [SerializeField]
  private UIButton rival_btn;
  [SerializeField]
  private UIButton reward_btn;
  [SerializeField]
  private UIButton top_ranker_btn;
  [SerializeField]
  private UIButton team_edit_btn;
  [SerializeField]
  private UISprite user_class_icon;
  [SerializeField]
  private UILabel user_grade_label;
  [SerializeField]
  private UILabel order_label;
  [SerializeField]
  private UILabel rank_point_label;
  [SerializeField]
  private UILabel next_rank_point_label;
  [SerializeField]
  private GameObject gvg_center_area_;
  [SerializeField]
  private UILabel team_name_label_;
  [SerializeField]
  private UILabel team_ranking_label_;
  [SerializeField]
  private UILabel gvg_ranking_label_;
  [SerializeField]
  private UILabel gvg_score_label_;

  [SerializeField]
  Common.MenuUIBase[] menu_base;

  [SerializeField]
  private DuelRankUpWindow rankup_window;

  [SerializeField]
  private GameObject partition_sprite_obj;

  [SerializeField]
  private DuelCharaIconAreaCtrl chara_icon_area;
  [SerializeField]
  private GameObject center_area;

  [SerializeField]
  private GameObject reward_area;
  [SerializeField]
  private Common.ItemIcon reward_item_prefab;
  [SerializeField]
  private Transform reward_item_transform;
  [SerializeField]
  private UILabel[] item_count_label;
  [SerializeField]
  private UISprite[] item_count_flame;

  [SerializeField]
  private UILabel reward_effect_label;
  /// <summary>
  /// Format template with one placeholder, filled in DuelCenterView with rewardValue from the class
  /// reward effect master.
  /// </summary>
  private readonly string reward_title = "連携確率{0}%アップ";
  private readonly string beginner_title = "次回報酬";
  private readonly string master_title = "現階級報酬効果";

  [SerializeField]
  private UILabel title_label;

  [SerializeField]
  private UIGrid item_grid;
  [SerializeField]
  private UIGrid count_grid;

  /// <summary>
  /// Stays false until LoadComplete or GvGLoadComplete finishes setup; every On* button handler
  /// returns at once while it is false, so taps during loading do nothing.
  /// </summary>
  private bool isCompleate = false;

  /// <summary>
  /// Set by Initialize and read by every later step; the GvG methods assume duelData.gvgData is
  /// non-null.
  /// </summary>
  private WebClient.API.duelRespons duel_data;

  /// <summary>
  /// Slots are filled lazily in DuelCenterView and reused on later calls; a null slot means that
  /// position has never been shown.
  /// </summary>
  private Common.ItemIcon[] reward_items = new Common.ItemIcon[kRewardCount];

  /// <summary>
  /// Assigned by the scene-start state from the fever effect asset bundle before Initialize runs,
  /// and handed to FeverTimeEffect.CreateEffect.
  /// </summary>
  public GameObject fever_effect;
  private GameObject effect;
  [SerializeField]
  private FeverTimeEffect fever_time_prefab;
  /// <summary>
  /// Created by FeverTimeShow, then destroyed and set back to null by FinishFeverTimeEffect, so a
  /// later FeverTimeShow builds a new instance.
  /// </summary>
  private FeverTimeEffect fever_time;
  [SerializeField]
  private GameObject effect_create_position;

  [SerializeField]
  private GameObject gvg_ranking_obj;
  [SerializeField]
  private UIButton gvg_ranking_btn;

  [SerializeField]
  private GameObject adv_obj;
  [SerializeField]
  private UIButton adv_btn;

  [SerializeField]
  private GameObject gvg_reward_obj;
  [SerializeField]
  private UIButton gvg_reward_btn;

  // フィーバータイム表示用オブジェクト
  [SerializeField]
  private GameObject fever_time_icon;
  [SerializeField]
  private UILabel fever_time_label;

  [SerializeField]
  private GuildSelectPopup guild_popup_prefab;
  /// <summary>
  /// Instantiated on first use by GuildSelectShow and reused afterwards.
  /// </summary>
  private GuildSelectPopup guild_popup;

  [SerializeField]
  private DuelTutorialPopup tutorial_popup_prefab;
  /// <summary>
  /// Instantiated on first use by TutorialPopupShow and reused afterwards.
  /// </summary>
  private DuelTutorialPopup tutorial_popup;

  /// <summary>
  /// Guards on isCompleate, clears the back key handler, plays a sound and changes scene; disabling
  /// all buttons afterwards keeps a second tap from starting another transition.
  /// </summary>
  public void OnRivalButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();
    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.DuelPlayerSelect, null);
    AllButtonEnabledChange(false);
  }

  public void OnRewardButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();
    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.DuelReward, null);
    AllButtonEnabledChange(false);
  }

  public void OnTopRanker() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();
    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.DuelRankingList, null);
    AllButtonEnabledChange(false);
  }

  public void OnBackHome() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();
    GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
    AllButtonEnabledChange(false);
  }

  public void OnTeamEditButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();

    // The settings object is passed as the scene parameter of NextScene, with DuelTop as
    // scene_name_.
    var scene_param = new TeamEditSetting();
    scene_param.scene_name_ = SceneName.DuelTop;
    scene_param.edit_type_ = 0;

    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, scene_param);
    AllButtonEnabledChange(false);
  }

  public void OnADVButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();
    int adv = 0;

    // The GvG adv field is a string, and only a value that parses as an int reaches the episode
    // master; for example, "12" looks up masterEpisodeEvent[12]. A non-numeric value logs an error
    // and only re-arms the back key.
    if(int.TryParse(duel_data.duelData.gvgData.adv, out adv) == true) {
      MasterEpisodeEventData master_adv = GameSystem.instance.master_data_service.masterEpisodeEvent[adv];
      // A null master entry stops here, before any sound or scene change.
      if(master_adv == null) {
        Debug.LogError("null masterEpisodeEvent ID: " + adv.ToString());
        return;
      }

      GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);

      // The script settings go through the static AdventureSystem.adventure_data rather than a
      // scene parameter, and they are set before the scene change. next_scene_name points back to
      // DuelTop.
      var param = new Adventure.AdventureData();
      param.next_scene_name = SceneName.DuelTop;
      param.script_name = master_adv.script;
      param.is_voice = true;

      Debug.Log("----------[" + param.script_name + "]----------");

      Adventure.AdventureSystem.adventure_data = param;
      GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
    }
    else {
      Debug.LogError("Not Error Adv ID: " + duel_data.duelData.gvgData.adv);
      GameSystem.instance.android_backkey.SetEvent(OnBackHome);
      return;
    }
  }

  public void OnGvGRewardButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.android_backkey.Reset();

    // Ranking2 receives the duel background name, the event id and DuelTop as the previous scene;
    // reading event_id needs a non-null duel_param.
    RankingParam param = new RankingParam();
    param.bgName = DuelDataManager.Instance.duel_bg_texture_name;
    param.eventId = DuelDataManager.Instance.duel_param.event_id;
    param.previousScene = SceneName.DuelTop;

    GameSystem.instance.scene_manager.NextScene(SceneName.Ranking2, null, param);
  }

  public void OnGuildRankingButton() {
    if(isCompleate == false) {
      return;
    }
    GameSystem.instance.android_backkey.Reset();

    GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
    GameSystem.instance.scene_manager.NextScene(SceneName.GvGGuildRanking, null);
  }

  /// <summary>
  /// Called by the main state after the duel response arrives: it stores the data, syncs
  /// DuelDataManager and resets its deck selection before the menus are shown and a layout is
  /// chosen.
  /// </summary>
  public void Initialize(WebClient.API.duelRespons in_data) {
    this.duel_data = in_data;
    DuelDataManager.Instance.SetDuelData(this.duel_data.duelData);
    DuelDataManager.Instance.ResetSelectDeckNumbaer();

    foreach(var menu in menu_base) {
      menu.showUI();
    }

    SettingView(this.duel_data.duelData.gvgData != null);
  }

  private void SettingView(bool gvg_flg) {
    chara_icon_area.ViewSetting(this.duel_data.duelData.parties.ToArray(), 1);
    // Hides every count frame, count label and existing reward icon first, so entries left from
    // earlier data stay hidden unless DuelCenterView turns them back on.
    for(var i = 0; i < reward_items.Length; ++i) {
      item_count_flame[i].gameObject.SetActive(false);
      item_count_label[i].gameObject.SetActive(false);
      if(null != reward_items[i]) {
        reward_items[i].gameObject.SetActive(false);
      }
    }
    reward_effect_label.gameObject.SetActive(false);

    if(gvg_flg == true) {
      center_area.SetActive(false);
      gvg_center_area_.SetActive(true);
      GvGLoadComplete();
    }
    else {
      center_area.SetActive(true);
      gvg_center_area_.SetActive(false);
      LoadComplete();
    }
  }

  /// <summary>
  /// Hides the three GvG widgets, enables the buttons, builds the reward area and sets isCompleate
  /// before the tutorial or rank-up window appears, so the buttons are already enabled while those
  /// popups are open.
  /// </summary>
  private void LoadComplete() {
    // ユーザーデータ更新.
    UpdateUserParameter();
    // GvGUI 非表示.
    gvg_ranking_obj.SetActive(false);
    adv_obj.SetActive(false);
    gvg_reward_obj.SetActive(false);
    // UIDisable 解除.
    AllButtonEnabledChange(true);
    // UI 構築.
    DuelCenterView();
    isCompleate = true;
    // ランクアップ確認.
    if(duel_data.duelData.tutorialFlg == 0) {
      // チュートリアルを表示.
      TutorialPopupShow(() => {
        RankUpConfirmation();
      });
    }
    else {
      // 普通の処理.
      RankUpConfirmation();
    }
  }

  /// <summary>
  /// Copies the rank texts from DuelDataManager; the next-rank points label and the partition
  /// sprite are shown only for the Beginner class.
  /// </summary>
  private void UpdateUserParameter() {
    user_class_icon.spriteName = DuelDataManager.Instance.ClassName();
    user_grade_label.text = DuelDataManager.Instance.NowClassRank();
    order_label.text = DuelDataManager.Instance.DuelRank();
    rank_point_label.text = DuelDataManager.Instance.RankingPoint();
    bool rank_up_check = (DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Beginner);
    next_rank_point_label.gameObject.SetActive(rank_up_check);
    // The text is written even when the label is hidden.
    next_rank_point_label.text = DuelDataManager.Instance.NextRankingPoint();

    partition_sprite_obj.SetActive(rank_up_check);
  }

  private void DuelCenterView() {
    // ビギナーのみ報酬リスト.
    if(DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Beginner) {
      title_label.text = beginner_title;
      reward_effect_label.gameObject.SetActive(false);
      reward_area.SetActive(true);

      // Two lookups: the beginner reward master keyed by duelClassRank gives rewardItemId, which
      // in turn keys the reward list.
      MasterDuelBeginnerRewardData master_data_man = GameSystem.instance.master_data_service.masterDuelBeginnerRewards[DuelDataManager.Instance.duel_data.duelClassRank];
      List<MasterRewardData> reward = GameSystem.instance.master_data_service.masterRewards[master_data_man.rewardItemId];

      for(int i = 0; i < reward.Count; ++i) {
        // Rewards past kRewardCount are logged and dropped; a list of seven shows only the first
        // five.
        if(i >= kRewardCount) { Debug.LogError("Reward Item Type Over"); break; }
        if(null == reward_items[i]) {
          // The first use of a slot instantiates the prefab under reward_item_transform at x = 130
          // × i and 0.7 scale, so slot 3 sits at x = 390.
          reward_items[i] = (Common.ItemIcon)UnityEngine.Object.Instantiate(reward_item_prefab);
          var trans = reward_items[i].transform;
          trans.SetParent(reward_item_transform, false);
          trans.localPosition = new Vector3(130f * i, 0.0f, 0.0f);
          trans.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        }
        reward_items[i].gameObject.SetActive(true);
        // The count frame and label appear only when cnt > 0, but the text is written either way.
        item_count_flame[i].gameObject.SetActive(reward[i].cnt > 0);
        item_count_label[i].gameObject.SetActive(reward[i].cnt > 0);
        item_count_label[i].text = "×" + reward[i].cnt.ToString();

        // Type 10 rewards go through masterItems with the key itemId + "_" + type, so itemId 42
        // gives "42_10", and the icon uses that entry's itemId. Other types pass the reward itemId
        // directly, and both cast type to ItemCategory.
        if(reward[i].type == 10) {
          var key = reward[i].itemId + "_" + reward[i].type;
          MasterItemData master_data = GameSystem.instance.master_data_service.masterItems[key];
          reward_items[i].chanageIcon((Common.ItemIcon.ItemCategory)reward[i].type, master_data.itemId);
        }
        else {
          reward_items[i].chanageIcon((Common.ItemIcon.ItemCategory)reward[i].type, reward[i].itemId);
        }
        //ItemIcon set shadow false
        reward_items[i].setShadow(false);
      }

      // Runs after all icons are set, so both grids lay out the final set of visible children.
      item_grid.repositionNow = true;
      item_grid.Reposition();
      count_grid.repositionNow = true;
      count_grid.Reposition();
    }
    else {
      title_label.text = master_title;
      reward_area.SetActive(false);
      reward_effect_label.gameObject.SetActive(true);
      // For non-beginners, rewardValue from the effect master for duelClassRank replaces {0} in
      // reward_title; a value of 5 puts 5 in that spot.
      MasterDuelRewardEffectData master_data = GameSystem.instance.master_data_service.masterDuelRewardEffects[DuelDataManager.Instance.duel_data.duelClassRank];
      reward_effect_label.text = string.Format(reward_title, master_data.rewardValue);
    }
  }

  /// <summary>
  /// Starts the tutorial, rank-up and festa chain first; the steps that wait on a popup continue
  /// through callbacks, while the code below runs in this same call.
  /// </summary>
  private void GvGLoadComplete() {
    UpdateUserParameter();
    // GvGUI 表示.
    if(duel_data.duelData.tutorialFlg == 0) {
      // チュートリアルを表示.
      TutorialPopupShow(() => {
        RankUpConfirmation(FestaOpenCheck);
      });
    }
    else {
      // 普通の処理.
      RankUpConfirmation(FestaOpenCheck);
    }

    // A null or empty guildList leaves the guild labels as they are. Otherwise the user's guild is
    // found by guildId, and when no guild matches, Find returns null and the labels fall back to a
    // blank name and "-".
    if(duel_data.duelData.gvgData.guildList == null || duel_data.duelData.gvgData.guildList.Count == 0) {
      Debug.LogError("masterEventGvgGuild の設定を見直してください.");
    }
    else {
      WebClient.Struct.GuildList g_data = duel_data.duelData.gvgData.guildList.Find((g) => {
        return g.guildId == duel_data.duelData.gvgData.userData.guildId;
      });
      GvGUpdateUserParameter(g_data, duel_data.duelData.gvgData.duelPoint, duel_data.duelData.gvgData.userRanking);
    }
    gvg_ranking_obj.SetActive(true);
    adv_obj.SetActive(false);
    gvg_reward_obj.SetActive(true);
    // UIDisable 解除.
    AllButtonEnabledChange(true);
    isCompleate = true;
  }

  /// <summary>
  /// A null guild shows an empty name and "-" for its ranking; otherwise the name is wrapped in
  /// dashes, so "Alpha" becomes "-Alpha-". A rank of 0 or below shows "-", and the score is shown
  /// as is.
  /// </summary>
  private void GvGUpdateUserParameter(WebClient.Struct.GuildList guild, int gvg_score, int gvg_rank) {
    if(guild != null) {
      team_name_label_.text = string.Format("-{0}-", guild.guildName);
      team_ranking_label_.text = guild.ranking.ToString();
    }
    else {
      team_name_label_.text = string.Empty;
      team_ranking_label_.text = "-";
    }

    gvg_ranking_label_.text = gvg_rank <= 0 ? "-" : gvg_rank.ToString();
    gvg_score_label_.text = gvg_score.ToString();
  }

  private void FestaOpenCheck() {
    // A zero eventOpenFlg locks the screen: all buttons are disabled, the back key is cleared and
    // a popup opens whose only button, OK, returns home.
    if(duel_data.duelData.gvgData.eventOpenFlg != 0) {
      // ギルド未設定,.
      if(duel_data.duelData.gvgData.userData.guildId == 0) {
        GuildSelectShow((WebClient.Struct.GuildList select_guild) => {
          GvGUpdateUserParameter(select_guild, duel_data.duelData.gvgData.duelPoint, duel_data.duelData.gvgData.userRanking);
          FeverTimeShow();
        });
      }
      // 設定済み.
      else {
        FeverTimeShow();
      }
    }
    else {
      AllButtonEnabledChange(false);
      GameSystem.instance.android_backkey.Reset();

      string text = DuelDataManager.Instance.gvg_period_outside_text;
      var button_data = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
      button_data.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
        CommonPopUpWindow.ButtonType.OK,
        new EventDelegate.Callback(() => {
          GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null);
          GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        })
      ));
      GameSystem.instance.common_popup_window.Open(text, button_data);
    }
  }

  private void GuildSelectShow(Action<WebClient.Struct.GuildList> on_end = null) {
    // Created once, parented to this object, placed at its origin and given unit scale.
    if(guild_popup == null) {
      guild_popup = (GuildSelectPopup)UnityEngine.Object.Instantiate(guild_popup_prefab);
      guild_popup.transform.SetParent(transform);
      guild_popup.transform.localPosition = Vector3.zero;
      guild_popup.transform.localScale = Vector3.one;
    }
    guild_popup.OnOpen(DuelDataManager.Instance.duel_param.event_id, duel_data.duelData.gvgData.guildList, on_end);
  }

  /// <summary>
  /// Callback given to FeverTimeEffect.Play. It removes the effect objects and, only with a
  /// non-null duel_param, sends showFeverTimeAPI with the event id. Buttons stay disabled during
  /// the request; success and failure both re-enable them and restore the back key, and on failure
  /// that happens only after the error window closes.
  /// </summary>
  public void FinishFeverTimeEffect() {
    Destroy(fever_time.gameObject);
    if(effect != null) {
      Destroy(effect);
    }
    fever_time = null;
    if(DuelDataManager.Instance.duel_param != null) {
      AllButtonEnabledChange(false);
      GameSystem.instance.loading_indicator.SetActive(true);
      WebClient.API.showFeverTimeAPI req = new WebClient.API.showFeverTimeAPI();
      req.failure_handler = (WebClient.API.ErrorClass error) => {
        GameSystem.instance.loading_indicator.SetActive(false);
        GameSystem.instance.error_window.Open(error, false, true, (flg) => {
          GameSystem.instance.android_backkey.SetEvent(OnBackHome);
          AllButtonEnabledChange(true);
        });
      };
      req.success_handler = (WebClient.API.showFeverTimeRespons success) => {
        GameSystem.instance.android_backkey.SetEvent(OnBackHome);
        GameSystem.instance.loading_indicator.SetActive(false);
        AllButtonEnabledChange(true);
      };
      req.Request(DuelDataManager.Instance.duel_param.event_id.ToString());
    }
  }

  /// <summary>
  /// フィーバータイムの状態を確認して、
  /// 所定の処理を行う
  /// </summary>
  private void FeverTimeShow() {
    // Three cases from the GvG user data: a flag of 0 with a positive limit date plays the effect,
    // a nonzero flag with a positive date only shows the countdown, and a date of 0 or below hides
    // the icon.
    if(duel_data.duelData.gvgData.userData.feverTimeLimitFlg == 0 &&
       duel_data.duelData.gvgData.userData.feverTimeLimitDate > 0) {
      fever_time_icon.SetActive(true);
      TimeSpan t = new TimeSpan(0, 0, DuelDataManager.Instance.fever_time);
      fever_time_label.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
      // エフェクトのみ
      if(fever_time == null) {
        fever_time = (FeverTimeEffect)Instantiate(fever_time_prefab);
        fever_time.transform.SetParent(transform);
        fever_time.transform.localScale = Vector3.one;
        fever_time.CreateEffect(fever_effect);
      }
      // This branch does not set the back key; FinishFeverTimeEffect sets it once the server call
      // ends.
      fever_time.Play(FinishFeverTimeEffect);
    }
    else if(duel_data.duelData.gvgData.userData.feverTimeLimitDate > 0) {
      GameSystem.instance.android_backkey.SetEvent(OnBackHome);
      fever_time_icon.SetActive(true);
      // A negative remaining time is clamped to 0, so the label reads 00:00.
      TimeSpan t = new TimeSpan(0, 0, Mathf.Clamp(DuelDataManager.Instance.fever_time, 0, int.MaxValue));
      fever_time_label.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }
    else {
      GameSystem.instance.android_backkey.SetEvent(OnBackHome);
      fever_time_icon.SetActive(false);
    }
  }

  // 毎フレーム呼ばれる
  private void TimerUpdate() {
    // Runs every frame through Update, whichever layout is shown. TimeSpan.Minutes drops whole
    // hours, so 3725 seconds shows "02:05"; once fever_time falls below zero the icon is hidden,
    // but the label is still rewritten.
    TimeSpan t = new TimeSpan(0, 0, DuelDataManager.Instance.fever_time);
    fever_time_label.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

    if(DuelDataManager.Instance.fever_time < 0) {
      fever_time_icon.SetActive(false);
    }
  }

  /// <summary>
  /// ランクアップ時にウィンドウ表示
  /// </summary>
  private void RankUpConfirmation(Action on_end = null) {
    // Sets the back key to OnBackHome up front. With rankUp > 0, the window takes on_end and the
    // coroutine sets the back key again after the window closes; otherwise on_end, if given, runs
    // at once.
    GameSystem.instance.android_backkey.SetEvent(OnBackHome);

    if(DuelDataManager.Instance.duel_data.rankUp > 0) {
      rankup_window.OnOpen(on_end);
      StartCoroutine(WaitCloseRankupWindow());
    }
    else {
      if(on_end != null) {
        on_end();
      }
    }
  }

  /// <summary>
  /// チュートリアルを表示
  /// </summary>
  private void TutorialPopupShow(Action close) {
    // The popup is created once under this object; close is forwarded to OnOpen.
    if(tutorial_popup == null) {
      tutorial_popup = (DuelTutorialPopup)UnityEngine.Object.Instantiate(tutorial_popup_prefab);
      tutorial_popup.transform.SetParent(transform);
      tutorial_popup.transform.localPosition = Vector3.zero;
      tutorial_popup.transform.localScale = Vector3.one;
    }
    tutorial_popup.OnOpen(close);
  }

  /// <summary>
  /// UIのDisable/Enabledを指定する
  /// </summary>
  private void AllButtonEnabledChange(bool enabled) {
    // Each button field is null-checked, so an unassigned button is simply left out.
    if(home_btn != null) { home_btn.isEnabled = enabled; }
    if(rival_btn != null) { rival_btn.isEnabled = enabled; }//DefeatSystemの関係で残しておく
    if(reward_btn != null) { reward_btn.isEnabled = enabled; }
    if(top_ranker_btn != null) { top_ranker_btn.isEnabled = enabled; }//DefeatSystemの関係で残しておく
    if(team_edit_btn != null) { team_edit_btn.isEnabled = enabled; }
    if(gvg_ranking_btn != null) { gvg_ranking_btn.isEnabled = enabled; }
    if(adv_btn != null) { adv_btn.isEnabled = enabled; }
    if(gvg_reward_btn != null) { gvg_reward_btn.isEnabled = enabled; }
  }

  void Update() {
    TimerUpdate();
  }

    /// <summary>
    /// Checks IsOpen once per frame and, after the window closes, points the back key at OnBackHome
    /// again.
    /// </summary>
    IEnumerator WaitCloseRankupWindow() {
        while (rankup_window.IsOpen) {
            yield return null;
        }

        GameSystem.instance.android_backkey.SetEvent(OnBackHome);
        yield return null;
    }
}
