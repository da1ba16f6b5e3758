/*
 * Drives the duel opponent-selection screen. Initialize stores the duel list and the character
 * list, then Completed fills in the player's stats, the opponent scroll list, the deck picker and
 * the partner icons for the deck chosen in DuelDataManager. Picking a deck calls back into
 * PlayerPartyStateSet, which refreshes the stats and icons and records the choice. Confirming an
 * opponent opens a popup; on acceptance a normal or an event battle request is sent, depending on
 * whether DuelDataManager.duel_param is set. Both success handlers update battle points and move
 * to the battle scene, and Update keeps the fever-time countdown current every frame.
 */
using UnityEngine;
using System;
using System.Linq;
using WebClient.Struct;
using WebClient.API;

public class DuelPlayerSelectMainCtrl : DuelPlayerSelectBase
{
    [SerializeField]
    private DuelCharaIconAreaCtrl chara_icon_area;
    [SerializeField]
    private DeckSelectButtonCtrl deck_button;
    [SerializeField]
    private UIButton back_button;
    [SerializeField]
    private UIButton timeEdit_button;
    [SerializeField]
    private UIButton deck_select_button;
    /*---------------------------------
    * ユーザーステータス表示
    ---------------------------------*/
    [SerializeField]
    private UILabel player_level_label;
    [SerializeField]
    private UILabel defense_label;
    [SerializeField]
    private UILabel attack_label;
    [SerializeField]
    private UISprite class_icon;
    [SerializeField]
    private UILabel rank_label;
    [SerializeField]
    private UILabel order_label;
    [SerializeField]
    private GameObject fever_time_icon;
    [SerializeField]
    private UILabel fever_time_label;

    private duelListRespons duel_list_data; //デュエルデータ
    private characterListRespons chara_list; //キャラ一覧データ
    /// <summary>
    /// Totals for the selected deck, set by MyPlayerParameterUpdate or PlayerPartyStateSet and sent
    /// as the player's side of the confirmation popup.
    /// </summary>
    private int attack;                     //攻撃力
    private int defence;                    //防御力
    /// <summary>
    /// Copied from the confirmed OpponentInfo and sent only with event battle requests.
    /// </summary>
    private int rival;                      //対戦相手の強さ

