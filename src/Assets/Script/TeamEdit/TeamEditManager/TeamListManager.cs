/*
 * Runs the team-edit party list: for each party it spawns a pooled TeamItem with MemberItem rows,
 * slides the list to the chosen party, and sends member taps to the character list, cheer list,
 * equip menu or info window, whose callbacks write into the selected TeamItem's local PartyData. A
 * tap stores select_team_item_ and select_member_id_, and the later callback writes to that same
 * slot. setCharacterList must come before createTeamList, whose member rows search that list.
 * Leaving a party whose data differs from the stored data waits on the revert check, and
 * forcedUpdateTeam finishes the switch. It also loads and plays tutorial dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TeamEdit.EquipMenu;
using System;
using WebClient.Struct;
using PathologicalGames;


namespace TeamEdit{
public class TeamListManager : MonoBehaviour
{
    //---[ SerializeField ]-----

    [SerializeField]
    LeanTweenMoveLocal          move_                   = null;

    /// <summary>
    /// Parent of the spawned TeamItems; setEnable shows or hides the whole party list through this
    /// object.
    /// </summary>
    [SerializeField]
    UIGrid                      team_item_container_    = null;

    /// <summary>
    /// パーティリスト位置設定
    /// </summary>
    float[]                     move_val_list_          = {   0f,
                                                          -1280f,
                                                          -2560f,};

    /// <summary>
    /// パーティリストPrefab
    /// </summary>    
    [SerializeField]
    TeamItem                    team_item_prefab_       = null;

    /// <summary>
    //パーティリストPrefabを格納するためのList。
    //後でこの変数に対してGetComponentで取得する。
    /// </summary>
    List<TeamItem>              team_item_list_         = new List<TeamItem> ();

    /// <summary>
    /// メンバーリスト表示Prefab
    /// </summary>
    [SerializeField]
    MemberItem                  member_item_prefab_     = null;

    /// <summary>
    /// チュートリアルのアイコン
    /// </summary>    
    [SerializeField]
    GameObject                  tutorial_cursor_prefab_ = null;

    /// <summary>
    /// チュートリアル矢印
    /// </summary>
    [SerializeField]
    GameObject                  tutorial_navigate_prefab_ = null;    

    /// <summary>
    /// Indexed in step with team_item_list_: createTeamList names button i after party i, so there
    /// must be at least as many buttons as parties.
    /// </summary>
    [SerializeField]
    List<TeamButton>            team_button_list_       = null;

    [SerializeField]
    CharacterListManager        character_list_manager_ = null;

    [SerializeField]
    EquipItemMenuManager        equip_item_menu_manager_ = null;

	/// <summary>
	/// エールキャラクター選択UI
	/// </summary>
	[SerializeField]
	CheerCharacterListManager	cheer_chara_list_manager_	= default;

    /// <summary>
    /// Main/sub tab pair; _setMainTeamSeparate and _setSubTeamSeparate each turn one of them on and
    /// the other off.
    /// </summary>
    [SerializeField]
    TeamSeparateButton          main_button_            = null;

    [SerializeField]
    TeamSeparateButton          sub_button_             = null;

    [SerializeField]
    UILabel                     information_label_      = null;

    [SerializeField]
    TeamEditStateControl        team_edit_state_ctrl_   = null;

    [SerializeField]
    TweenAlpha                  alpha_                  = null;

    [SerializeField]
    CharacterInformationWindowManager   chara_info_window_manager_  = default;

    [SerializeField]
    ChangeTeamNameManager       change_team_name_manager_   = default;

    [SerializeField]
    Adventure.MessageDataLoader     message_data_loader_    = null;

    [SerializeField]
    Adventure.MessagePlayer         message_player_         = null;


    //---[ private ]-----

    Action                      check_revert_action_    = null;

    /// <summary>
    /// Opens the equip menu screen; it must be set through setOpenEquipMenuAction before any
    /// equipment tap reaches _openEquipItemChangeMenu, which invokes it directly.
    /// </summary>
    Action                      open_equip_menu_action_ = null;

    /// <summary>
    /// Invoked by _tutorialEditFinishEnd once the closing tutorial dialogue has played.
    /// </summary>
    Action                      tutorial_end_action_    = null;

    /// <summary>
    /// Team being edited; _moveList and each member tap set it, and every update callback writes
    /// into it.
    /// </summary>
    TeamItem                    select_team_item_       = null;

    /// <summary>
    /// Slot index in the main or support array of select_team_item_, depending on which menu was
    /// opened last; the update callbacks use it to pick the slot to change.
    /// </summary>
    int                         select_member_id_       = 0;

    List<Character>             character_list_         = null;

    List<CostumeListData>       costume_all_list_       = null;

    /// <summary>
    /// Party index requested while the current team had changes; forcedUpdateTeam moves there after
    /// reverting.
    /// </summary>
    int                         keep_team_idx_          = 0;

    /// <summary>
    /// Index of the shown party, shared by team_item_list_, team_button_list_ and move_val_list_.
    /// </summary>
    int                         select_team_idx_        = 0;

    /// <summary>
    /// Set once LoadMessageDataCoroutine has loaded every message file; PlayAdv does nothing until
    /// then.
    /// </summary>
    bool                        is_loaded_              = false;

    Character                   edit_character_         = null;

    /// <summary>
    /// Passed to each TeamItem on creation; value 0 adds a note to the hint text in
    /// _setMainTeamSeparate and value 99 makes initCharacterEquipData return early.
    /// </summary>
    int                         edit_team_type_         = 0;

    /// <summary>
    /// Character whose face is changed when a dialogue starts and when tutorialStopMouthAnim runs.
    /// </summary>
    CharaController             talk_chara_controller_  = null;

    /// <summary>
    /// One-shot callback from _openCharaInfoWindow, run and cleared the next time _setBackKeyEvent
    /// runs.
    /// </summary>
    Action                      long_tap_callback_      = null;


    //---[ property ]-----

    //装備メニュー
    public EquipItemMenuManager equip_item_menu_manager
    {
        get { return equip_item_menu_manager_; }
    }

    //現在のパーティ情報
    public PartyData current_team_data
    {
        // Throws if select_team_id is not a valid index, for example before createTeamList has
        // filled the list.
        get { return team_item_list_ [select_team_id].local_team_data; }
    }

    //選択されているキャラ情報
    public Character edit_character
    {
        get { return edit_character_; }
        set { edit_character_ = value; }
    }

    //キャラ情報更新タイプ選択
    public int edit_team_type
    {
        get { return edit_team_type_; }
        set { edit_team_type_ = value; }
    }

    //選択されているパーティ
    public int select_team_id
    {
        get { return select_team_idx_; }
    }
    
    //現在選択しているメインキャラ
    public int select_member_id
    {
        get { return select_member_id_; }
    }

    //パーティ情報、データベースの情報と変更がないかチェック
    public bool check_changed_team_data
    {
        get
        {
            // True when the selected team's local copy differs from the stored data, as judged by
            // equalTeamData.
            return !team_item_list_[select_team_idx_].equalTeamData();
        }
    }

    //装備全リスト
    public List<CostumeListData> costume_all_list
    {
        get { return costume_all_list_; }
        set { costume_all_list_ = value; }
    }


    //---[ public method ]-----

    /// <summary>
    /// 選択えりすおの変更処理
    /// </summary>
    public void updateMeteoArtsFlg()
    {
        team_item_list_[select_team_id].updateMeteoArtsFlg();
    }

    /// <summary>
    /// PartyListManagerに設定されているパーティデータをデータベースに保存
    /// </summary>
    public void saveTeamData()
    {
        // Only the selected team's item is asked to update; other teams are left untouched.
        team_item_list_[select_team_idx_].updateMasterTeamData();
    }

    /// <summary>
    /// キャラクターリスト設定
    /// </summary>
    /// <param name="in_character_list"></param>
    public void setCharacterList(List<Character> in_character_list)
    {
        // The same list is handed to both pickers and kept for building member rows in
        // createTeamList.
        character_list_manager_.setCharacterList(in_character_list);
        cheer_chara_list_manager_.setCharacterList( in_character_list );
        character_list_ = in_character_list;
    }

    /// <summary>
    /// パーティリスト表示
    /// </summary>
    /// <param name="in_enabled"></param>
    public void setEnable(bool in_enabled)
    {
        team_item_container_.gameObject.SetActive(in_enabled);
    }

    /// <summary>
    /// Rebuilds the whole list: every pooled team and member item is despawned first and
    /// team_item_list_ is cleared, so earlier TeamItem references no longer belong to it. Each
    /// party is converted to a local PartyData copy that edits change until saveTeamData is called.
    /// </summary>
    public void createTeamList(List<Party> in_party_list)
    {
        team_item_spawn_pool_.DespawnAll();
        member_item_spawn_pool_.DespawnAll();
        team_item_list_.Clear();
        for(int i = 0; i < in_party_list.Count; i++)
        {
            Transform child = team_item_spawn_pool_.Spawn(team_item_prefab_.name);
            team_item_container_.AddChild(child);
            child.localScale = Vector3.one;
            
            //ここでローカル編集用パーティ情報作成
            PartyData local_team_data = TeamEditUtility.convertPartyData(in_party_list[i]);

            //TeamItemにパーティ情報とキャラクターの情報を指定
            TeamItem team_item = child.GetComponent<TeamItem>();
            // Type, data, character list and costumes are set before the member rows are built
            // from them, and updateTeamData runs last, once the rows exist.
            team_item.setTeamEditType(edit_team_type_);
            team_item.setTeamData(local_team_data);
            team_item.setCharacterList(character_list_);
            team_item.setRevertNameEvent(_updateTeamName);
            team_item.costume_all_list = costume_all_list_;
            _createMemberItemList(team_item, local_team_data);
            _createSupportMemberItemList(team_item, local_team_data);
            team_item.updateTeamData();
            team_item_list_.Add(team_item);

			///パーティ名ボタンの表示指定
			team_button_list_[i].changeName(in_party_list[i].teamName);
        }
        // パーティー数が変更されたので、アイテム群を再配置する。
        // UIGridは生成時に再配置してくれないので自分でする必要がある。
        team_item_container_.Reposition();
    }
    
    /// <summary>
    /// Hides every team item and asks each to delete its main and support rows; team_item_list_
    /// itself is kept, so indexes stay valid.
    /// </summary>
    public void deleteTeamData()
    {
        foreach (TeamItem item in team_item_list_)
        {
            item.gameObject.SetActive (false);
            item.deleteMainMemberItem();
            item.deleteSupportMemberItem();
        }
    }

    /// <summary>
    /// Restores a party on return from another screen: its partyNo is used both for selectTeam and
    /// as the index into team_item_list_.
    /// </summary>
    public void restorationTeamData(Party in_party, PartyData.MainTeam in_character)
    {
        PartyData local_party_data = 
            TeamEditUtility.convertPartyData(in_party);
        selectTeam(in_party.partyNo);
		_updateTeamName( in_party.teamName );

        // Finds the slot holding in_character; with no match select_member_id_ keeps its previous
        // value, and with several matches the last one wins.
        for(int i = 0; i < local_party_data.main_team_.Length; i++)
        {
            if(local_party_data.main_team_[i].character_id_ == in_character.character_id_) select_member_id_ = i;
        }

        alpha_.PlayForward();

        TeamItem restration_team = team_item_list_[in_party.partyNo];
        restration_team.restrationTeamData(local_party_data, in_character);
    }


    /// <summary>
    /// パーティ選択
    /// </summary>
    /// <param name="in_index"></param>
    public void selectTeam(int in_index)
    {
        _selectTeam(in_index);
    }

    /// <summary>
    /// フォーメーション画面復帰
    /// </summary>
    public void forcedUpdateTeam()
    {
        // Called after the revert check: discards the local edits of the team being left, then
        // moves to the index kept by _selectTeam.
        select_team_item_._revertTeamData();
        _updateList(keep_team_idx_);
    }

    /// <summary>
    /// パーティ情報保存、保存しない確認画面の処理登録
    /// </summary>
    /// <param name="in_action"></param>
    public void setOpenCheckReverseAction ( Action in_action )
    {
        check_revert_action_ = in_action;
    }

    /// <summary>
    /// 装備選択画面の表示処理指定
    /// </summary>
    /// <param name="in_action"></param>
    public void setOpenEquipMenuAction ( Action in_action ) {
        open_equip_menu_action_ = in_action;
    }

    public void setTutorialEndAction ( Action in_action ) {
        tutorial_end_action_ = in_action;
    }

    //---[ event ]-----

    /// <summary>
    /// 先頭メンバー変更ボタン
    /// </summary>
    public void pushMainTeamSeparate ()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        _setMainTeamSeparate();
    }

    /// <summary>
    /// サブメンバー変更ボタン
    /// </summary>
    public void pushSubTeamSeparate ()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        _setSubTeamSeparate();
    }

	/// <summary>
	///  変更ボタン
	/// </summary> 
	public void pushChangeTeamName()
	{
        // Ignored while input is locked or the character list is open; otherwise input is locked
        // before the rename window opens, so no other button reacts meanwhile.
        if ( !GameSystem.instance.input_service.isInputEnable 
            || character_list_manager_.is_open ) return;

        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        string l_current_name 
            = team_item_list_[select_team_idx_].local_team_data.team_name_;
        GameSystem.instance.android_backkey.Reset();
        // _updateTeamName is passed to receive the new name and _setBackKeyEvent to restore the
        // back-key target.
        change_team_name_manager_.openWindow( l_current_name 
            , _updateTeamName
            , _setBackKeyEvent);
    }

    /// <summary>
    /// パーティ名の指定
    /// </summary>
    /// <param name="in_name"></param>
	private void _updateTeamName ( string in_name )
	{
        // Changes only the selected team's local data and its tab label.
        team_item_list_[select_team_idx_].local_team_data.team_name_ = in_name;
		team_button_list_[select_team_idx_].changeName( in_name );
	}


    /// <summary>
    /// メンバーリスト表示
    /// </summary>
    /// <param name="in_team_item"></param>
    /// <param name="in_party_data"></param>
    void _createMemberItemList(TeamItem in_team_item, PartyData in_party_data)
    {
        // Empty main slots (id 0) get no row, so there can be fewer rows than main_team_.Length,
        // while each row keeps its slot index i.
        for(int i = 0; i < in_party_data.main_team_.Length; i++)
        {
            //キャラIDが設定されていない場合は表示しない
            if(in_party_data.main_team_[i].character_id_ == 0) continue;

            Transform child = member_item_spawn_pool_.Spawn(member_item_prefab_.name);
            // D2 pads the slot index, e.g. slot 3 gives the prefab name followed by 03.
            child.name = member_item_prefab_.name + i.ToString ("D2");
            Vector3 scale = child.localScale;
            MemberItem member_item = child.GetComponent<MemberItem>();
            Character main_character = null;
            // Linear search over character_list_; if several match the last one wins, and if none
            // matches main_character stays null.
            foreach(Character character in character_list_)
            {
                if(character.characterId.Equals(in_party_data.main_team_[i].character_id_))
                {
                    main_character = character;
                }
            }
            member_item.setMemberData(i, main_character, in_party_data.main_team_[i],
                _openCharacterChangeMenu, _openEquipItemChangeMenu, _openCharaInfoWindow, costume_all_list_);
            in_team_item.addMainMemberItem(member_item, scale);
        }
    }

    /// <summary>
    /// サブメンバーリスト表示
    /// </summary>
    /// <param name="in_team_item"></param>
    /// <param name="in_party_data"></param>
    void _createSupportMemberItemList(TeamItem in_team_item, PartyData in_party_data)
    {
        // Unlike main slots, every support slot gets a row, empty ones (id 0) with a null
        // character and an empty support data list.
        for(int i = 0; i < in_party_data.support_team_.Length; i++)
        {
            Transform child = member_item_spawn_pool_.Spawn(member_item_prefab_.name);
            Vector3 scale = child.localScale;
            child.name = member_item_prefab_.name + i.ToString ("D2");
            MemberItem member_item = child.GetComponent<MemberItem>();
            Character support_character = null;

            //サポートキャラをデータベースより検索
            if (in_party_data.support_team_ [i].support_character_id_ != 0)
            {
                foreach(Character character in character_list_)
                {
                    if(character.characterId.Equals(in_party_data.support_team_[i].support_character_id_))
                    {
                        support_character = character;
                    }
                }
            }

            List<SupportCharacterData> support_chracter_datas = 
                new List<SupportCharacterData> ();

            // サポートキャラが指定されているならパッシブ情報など取得する。
            if (support_character != null) {
                support_chracter_datas = 
                    SupportCharacterDataCreator.getSupportCharacterDataList (
                        support_character, 
                        character_list_
                    );
            }

            member_item.setSupportMemberData(i, support_character, in_party_data, support_chracter_datas,
                _openSupportCharacterChangeMenu, _openCharaInfoWindow);
            in_team_item.addSupportMemberItem(member_item, scale);
        }
    }

    /// <summary>
    /// メインメンバークリック時のキャラクターリストメニュー表示
    /// </summary>
    /// <param name="in_id"></param>
    void _openCharacterChangeMenu(int in_id)
    {
        // Input stays locked until showUI's completion callback re-enables it.
        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.android_backkey.Reset();
        // Remembered so _updateCharacterData, called back from the list, writes to this slot of
        // this team.
        select_member_id_ = in_id;
        select_team_item_ = team_item_list_[select_team_idx_];
        character_list_manager_.createCharacterList
            (select_team_item_.local_team_data
             , _setBackKeyEvent
             , _updateCharacterData
             , _openCharaInfoWindow);
        character_list_manager_.resetPosititon();

        character_list_manager_.showUI(() => GameSystem.instance.input_service.isInputEnable = true);
    }

    /// <summary>
    /// メインメンバー場所の更新
    /// </summary>
    /// <param name="in_update_data"></param>
    void _updateCharacterData(Character in_update_data)
    {
        select_team_item_.changeMainMemberData(select_member_id_, in_update_data);
    }


    /// <summary>
    /// サポートメンバークリック時のキャラクターリストメニュー表示
    /// </summary>
    /// <param name="in_id"></param>
    void _openSupportCharacterChangeMenu(int in_id)
    {
        GameSystem.instance.input_service.isInputEnable = false;
        GameSystem.instance.android_backkey.Reset();
        select_member_id_ = in_id;
        select_team_item_ = team_item_list_[select_team_idx_];
        PartyData l_data = select_team_item_.local_team_data;
        // The picker is given the slot's current support character id, the party, and the
        // back-key, update and info callbacks; input is re-enabled once open completes.
        cheer_chara_list_manager_.setUpdateTarget(
            l_data.support_team_[in_id].support_character_id_,
            l_data,
            _setBackKeyEvent
            , _updateSupportCharacterData
            , _openCharaInfoWindow );
        cheer_chara_list_manager_.open ( () => 
            GameSystem.instance.input_service.isInputEnable = true );
    }

    /// <summary>
    /// サポートメンバー場所の更新
    /// </summary>
    /// <param name="in_update_data"></param>
    void _updateSupportCharacterData(Character in_update_data)
    {
        select_team_item_.changeSupportMemberData(select_member_id_, in_update_data);
    }

    
    //---[ equip menu ]-----

    ///<summary>
    /// 装備クリック時に装備変更メニュー表示
    /// </summary>
    void _openEquipItemChangeMenu(int in_id, Character in_charater)
    {
        // Sets the slot, team and character that initCharacterEquipData and
        // _updateCharacterEquipData later rely on.
        select_member_id_ = in_id;
        select_team_item_ = team_item_list_[select_team_idx_];
        edit_character_ = in_charater;

        PartyData.MainTeam l_local_team_data = select_team_item_.local_team_data.main_team_[select_member_id_];
        equip_item_menu_manager_.initEquipMenuSetting(l_local_team_data.character_id_, l_local_team_data.weapon_id_, l_local_team_data.costume_id_, 
            in_charater, _updateCharacterEquipData);
        
        open_equip_menu_action_();
        alpha_.PlayForward();
    }
    
    /// <summary>
    /// Re-seeds the equip menu from the selected slot's current weapon and costume, using the state
    /// left by _openEquipItemChangeMenu.
    /// </summary>
    public void initCharacterEquipData()
    {
        if( edit_team_type_ == 99 ) return;

        //復元中でない場合は初期化する
        if( team_edit_state_ctrl_.is_restoration ) return;

        PartyData.MainTeam l_local_team_data = select_team_item_.local_team_data.main_team_[select_member_id_];
        equip_item_menu_manager_.initEquipMenuSetting(l_local_team_data.character_id_, l_local_team_data.weapon_id_, l_local_team_data.costume_id_,
            edit_character_, _updateCharacterEquipData);
    }

    /// <summary>
    /// Public entry to the same update that the equip menu receives as its callback.
    /// </summary>
    public void updateCharacterEquipData(int in_character_id, int in_weapon_id, int in_costume_id)
    {
        _updateCharacterEquipData(in_character_id, in_weapon_id, in_costume_id);
    }


    /// <summary>
    /// 装備変更
    /// </summary>
    /// <param name="in_character_id"></param>
    /// <param name="in_weapon_id"></param>
    void _updateCharacterEquipData(int in_character_id, int in_weapon_id, int in_costume_id)
    {
        // MainTeam can hold null, so it is a reference type and setting its fields changes the
        // team's local data directly; a character id mismatch is only logged, and the equipment is
        // still applied.
        PartyData.MainTeam l_local_team_data = select_team_item_.local_team_data.main_team_[select_member_id_];
        //キャラは変更できないはずなのでIDが一致してることを確認
        if(l_local_team_data.character_id_ != in_character_id)
            Debug.LogError ("キャラIDが違うよ");

        l_local_team_data.weapon_id_ = in_weapon_id;
        l_local_team_data.costume_id_ = in_costume_id;
        select_team_item_.changeEquipData(select_member_id_, l_local_team_data);
    }

    /// <summary>
    /// キャラの情報を詳しくみるメニューを開く
    /// </summary>
    /// <param name="in_data">Character data.</param>
    void _openCharaInfoWindow (
        Character in_data
        , Action in_callback)
    {
        // l_main_team_data stays null when in_data has no main row in the selected team; if
        // several rows match, the last one wins.
        List<MemberItem> l_list = team_item_list_[select_team_idx_].main_member_list;
        PartyData.MainTeam l_main_team_data = null;

        foreach ( MemberItem chara in l_list )
        {
            if ( chara.getMemberData().character_id_ == in_data.characterId )
            {
                l_main_team_data = chara.getMemberData();
            }
        }

        // Run later by _setBackKeyEvent, which is passed to setCharaInfo as the window's back-key
        // callback.
        long_tap_callback_ = in_callback;

        //パラメータ（弱点）ウィンドウを開く前にセットする。
        chara_info_window_manager_.setCharaInfo (in_data, l_main_team_data, _setBackKeyEvent);
        chara_info_window_manager_.open();
    }

    /// <summary>
    /// Clears the back-key target, runs any pending info-window callback once, then points the back
    /// key at the innermost open layer: character list, cheer list, or the state control's back
    /// step.
    /// </summary>
    void _setBackKeyEvent ()
    {
        GameSystem.instance.android_backkey.Reset();

        //ウィンドウが閉じる直前はここのコードが呼ばれないようにしておく。
        if ( long_tap_callback_ != null )
        {
            long_tap_callback_ ();
            long_tap_callback_ = null;
        }

        // Checked after the callback runs, so these checks see any state it changed.
        if (character_list_manager_.is_open)
        {
            GameSystem.instance.android_backkey.SetEvent(character_list_manager_.pushClose);
        }
		else if( cheer_chara_list_manager_.is_open )
		{
			GameSystem.instance.android_backkey.SetEvent( cheer_chara_list_manager_.close );
		}
        else
        {
            GameSystem.instance.android_backkey.SetEvent(team_edit_state_ctrl_.pushBack);
        }
    }

    /// <summary>
    /// 先頭メンバー変更
    /// </summary>
    void _setMainTeamSeparate()
    {
        main_button_.setEnableButton(true);
        sub_button_.setEnableButton(false);
        select_team_item_.changeTeamSeparate(true);
        string information_text = "キャラクター・装備をタッチしてください";
        // Edit type 0 adds a note that the protagonist cannot be removed.
        if( edit_team_type_ == 0 ) information_text += "(主人公をはずすことはできません)";
        information_label_.text = information_text;
    }

    /// <summary>
    /// サブメンバー変更
    /// </summary>
    void _setSubTeamSeparate()
    {
        main_button_.setEnableButton(false);
        sub_button_.setEnableButton(true);
        select_team_item_.changeTeamSeparate(false);
        information_label_.text = "キャラクターをタッチしてください";
    }


    /// <summary>
    /// パーティ選択処理
    /// </summary>
    /// <param name="in_idx"></param>
    void _selectTeam(int in_idx)
    {
        // With input enabled and changes on the current team, the switch is deferred: the target
        // is kept and the revert check opens; otherwise the list moves at once. Example: editing
        // team 0 and then tapping team 2 sets keep_team_idx_ to 2, and forcedUpdateTeam later
        // moves there.
        TeamItem current_team = team_item_list_[select_team_idx_];
        if (GameSystem.instance.input_service.isInputEnable && !current_team.equalTeamData())
        {
            keep_team_idx_ = in_idx;
            check_revert_action_();
        }
        else
        {
            _updateList(in_idx);
        }
    }

    /// <summary>
    /// パーティ更新(リストの場所、フラグの変更、パーティ変更ボタンの更新、選択中パーティの変更)
    /// </summary>
    /// <param name="in_idx"></param>
    void _updateList(int in_idx)
    {
        // _moveList must run first: it sets select_team_item_ to the new team before
        // _setMainTeamSeparate uses it; select_team_idx_ is updated last.
        _moveList(in_idx);
        _setCurrentlyButton(in_idx);
        select_team_idx_ = in_idx;
    }

    /// <summary>
    /// リストの場所変更
    /// </summary>
    /// <param name="in_id"></param>
    void _moveList(int in_id)
    {
        select_team_item_ = team_item_list_[in_id];
        _setMainTeamSeparate ();
        // Slides the list by 1280 units per party: index 1 gives x = -1280 and index 2 gives
        // -2560; only indexes 0 to 2 have an entry.
        move_.to = new Vector3(move_val_list_[in_id], 0);
        move_.play();
    }

    /// <summary>
    /// パーティ変更ボタンの更新
    /// </summary>
    /// <param name="in_index"></param>
    void _setCurrentlyButton(int in_index)
    {
        for(int i = 0; i < team_button_list_.Count; i++)
        {
            // Only the button at in_index gets true; all others get false.
            team_button_list_[i].setEnableButton(in_index.Equals(i));
        }
    }


    //---[ pathologicalgames ]-----

    #region TeamItem Pool
    SpawnPool                   team_item_spawn_pool_   = null;

    /// <summary>
    /// Pools are created in Awake; the two tutorial pools exist only when the tutorial flag was set
    /// at that time.
    /// </summary>
    SpawnPool                   member_item_spawn_pool_ = null;
    SpawnPool                   tutorial_cursor_spawn_pool_ = null;
    SpawnPool                   tutorial_navigate_spawn_pool_ = null;
    #endregion

    void Awake ()
    {
        // Pools are named after the prefab component's type name, and the navigate pool after the
        // prefab object's name.
        team_item_spawn_pool_ = PoolManager.Pools.Create(team_item_prefab_.GetType().Name);
        team_item_spawn_pool_.CreatePrefabPool(new PrefabPool(team_item_prefab_.transform));

        member_item_spawn_pool_ = PoolManager.Pools.Create(member_item_prefab_.GetType().Name);
        member_item_spawn_pool_.CreatePrefabPool(new PrefabPool(member_item_prefab_.transform));

        if( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) {
            tutorial_cursor_spawn_pool_ = PoolManager.Pools.Create(tutorial_cursor_prefab_.GetType().Name);
            tutorial_cursor_spawn_pool_.CreatePrefabPool(new PrefabPool(tutorial_cursor_prefab_.transform));
            tutorial_navigate_spawn_pool_ = PoolManager.Pools.Create(tutorial_navigate_prefab_.name);
            tutorial_navigate_spawn_pool_.CreatePrefabPool(new PrefabPool(tutorial_navigate_prefab_.transform));
        }

    }
    void OnDestroy ()
    {
        member_item_spawn_pool_.DespawnAll();
        team_item_spawn_pool_.DespawnAll();

        // Same tutorial check as in Awake, guarding the pools that are created only under it.
        if( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) {
            tutorial_cursor_spawn_pool_.DespawnAll();
            tutorial_navigate_spawn_pool_.DespawnAll();
        }
    }


    /// <summary>
    /// Must complete before PlayAdv; in_complete is called once every message file has loaded.
    /// </summary>
    public void loadMessageData (System.Action in_complete)
    {
        StartCoroutine (LoadMessageDataCoroutine (in_complete));
    }

    public void tutorialEditFinishStart()
    {
        // Plays entry 1 of the tutorial script on the model manager's character, then calls
        // _tutorialEditFinishEnd.
        PlayAdv (1, "tutorial_event_claudia", string.Empty, team_edit_state_ctrl_.model_manager.chara_controller, _tutorialEditFinishEnd );

    }

    void _tutorialEditFinishEnd()
    {
        // Removes the tutorial cursor and arrow before handing control to tutorial_end_action_.
        tutorial_cursor_spawn_pool_.DespawnAll();
        tutorial_navigate_spawn_pool_.DespawnAll();

        tutorial_end_action_();
    }

    //-----------------------------------
    //  メッセージ再生
    //-----------------------------------
    public void PlayAdv (int in_idx, string in_script_name, string in_chara_name, CharaController in_chara_controller, System.Action in_action = null)
    {
        // Returns silently if messages are not loaded yet or a message is already playing, and in
        // that case in_action is never called.
        if (is_loaded_ == false) return;
        if (message_player_.is_play == true) return;

        StartCoroutine (PlayAdvCoroutine (in_idx, in_script_name, in_chara_name, in_chara_controller, in_action));
    }

    private IEnumerator PlayAdvCoroutine (int in_idx, string in_script_name, string in_chara_name, CharaController in_chara_controller, System.Action in_action)
    {
        string file_name = message_data_loader_.CreateFileName (in_script_name, in_chara_name);
        Adventure.MessageData message_data = message_data_loader_.GetMessageData (file_name);

        Adventure.MessagePlayer.Parameter player_param = new Adventure.MessagePlayer.Parameter ();
        // Manual advance (auto mode off) with screen skip on.
        player_param.auto_wait_time_ = 0.5f;
        player_param.is_auto_mode_ = false;
        player_param.is_screen_skip_ = true;
        player_param.character_list_ = new Dictionary<string, CharaController> ();

        // Only one speaking character is registered, keyed by in_chara_name.
        player_param.character_list_.Add (in_chara_name, in_chara_controller);

        // in_idx picks an entry of message_data.param; its index_ is the message position passed
        // to Play.
        int l_msg_idx = message_data.param [in_idx].index_;

        talk_chara_controller_ = in_chara_controller;

        //今回は真顔スタートで。
        talk_chara_controller_.ChangeFace("3000");

        message_player_.Play (
            message_data
            , l_msg_idx
            , player_param
        );

        //しゃべりがあるシナリオのみ
        if( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) {
            // Invoke finds the method by its name, so renaming tutorialStopMouthAnim breaks this
            // delayed call, which fires after 2 seconds.
            Invoke("tutorialStopMouthAnim", 2f);
        }
        

        // Polls once per frame until the player stops, then calls in_action before leaving the
        // loop.
        while (true)
        {
            if (message_player_.is_play == false)
            {
                if (in_action != null) in_action ();
                break;
            }

            yield return null;
        }

        // Stops the mouth animation directly and cancels the pending delayed call; CancelInvoke
        // with no arguments cancels every Invoke on this component.
        if( GameSystem.instance.user_parameter_.user_data_.isTutorial() ) {
            tutorialStopMouthAnim ();
            CancelInvoke();
        }
        yield return null;
    }

    void tutorialStopMouthAnim ()
    {
        //口パク停止.
        talk_chara_controller_.ChangeFace("3002");
    }

    IEnumerator LoadMessageDataCoroutine (System.Action in_complete)
    {
        string[] file_name_table = new string[]
        {
            "tutorial_event_claudia"
        };

        foreach (string file_name in file_name_table)
        {
            message_data_loader_.loadInAnim(string.Empty, file_name);
            // Files load one after another; each one waits until the loader reports is_load.
            yield return new WaitWhile (()=> message_data_loader_.is_load == false);
        }

        // The flag is set before the extra frame, so PlayAdv works as soon as in_complete runs.
        is_loaded_ = true;
        yield return null;
        in_complete ();
    }    

}
}
