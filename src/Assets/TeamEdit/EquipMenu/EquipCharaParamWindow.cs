/*
 * Fills a character status panel from master character data and the server's Character record.
 * setCharacterParameter does a full refresh: level and name, attack, defence and agility, and up
 * to three arts-skill lines. The two preview methods only recolour and mark the stats that a
 * weapon or costume swap would change. All three pick the stat level the same way and pass it to
 * PartyCalculation, with the weapon driving attack and the costume driving defence and agility.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TeamEdit.EquipMenu
{
  /// <summary>
  /// キャラパラメーター表示
  /// </summary>
  public class EquipCharaParamWindow : MonoBehaviour
  {
    /// <summary>
    /// The character with this id takes its stat level, level label and displayed name from the
    /// user data instead of from in_data.
    /// </summary>
    private const int CHARACTER_ID_DX = 25;

    [SerializeField]
    private UILabel chara_name_;

    [SerializeField]
    private UILabel lv_;

    [SerializeField]
    private UILabel atk_;

    [SerializeField]
    private UILabel hp_;

    [SerializeField]
    private UILabel spd_;

    [SerializeField]
    private List<UILabel> arts_list_;

    /// <summary>
    /// Colour for a previewed stat that rises; it is paired with the ▲ suffix.
    /// </summary>
    [SerializeField]
    private Color plus_color_ = Color.magenta;

    /// <summary>
    /// Colour for a previewed stat that falls; it is paired with the ▼ suffix.
    /// </summary>
    [SerializeField]
    private Color minus_color_ = Color.cyan;

    /// <summary>
    /// Colour for an unchanged preview value and for every stat after a full refresh.
    /// </summary>
    [SerializeField]
    private Color default_color_ = Color.black;

    /// <summary>
    /// キャラクリ・親愛ステータスウィンドウ
    /// </summary>
    public void setCharacterParameter(int in_character_id, int in_weapon_id, int in_costume_id, WebClient.Struct.Character in_data)
    {
      // Master record keyed by character id; here it only supplies the first name shown for
      // ordinary characters.
      MasterCharacterData char_data = GameSystem.instance.master_data_service.masterCharacters[in_character_id];

      WebClient.Struct.WeaponInfo weapon_data = null;
      WebClient.Struct.CostumeInfo costume_data = null;
      // A linear scan with no break, so with duplicate ids the last match wins; the variable stays
      // null when nothing matches.
      foreach(var weapon in in_data.weaponList) {
        if(weapon.id == in_weapon_id) {
          weapon_data = weapon;
        }
      }

      foreach(var costume in in_data.costumeList) {
        if(costume.id == in_costume_id) {
          costume_data = costume;
        }
      }
     
      //---------------------------
      //  ステータス表示
      //---------------------------
      int lv = 0;
      // Level used by the stat formulas, for example userLevel 30 for the user's character, or
      // in_data.level 5 for any other.
      if(in_character_id == CHARACTER_ID_DX) {
        lv = GameSystem.instance.user_parameter_.user_data_.userLevel;
      } else {
        lv = in_data.level;
      }

      // Colours are reset first so that marks left by an earlier preview do not survive a full
      // refresh.
      atk_.color = default_color_;
      hp_.color  = default_color_;
      spd_.color = default_color_;
      // Attack uses the weapon's id and level; defence and agility use the costume's id and level.
      atk_.text = PartyCalculation.CharacterAttack( in_character_id, lv, weapon_data.id, weapon_data.level ).ToString();
      hp_.text  = PartyCalculation.CharacterDefence(in_character_id, lv, costume_data.id, costume_data.level).ToString();
      spd_.text = PartyCalculation.CharacterAgility(in_character_id, lv, costume_data.id, costume_data.level).ToString();

      //  Lv
      if(in_character_id == CHARACTER_ID_DX) {
        lv_.text = "Lv." + GameSystem.instance.user_parameter_.user_data_.userLevel.ToString();
        chara_name_.text = GameSystem.instance.user_parameter_.user_data_.userName;
      } else {
        lv_.text = "親愛Lv." + in_data.level;
        chara_name_.text = char_data.characterFirstName;
      }

      // This is the same master record as char_data; it is read here for the three arts skill ids.
      MasterCharacterData tmp = GameSystem.instance.master_data_service.masterCharacters[in_character_id];

      //  ArtsMoveSlot1
      for(int i = 0; i < arts_list_.Count; i ++) {

        MasterSkillData skill = null;
        // Fallback text, kept when the slot has no skill id (0 or less) or the learned level is 0.
        string s = "なし";
        int level = 0;
        switch (i)
        {
        case 0:
          if(tmp.pArtsParsonalSkillId > 0)
          {
            skill = GameSystem.instance.master_data_service.masterSkills[tmp.pArtsParsonalSkillId];
            level = in_data.pArtsParsonalLevel;
          }
          break;
        case 1:
          if(tmp.pArtsWreinforceSkillId > 0)
          {
            skill = GameSystem.instance.master_data_service.masterSkills[tmp.pArtsWreinforceSkillId];
            level = in_data.pArtsWreinforceLevel;
          }
          break;
        case 2:
          if(tmp.pArtsCreinforceSkillId > 0)
          {
            skill = GameSystem.instance.master_data_service.masterSkills[tmp.pArtsCreinforceSkillId];
            level = in_data.pArtsCreinforceLevel;
          }
          break;
        }
        // Both checks matter. A skill assigned in master data but at level 0 still shows the
        // fallback; at level 3 it shows "name Lv.3".
        if(skill != null && level > 0)
        {
          s = skill.skillName + " Lv." + level;
        }
        arts_list_[i].text = s;
      }
    }

    /// <summary>
    /// 武器変更のプレビュー
    /// </summary>
    public void previewCharacterWeaponParameter(int in_character_id, int in_before_weapon_id, int in_after_weapon_id,WebClient.Struct.Character in_data)
    {
      //  必要なデータ取得
      WebClient.Struct.WeaponInfo before_data = null;
      WebClient.Struct.WeaponInfo after_data = null;
      // One pass fills both entries. If the before and after ids are equal, both point to the same
      // entry and the preview shows the value in the default colour.
      foreach (var item in in_data.weaponList) {
        if (item.id == in_before_weapon_id) {
          before_data = item;
        }

        if (item.id == in_after_weapon_id) {
          after_data = item;
        }
      }

      // Returning here leaves the attack label exactly as it was.
      if(before_data == null || after_data == null) {
        Debug.LogError("比較する武器がない");
        return;
      }

      int lv = 0;
      if(in_character_id == CHARACTER_ID_DX) {
        lv = GameSystem.instance.user_parameter_.user_data_.userLevel;
      } else {
        lv = in_data.level;
      }

      int before_atk = PartyCalculation.CharacterAttack( in_character_id, lv, before_data.id, before_data.level );
      int atk        = PartyCalculation.CharacterAttack( in_character_id, lv, after_data.id, after_data.level );

      //  ステータスプレビューの更新
      if (before_atk < atk) {
        atk_.color = plus_color_;
        atk_.text = atk.ToString() + "▲";
      } else if (before_atk > atk) {
        atk_.color = minus_color_;
        atk_.text = atk.ToString() + "▼";
      } else {
        atk_.color = default_color_;
        atk_.text = atk.ToString();
      }
    }

    /// <summary>
    /// 衣装変更のプレビュー
    /// </summary>
    public void previewCharacterCostumeParameter(int in_character_id, int in_before_costume_id, int in_after_costume_id, WebClient.Struct.Character in_data)
    {
      //  必要なデータ取得
      WebClient.Struct.CostumeInfo before_data = null;
      WebClient.Struct.CostumeInfo after_data = null;
      // A single scan like the weapon preview's; with no break, the last match per id wins.
      foreach (var item in in_data.costumeList) {
        if (item.id == in_before_costume_id) {
          before_data = item;
        }

        if (item.id == in_after_costume_id) {
          after_data = item;
        }
      }

      // Returning here leaves both the defence and agility labels untouched.
      if(before_data == null || after_data == null) {
        Debug.LogError("比較する衣装がない");
        return;
      }

      //　キャラクリ（ユーザー）の場合
      int lv = 0;
      if(in_character_id == CHARACTER_ID_DX) {
        lv = GameSystem.instance.user_parameter_.user_data_.userLevel;
      } else {
        lv = in_data.level;
      }

      // Defence and agility are compared separately, so one can rise while the other falls.
      int before_def = PartyCalculation.CharacterDefence(in_character_id, lv, before_data.id, before_data.level);
      int def        = PartyCalculation.CharacterDefence(in_character_id, lv, after_data.id, after_data.level);

      //  ステータスプレビューの更新
      if(before_def < def) {
        hp_.color = plus_color_;
        hp_.text = def.ToString() + "▲";
      } else if (before_def > def) {
        hp_.color = minus_color_;
        hp_.text = def.ToString() + "▼";
      } else {
        hp_.color = default_color_;
        hp_.text = def.ToString();
      }

      int before_agi = PartyCalculation.CharacterAgility(in_character_id, lv, before_data.id, before_data.level);
      int agi        = PartyCalculation.CharacterAgility(in_character_id, lv, after_data.id, after_data.level);

      //  ステータスプレビューの更新
      if (before_agi < agi) {
        spd_.color = plus_color_;
        spd_.text = agi.ToString() + "▲";
      } else if (before_agi > agi) {
        spd_.color = minus_color_;
        spd_.text = agi.ToString() + "▼";
      } else {
        spd_.color = default_color_;
        spd_.text = agi.ToString();
      }
    }
  }
}
