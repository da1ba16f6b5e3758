/*
 * Runs one slot of a party on the team edit screen. A main slot shows a character's attack,
 * defence and agility and turns on the equip and meteo-arts buttons. A support slot hides both
 * buttons and shows the cheering character and its effect. The owner calls setMemberData or
 * setSupportMemberData to wire the tap, equip and long-press callbacks, then calls
 * updateMemberData or updateSupportMemberData when the slot's contents change. Those callbacks
 * read index_ and character_ when they fire, not when they are wired, so later updates take effect
 * without rewiring.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.Struct;

namespace TeamEdit{
/// <summary>
/// 編成の1メンバー枠(メインはキャラクター・装備・流星闘技、サポートは応援)
/// 枠を押すとキャラクターの入れ替え、装備を押すと装備の変更、長押しでキャラクターの詳細
/// </summary>
public class MemberItem : MonoBehaviour
{
    [SerializeField]
    MemberDetial                detail_             = null;

    [SerializeField]
    UILabel                     name_               = null;

    [SerializeField]
    UILabel                     level_              = null;

    [SerializeField]
    UIButton                    equip_button_       = null;

    [SerializeField]
    MeteoArtsUseChangeButton    meteo_arts_button_  = null;

    [SerializeField]
    LongTap                     long_tap_           = null;

    /// <summary>
    /// Slot position handed back to the tap and equip callbacks; main and support slots are
    /// numbered separately.
    /// </summary>
    int                         index_              = 0;

    /// <summary>
    /// Character currently shown; null for an empty support slot, and read by the long-press
    /// callback at the moment it fires.
    /// </summary>
    Character                   character_          = null;

    /// <summary>
    /// Main-slot entry last displayed; set to null for support slots, so getMemberData returns null
    /// there.
    /// </summary>
    PartyData.MainTeam          member_data_        = null;

    /// <summary>
    /// Source for costume levels; may be null, in which case every costume level falls back to 1.
    /// </summary>
    List<CostumeListData>       costume_all_list_   = null;

    /// <summary>
    /// 枠の番号(メインは0-4、サポートは0-2)
    /// </summary>
    public int index
    {
        get { return index_; }
    }

    /// <summary>
    /// 流星闘技を使うか(メイン)
    /// </summary>
    public int meteo_arts_flag
    {
        // The flag lives on the button, not in member_data_, so toggling it does not touch the
        // party data until TeamItem.updateMeteoArtsFlg copies it back.
        get { return meteo_arts_button_.is_use_meteo_arts; }
        set { meteo_arts_button_.is_use_meteo_arts = value; }
    }

    /// <summary>
    /// メインメンバーの設定
    /// </summary>
    public void setMemberData(int in_index, Character in_character, PartyData.MainTeam in_data,
        Action<int> in_chara_event, Action<int, Character> in_equip_event, Action<Character, Action> in_info_event,
        List<CostumeListData> in_costume_all_list)
    {
        index_ = in_index;
        character_ = in_character;
        member_data_ = in_data;
        costume_all_list_ = in_costume_all_list;
        equip_button_.gameObject.SetActive(true);
        meteo_arts_button_.gameObject.SetActive(true);
        // The button starts from the saved flag of this entry.
        meteo_arts_button_.is_use_meteo_arts = in_data.skill_flag_;
        updateMemberData(in_data);
        // EventDelegate.Set replaces any handler set earlier, so calling setup again on a reused
        // slot does not stack callbacks.
        EventDelegate.Set(detail_.trigger.onClick, () => in_chara_event(index_));
        EventDelegate.Set(equip_button_.onClick, () => in_equip_event(index_, character_));
        // The main slot's long press always has a character, and it passes null as the second
        // argument.
        long_tap_.SetActionHoldPress(() => in_info_event(character_, null));
    }

    /// <summary>
    /// サポートメンバーの設定(応援するキャラクターとその効果)
    /// </summary>
    public void setSupportMemberData(int in_index, Character in_character, PartyData in_party,
        List<SupportCharacterData> in_support_list, Action<int> in_chara_event, Action<Character, Action> in_info_event)
    {
        index_ = in_index;
        member_data_ = null;
        equip_button_.gameObject.SetActive(false);
        meteo_arts_button_.gameObject.SetActive(false);
        updateSupportMemberData(in_character, in_party, in_support_list);
        EventDelegate.Set(detail_.trigger.onClick, () => in_chara_event(index_));
        long_tap_.SetActionHoldPress(() =>
        {
            // An empty support slot has no character, so a long press does nothing there.
            if (character_ != null) in_info_event(character_, null);
        });
    }

    /// <summary>
    /// 応援するキャラクターの変更を表示する
    /// </summary>
    public void updateSupportMemberData(Character in_character, PartyData in_party, List<SupportCharacterData> in_support_list)
    {
        character_ = in_character;
        if (in_character == null)
        {
            // No supporter: name and level are blanked and the detail view shows the no-support
            // state.
            name_.text = string.Empty;
            level_.text = string.Empty;
            detail_.setNoSupport();
        }
        else
        {
            setName(in_character);
            // Only entries flagged is_support add their support_chara_id_ to the ids sent to the
            // cheer display; an empty list gives an empty array.
            detail_.setCheerInfo(in_party, in_support_list.FindAll(p => p.is_support).ConvertAll(p => p.support_chara_id_).ToArray());
        }
    }

    /// <summary>
    /// メンバー・装備の変更を表示する
    /// </summary>
    public void updateMemberData(PartyData.MainTeam in_data, Character in_character = null)
    {
        // Without a character argument, the stored character_ is reused. The call from
        // setMemberData relies on character_ having been assigned just before it.
        if (in_character != null)
        {
            character_ = in_character;
        }
        member_data_ = in_data;
        setName(character_);
        // Weapon level defaults to 1 and is taken from the character's own weapon whose id matches
        // the entry; if several match, the last wins. For example, weapon_id_ 12 with a list entry
        // of id 12 at level 5 gives 5, and no match gives 1.
        int weapon_lv = 1;
        foreach (WeaponInfo weapon in character_.weaponList)
        {
            if (weapon.id == in_data.weapon_id_) weapon_lv = weapon.level;
        }
        int costume_lv = 1;
        // The costume level is looked up by costume id in the shared list; a missing list or no
        // match leaves it at 1.
        CostumeListData costume = costume_all_list_ == null ? null : costume_all_list_.Find(p => p.costumeData.costumeId == in_data.costume_id_);
        if (costume != null)
        {
            costume_lv = costume.costumeData.costumeLevel;
        }
        // Attack uses the weapon and its level; defence and agility use the costume and its level,
        // each combined with the character id and character level.
        detail_.setMemberParameter(
            PartyCalculation.CharacterAttack(in_data.character_id_, character_.level, in_data.weapon_id_, weapon_lv),
            PartyCalculation.CharacterDefence(in_data.character_id_, character_.level, in_data.costume_id_, costume_lv),
            PartyCalculation.CharacterAgility(in_data.character_id_, character_.level, in_data.costume_id_, costume_lv),
            in_data, character_, costume_all_list_);
    }

    public PartyData.MainTeam getMemberData()
    {
        return member_data_;
    }

    void setName(Character in_character)
    {
        // The first name comes from the master character table, keyed by characterId.
        name_.text = GameSystem.instance.master_data_service.masterCharacters[in_character.characterId].characterFirstName;
        level_.text = "Lv." + in_character.level;
    }
}
}