    /// <summary>
    /// Does nothing until isCompleate is set. Otherwise it clears the deck choice in
    /// DuelDataManager so the next visit starts from deck 0 with no team name, disables the back
    /// button against repeat presses, and returns to the duel top scene.
    /// </summary>
    public void OnBackButton()
    {
        if (!isCompleate) { return; }
        isTargetSelecet = true;
        GameSystem.instance.android_backkey.Reset();
        DuelDataManager.Instance.select_deck_number = 0;
        DuelDataManager.Instance.is_deck_change_flg = false;
        DuelDataManager.Instance.ResetSelectDeckNumbaer();
        back_button.isEnabled = false;
        GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
        GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
    }
    /// <summary>
    /// Opens team editing with this scene set as the return scene. The buttons are disabled after
    /// the scene change is requested, so no other action starts while leaving.
    /// </summary>
    public void TeamEditButton()
    {
        if (!isCompleate) { return; }
        isTargetSelecet = true;
        GameSystem.instance.android_backkey.Reset();
        TeamEditSetting teamEditSetting = new TeamEditSetting();
        teamEditSetting.scene_name_ = SceneName.DuelPlayerSelect;
        teamEditSetting.edit_type_ = 0;
        GameSystem.instance.cri_manager.PlaySE("common_se", "next");
        GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit
            , null, teamEditSetting);
        AllButtonEnabledChange(false);
    }
    /// <summary>
    /// Builds the player's side of the popup from the current attack and defence fields and the
    /// selected deck's five weapon slots, with zero slots dropped: slots {12, 0, 7, 0, 0} give {12,
    /// 7}. Accepting starts the battle with the returned id. Declining re-enables the buttons,
    /// clears isTargetSelecet and restores the back key.
    /// </summary>
    public override void OnOpponentConfirmation(OpponentInfo enemy)
    {
        rival = 0;
        OpponentInfo my_data = new OpponentInfo();
        my_data.id = GameSystem.instance.user_parameter_.user_data_.userId;
        my_data.defence = defence;
        my_data.attack = attack;
        rival = enemy.rival;
        int team_number = DuelDataManager.Instance.select_deck_number;
        int[] weapon_data = { duel_list_data.userData[team_number].weaponId1,
                                duel_list_data.userData[team_number].weaponId2,
                                duel_list_data.userData[team_number].weaponId3,
                                duel_list_data.userData[team_number].weaponId4,
                                duel_list_data.userData[team_number].weaponId5};
        my_data.weapon_id = weapon_data.Where(f => f != 0).ToArray();

        popup.OnOpen(my_data, enemy, (int id,bool flg) =>
        {
            if (flg)
            {
                OnBattle(id);
            }
            else
            {
                AllButtonEnabledChange(true);
                isTargetSelecet = false;
                SetBackKey();
            }
        });
    }
    /// <summary>
    /// The back key is cleared first so it cannot act while the request is pending. Without
    /// duel_param, a normal duel is requested with the target and deck number. With it, the event
    /// request also carries the event id and the rival value stored by OnOpponentConfirmation. Both
    /// routes share BattleResponseError.
    /// </summary>
    public override void OnBattle(int target_id)
    {
        GameSystem.instance.android_backkey.Reset();
        if(DuelDataManager.Instance.duel_param == null)
        {
            battleDuelAPI api = new battleDuelAPI();
            api.failure_handler = BattleResponseError;
            api.success_handler = BattleResponseSuccess;
            api.Request(target_id.ToString(), DuelDataManager.Instance.select_deck_number.ToString());
        }
        else
        {
            battleEventDuelAPI api = new battleEventDuelAPI();
            api.failure_handler = BattleResponseError;
            api.success_handler = GvGBattleResponseSuccess;
            int event_id = DuelDataManager.Instance.duel_param.event_id;
            api.Request(event_id.ToString(), target_id.ToString(), DuelDataManager.Instance.select_deck_number.ToString(), rival.ToString());
        }
    }
    /// <summary>
    /// Toggles only the back, team edit and deck select buttons.
    /// </summary>
    public override void AllButtonEnabledChange(bool enabled)
    {
        back_button.isEnabled = enabled;
        timeEdit_button.isEnabled = enabled;
        deck_select_button.isEnabled = enabled;
    }
    /// <summary>
    /// Registers OnBackButton as the Android back action before the base class adds its own
    /// handling.
    /// </summary>
    public override void SetBackKey()
    {
        GameSystem.instance.android_backkey.SetEvent(OnBackButton);
        base.SetBackKey();
    }
    /// <summary>
    /// The data must be stored before Completed runs, because Completed and the methods it calls
    /// read duel_list_data and chara_list.
    /// </summary>
    public void Initialize(duelListRespons duel_data,characterListRespons chara_list)
    {
        foreach (Common.MenuUIBase menu in menu_base)
        {
            menu.showUI();
        }
        this.chara_list = chara_list;
        duel_list_data = duel_data;
        isTargetSelecet = false;
        DuelType = 0;
        Completed();
    }

    /// <summary>
    /// Order matters here. MyPlayerParameterUpdate sets attack and defence first, and the cell
    /// prefab gets this controller as main_ctrl before the scroll view is built from it.
    /// </summary>
    protected override void Completed()
    {
        MyPlayerParameterUpdate();
        DuelPartnerCell cell_param = enemy_cell_prefabs.GetComponent<DuelPartnerCell>() as DuelPartnerCell;
        cell_param.main_ctrl = this;
        pool_scroll_view.Initialize(cell_param, duel_list_data.userList.ToArray());

        // The team name is passed only when a deck was chosen earlier (is_deck_change_flg);
        // otherwise it is an empty string.
        string team_name = string.Empty;
        if (DuelDataManager.Instance.is_deck_change_flg)
            team_name = duel_list_data.userData[DuelDataManager.Instance.select_deck_number].teamName;

        GameSystem.instance.android_backkey.SetEvent(OnBackButton);
        deck_button.SetBackKeyAction(OnBackButton);
        // PlayerPartyStateSet is handed to the deck button as its callback for later deck changes.
        deck_button.InitSetting(duel_list_data.userData, PlayerPartyStateSet, DuelDataManager.Instance.select_deck_number, team_name);
        // Initial fever icon state; TimerUpdate re-evaluates it every frame and also requires
        // duel_param.
        fever_time_icon.SetActive(DuelDataManager.Instance.fever_time > 0);
        SettingCharaIcon();

        base.Completed();
    }
    /**
    * @brief   自分の状態表示を更新
    */
    private void MyPlayerParameterUpdate()
    {
        player_level_label.text =  "プレイヤーLv " + GameSystem.instance.user_parameter_.user_data_.userLevel;
        // Both totals are computed by PartyCalculation from the selected deck and the character
        // list response, and kept in fields for the confirmation popup.
        defence = PartyCalculation.TotalDefence(duel_list_data.userData[DuelDataManager.Instance.select_deck_number], chara_list.response);
        attack = PartyCalculation.TotalAttack(duel_list_data.userData[DuelDataManager.Instance.select_deck_number], chara_list.response);
        defense_label.text = defence.ToString();
        attack_label.text = attack.ToString();
        class_icon.spriteName = DuelDataManager.Instance.ClassName(-1);
        rank_label.text = DuelDataManager.Instance.NowClassRank(-1, -1);
        order_label.text = DuelDataManager.Instance.DuelRank();
    }
    /// <summary>
    /// Callback from the deck button after a deck is picked. It takes the totals the button already
    /// computed instead of recomputing them, and records the deck number with is_deck_change_flg so
    /// that a later Completed shows its team name.
    /// </summary>
    private void PlayerPartyStateSet()
    {
        GameSystem.instance.android_backkey.SetEvent(OnBackButton);
        defence = deck_button.TotalDefence;
        attack = deck_button.TotalAttack;
        defense_label.text = defence.ToString();
        attack_label.text = attack.ToString();
        DuelDataManager.Instance.select_deck_number = deck_button.SelectNumber;
        DuelDataManager.Instance.is_deck_change_flg = true;
        SettingCharaIcon();
    }

    // 所持キャラの表示設定をする
    private void SettingCharaIcon()
    {
        int team_number = DuelDataManager.Instance.select_deck_number;
        int[] weapon_data = { duel_list_data.userData[team_number].weaponId1,
                                duel_list_data.userData[team_number].weaponId2,
                                duel_list_data.userData[team_number].weaponId3,
                                duel_list_data.userData[team_number].weaponId4,
                                duel_list_data.userData[team_number].weaponId5
                            };
        // Zero weapon ids are empty slots and are dropped before the icons are shown.
        int[] list = weapon_data.Where(f => f != 0).ToArray();
        chara_icon_area.ViewSetting(list, 1);
    }
    // リクエストで成功した場合
    private void BattleResponseSuccess(battleDuelResponse success)
    {
        // 勝利していたらレベルを更新
        if (success.serverResponse.winning != 0)
        {
            GameSystem.instance.user_parameter_.user_data_.userLevel = success.serverResponse.userData.newLv;
        }
        // Battle points are written both into user_data_ and through setBP and setBpRecoverTime.
        GameSystem.instance.user_parameter_.user_data_.bp = success.serverResponse.userData.bp;
        GameSystem.instance.user_parameter_.user_data_.bpMax = success.serverResponse.userData.bpMax;
        GameSystem.instance.user_parameter_.user_data_.bpRecoverTime = success.serverResponse.userData.bpRecoverTime;
        GameSystem.instance.user_parameter_.setBP(success.serverResponse.userData.bp, success.serverResponse.userData.bpMax);
        GameSystem.instance.user_parameter_.setBpRecoverTime(success.serverResponse.userData.bpRecoverTime);

        // characterId2 of the selected deck picks the partner voice; it is read before
        // select_deck_number is reset below.
        int select_deck = duel_list_data.userData[DuelDataManager.Instance.select_deck_number].characterId2;

        //バトル会話
        if (select_deck == 0)
        {
            // 例外
            DuelDataManager.Instance.DuelPartnerVoicePlaye("Battle");
        }
        else
        {
            DuelDataManager.Instance.DuelPartnerVoiceLoad(select_deck);
            DuelDataManager.Instance.DuelPartnerVoicePlaye(select_deck, "Battle");
        }
        // バトルシーンへ移行
        GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(success.serverResponse,SceneName.DuelTop));
        // The deck choice is reset after the scene change is requested, so the next visit starts
        // from deck 0.
        DuelDataManager.Instance.select_deck_number = 0;
        DuelDataManager.Instance.is_deck_change_flg = false;
    }
    // リクエストで失敗した場合
    private void BattleResponseError(ErrorClass error)
    {
        // 開催条件違反
        if (error.code == 3009)
        {
            // Code 3009 goes to DuelDataManager instead of the local error window.
            DuelDataManager.Instance.DuelResponsError(error);
        }
        else
        {
            isTargetSelecet = false;
            // For other errors, selection is unlocked; once the error window closes, the back key
            // and buttons are restored so the player can choose again.
            GameSystem.instance.error_window.Open(error, false, true, (flg) =>
            {
                GameSystem.instance.android_backkey.SetEvent(OnBackButton);
                AllButtonEnabledChange(true);
            });
        }
    }
    /// <summary>
    /// GvGの帰りです
    /// </summary>
    /// <param name="success"></param>
    private void GvGBattleResponseSuccess(battleEventDuelResponse success)
    {
        // 勝利していたらレベルを更新
        if (success.serverResponse.winning != 0)
        {
            GameSystem.instance.user_parameter_.user_data_.userLevel = success.serverResponse.userData.newLv;
        }
        // Same steps as BattleResponseSuccess, applied to the event duel response.
        GameSystem.instance.user_parameter_.user_data_.bp = success.serverResponse.userData.bp;
        GameSystem.instance.user_parameter_.user_data_.bpMax = success.serverResponse.userData.bpMax;
        GameSystem.instance.user_parameter_.user_data_.bpRecoverTime = success.serverResponse.userData.bpRecoverTime;
        GameSystem.instance.user_parameter_.setBP(success.serverResponse.userData.bp, success.serverResponse.userData.bpMax);
        GameSystem.instance.user_parameter_.setBpRecoverTime(success.serverResponse.userData.bpRecoverTime);
        int select_deck = duel_list_data.userData[DuelDataManager.Instance.select_deck_number].characterId2;
        // バトル会話
        if (select_deck == 0)
        {
            // 例外
            DuelDataManager.Instance.DuelPartnerVoicePlaye("Battle");
        }
        else
        { 
            DuelDataManager.Instance.DuelPartnerVoiceLoad(select_deck);
            DuelDataManager.Instance.DuelPartnerVoicePlaye(select_deck, "Battle");
        }
        // バトルシーンへ移行
        GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(success.serverResponse, SceneName.DuelTop));
        DuelDataManager.Instance.select_deck_number = 0;
        DuelDataManager.Instance.is_deck_change_flg = false;

    }
    private void Update()
    {
        // Runs every frame, so the label always shows the current fever_time.
        TimerUpdate();
    }
    /// <summary>
    /// Shows the countdown only while duel_param exists and fever_time is positive. The seconds are
    /// clamped to non-negative and shown as minutes and seconds, e.g. 125 gives 02:05.
    /// </summary>
    private void TimerUpdate()
    {
        if(DuelDataManager.Instance.duel_param != null
            && DuelDataManager.Instance.fever_time > 0)
        {
            // 60S =　1M 60M = 1H
            TimeSpan time_cont = new TimeSpan(0, 0, Mathf.Clamp(DuelDataManager.Instance.fever_time, 0, int.MaxValue));
            fever_time_label.text = string.Format("{0:D2}:{1:D2}", time_cont.Minutes, time_cont.Seconds);
            fever_time_icon.SetActive(true);
        }
        else
        {
            fever_time_icon.SetActive(false);
        }

    }
}
