/*
 * Holds one party on the team edit screen. The working PartyData is edited by the main and support
 * MemberItem slots, and a separate deep copy of the last saved state is kept to detect and discard
 * changes. setTeamData, setCharacterList, setTeamEditType and the slot lists must be set before
 * any change or restore call. Those calls resolve ids through the character list and refresh slots
 * found by their index. Main-member and equipment changes and restore also recompute the party
 * totals through updateTeamData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.Struct;

namespace TeamEdit{
/// <summary>
/// 1パーティの編成(メイン5人とサポート3人の枠、パーティのパラメータ)
/// 編集中のデータと保存済みのデータを持ち、変更があるか比べ、保存・元に戻す
/// </summary>
public class TeamItem : MonoBehaviour
{
    [SerializeField]
    UIGrid                      main_member_container_      = null;

    [SerializeField]
    UIGrid                      support_member_container_   = null;

    [SerializeField]
    TeamParameter               team_parameter_             = null;

    /// <summary>
    /// Working party that edits change in place; it is the object passed to setTeamData, not a copy
    /// of it.
    /// </summary>
    PartyData                   local_team_data_            = null;

    /// <summary>
    /// Snapshot kept apart from the working data by copy, so edits never reach it until
    /// updateMasterTeamData runs.
    /// </summary>
    PartyData                   master_team_data_           = null;

    List<MemberItem>            main_member_list_           = new List<MemberItem>();

    List<MemberItem>            support_member_list_        = new List<MemberItem>();

    /// <summary>
    /// Owned characters, used to turn ids into Character objects and to compute party totals.
    /// </summary>
    List<Character>             character_list_             = null;

    /// <summary>
    /// Passed to TeamEditUtility.convertParty when totals are computed.
    /// </summary>
    int                         team_edit_type_             = 0;

    /// <summary>
    /// Optional; receives the team name after a revert so the owner can show it again.
    /// </summary>
    Action<string>              revert_name_event_          = null;

    //編集中のパーティ情報
    public PartyData local_team_data
    {
        get { return local_team_data_; }
    }

    //メインメンバーの枠
    public List<MemberItem> main_member_list
    {
        get { return main_member_list_; }
    }

    //衣装全リスト
    public List<CostumeListData> costume_all_list { get; set; }

    public void setTeamEditType(int in_type)
    {
        team_edit_type_ = in_type;
    }

    /// <summary>
    /// パーティ情報(編集用と保存済みの控え)
    /// </summary>
    public void setTeamData(PartyData in_data)
    {
        // The working data is kept by reference while the snapshot is a deep copy, so
        // equalTeamData is true right after this call.
        local_team_data_ = in_data;
        master_team_data_ = copy(in_data);
    }

    public void setCharacterList(List<Character> in_character_list)
    {
        character_list_ = in_character_list;
    }

    public void setRevertNameEvent(Action<string> in_event)
    {
        revert_name_event_ = in_event;
    }

    public void addMainMemberItem(MemberItem in_item, Vector3 in_scale)
    {
        main_member_container_.AddChild(in_item.transform);
        in_item.transform.localScale = in_scale;
        main_member_list_.Add(in_item);
    }

    public void addSupportMemberItem(MemberItem in_item, Vector3 in_scale)
    {
        support_member_container_.AddChild(in_item.transform);
        in_item.transform.localScale = in_scale;
        support_member_list_.Add(in_item);
    }

    /// <summary>
    /// Only forgets the slot references; their GameObjects stay where they are under the grid.
    /// </summary>
    public void deleteMainMemberItem()
    {
        main_member_list_.Clear();
    }

    public void deleteSupportMemberItem()
    {
        support_member_list_.Clear();
    }

    /// <summary>
    /// パーティのパラメータを表示し直す
    /// </summary>
    public void updateTeamData()
    {
        // Totals come from the working data converted to a Party. The third shown value is attack
        // plus defence as text, so 1200 and 800 give "2000".
        Party party = TeamEditUtility.convertParty(local_team_data_, 0, team_edit_type_);
        int atk = PartyCalculation.TotalAttack(party, character_list_);
        int hp = PartyCalculation.TotalDefence(party, character_list_);
        team_parameter_.setTeamData(atk, hp, (atk + hp).ToString());
    }

    /// <summary>
    /// 保存済みのデータと同じか
    /// </summary>
    public bool equalTeamData()
    {
        // Compares values, not references: first the name, then each main entry's character,
        // weapon, costume and skill flag, then each support id. The first difference returns
        // false.
        if (local_team_data_.team_name_ != master_team_data_.team_name_) return false;
        for (int i = 0; i < local_team_data_.main_team_.Length; i++)
        {
            PartyData.MainTeam a = local_team_data_.main_team_[i];
            PartyData.MainTeam b = master_team_data_.main_team_[i];
            if (a.character_id_ != b.character_id_ || a.weapon_id_ != b.weapon_id_ || a.costume_id_ != b.costume_id_ || a.skill_flag_ != b.skill_flag_) return false;
        }
        for (int i = 0; i < local_team_data_.support_team_.Length; i++)
        {
            if (local_team_data_.support_team_[i].support_character_id_ != master_team_data_.support_team_[i].support_character_id_) return false;
        }
        return true;
    }

    /// <summary>
    /// 保存したので、今のデータを保存済みとする
    /// </summary>
    public void updateMasterTeamData()
    {
        // A fresh copy, so further edits to the working data do not change the new snapshot.
        master_team_data_ = copy(local_team_data_);
    }

    /// <summary>
    /// 編集を捨てて保存済みのデータに戻す
    /// </summary>
    public void _revertTeamData()
    {
        // restore stores the given entry objects into the working arrays. Passing a copy keeps
        // later in-place edits from reaching the snapshot through those shared objects.
        restore(copy(master_team_data_));
        // The name is sent after restore, so the owner sees the restored name.
        if (revert_name_event_ != null) revert_name_event_(local_team_data_.team_name_);
    }

    /// <summary>
    /// 他の画面から戻ったときの復元(編成と、装備を変えたキャラクター)
    /// </summary>
    public void restrationTeamData(PartyData in_data, PartyData.MainTeam in_character)
    {
        // The given party's entries become the working entries by reference. Each main slot that
        // holds the returned character then receives that character's weapon and costume, which
        // also recomputes the totals.
        restore(in_data);
        for (int i = 0; i < local_team_data_.main_team_.Length; i++)
        {
            if (local_team_data_.main_team_[i].character_id_ == in_character.character_id_)
            {
                changeEquipData(i, in_character);
            }
        }
    }

    /// <summary>
    /// 流星闘技の使用を編集中のデータへ
    /// </summary>
    public void updateMeteoArtsFlg()
    {
        foreach (MemberItem item in main_member_list_)
        {
            // Slots are matched to entries by their index property, not by their position in the
            // list.
            local_team_data_.main_team_[item.index].skill_flag_ = item.meteo_arts_flag;
        }
    }

    /// <summary>
    /// メインメンバーの入れ替え(装備はそのキャラクターの装備中のもの)
    /// </summary>
    public void changeMainMemberData(int in_index, Character in_character)
    {
        // data is the slot's entry object itself, so assignments below change the working party
        // directly.
        PartyData.MainTeam data = local_team_data_.main_team_[in_index];
        //ほかの枠にいるキャラクターなら、その枠と入れ替える
        for (int i = 0; i < local_team_data_.main_team_.Length; i++)
        {
            // If the chosen character already sits in another slot, that slot takes this slot's
            // previous character, weapon, costume and skill flag, so the character is not left in
            // two slots. For example, putting character 7 into slot 0 while slot 2 holds 7 and
            // slot 0 holds 3 moves 3 and its gear into slot 2.
            PartyData.MainTeam other = local_team_data_.main_team_[i];
            if (i == in_index || other.character_id_ != in_character.characterId) continue;
            // Looked up before the target entry is overwritten below; if it is not found, the
            // other slot's data still changes but its display is not refreshed.
            Character current = character_list_.Find(p => p.characterId == data.character_id_);
            other.character_id_ = data.character_id_;
            other.weapon_id_ = data.weapon_id_;
            other.costume_id_ = data.costume_id_;
            other.skill_flag_ = data.skill_flag_;
            MemberItem other_item = main_member_list_.Find(p => p.index == i);
            if (other_item != null && current != null) other_item.updateMemberData(other, current);
        }
        // The incoming character brings its currently equipped weapon and costume, while
        // skill_flag_ keeps the slot's previous value.
        data.character_id_ = in_character.characterId;
        data.weapon_id_ = in_character.equipWeaponId;
        data.costume_id_ = in_character.equipCostumeId;
        MemberItem item = main_member_list_.Find(p => p.index == in_index);
        if (item != null) item.updateMemberData(data, in_character);
        updateTeamData();
    }

    /// <summary>
    /// サポートメンバーの入れ替え
    /// </summary>
    public void changeSupportMemberData(int in_index, Character in_character)
    {
        // A null character clears the slot to id 0 and shows it empty with an empty support list;
        // otherwise the slot gets the support data built from that character and the owned list.
        local_team_data_.support_team_[in_index].support_character_id_ = in_character == null ? 0 : in_character.characterId;
        MemberItem item = support_member_list_.Find(p => p.index == in_index);
        if (item != null) item.updateSupportMemberData(in_character, local_team_data_, in_character == null
            ? new List<SupportCharacterData>() : SupportCharacterDataCreator.getSupportCharacterDataList(in_character, character_list_));
    }

    /// <summary>
    /// メンバーの装備の変更
    /// </summary>
    public void changeEquipData(int in_index, PartyData.MainTeam in_data)
    {
        // Only weapon and costume change; the character and skill flag of the entry stay as they
        // were.
        PartyData.MainTeam data = local_team_data_.main_team_[in_index];
        data.weapon_id_ = in_data.weapon_id_;
        data.costume_id_ = in_data.costume_id_;
        MemberItem item = main_member_list_.Find(p => p.index == in_index);
        // No character is passed, so the slot keeps showing its current character with the new
        // gear.
        if (item != null) item.updateMemberData(data);
        updateTeamData();
    }

    /// <summary>
    /// メインとサポートのどちらの枠を見せるか
    /// </summary>
    public void changeTeamSeparate(bool in_main)
    {
        main_member_container_.gameObject.SetActive(in_main);
        support_member_container_.gameObject.SetActive(!in_main);
    }

    void restore(PartyData in_data)
    {
        // Main entries are taken over by reference. A slot whose entry has character id 0 keeps
        // its old display but still gets the skill flag.
        for (int i = 0; i < local_team_data_.main_team_.Length; i++)
        {
            local_team_data_.main_team_[i] = in_data.main_team_[i];
            MemberItem item = main_member_list_.Find(p => p.index == i);
            if (item != null && in_data.main_team_[i].character_id_ != 0) item.updateMemberData(in_data.main_team_[i], character_list_.Find(p => p.characterId == in_data.main_team_[i].character_id_));
            if (item != null) item.meteo_arts_flag = in_data.main_team_[i].skill_flag_;
        }
        for (int i = 0; i < local_team_data_.support_team_.Length; i++)
        {
            // Support entries are taken over, then changeSupportMemberData writes the id back and
            // refreshes the slot. An id missing from the character list is treated as empty and
            // written back as 0.
            local_team_data_.support_team_[i] = in_data.support_team_[i];
            int support_id = in_data.support_team_[i].support_character_id_;
            changeSupportMemberData(i, support_id == 0 ? null : character_list_.Find(p => p.characterId == support_id));
        }
        local_team_data_.team_name_ = in_data.team_name_;
        // Totals are recomputed once after all entries and the name are in place.
        updateTeamData();
    }

    /// <summary>
    /// Builds new MainTeam and SupportTeam objects, so the result shares no entry with in_data. The
    /// array sizes come from the new PartyData, and in_data is read at the same indices.
    /// </summary>
    static PartyData copy(PartyData in_data)
    {
        PartyData data = new PartyData();
        data.team_name_ = in_data.team_name_;
        for (int i = 0; i < data.main_team_.Length; i++)
        {
            PartyData.MainTeam src = in_data.main_team_[i];
            data.main_team_[i] = new PartyData.MainTeam();
            data.main_team_[i].character_id_ = src.character_id_;
            data.main_team_[i].skill_flag_ = src.skill_flag_;
            data.main_team_[i].weapon_id_ = src.weapon_id_;
            data.main_team_[i].costume_id_ = src.costume_id_;
        }
        for (int i = 0; i < data.support_team_.Length; i++)
        {
            data.support_team_[i] = new PartyData.SupportTeam();
            data.support_team_[i].support_character_id_ = in_data.support_team_[i].support_character_id_;
        }
        return data;
    }
}
}
