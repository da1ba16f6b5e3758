/*
 * Shows a side panel describing one weapon or costume. It turns on the matching parameter group,
 * sets the icon, name, level and stat labels and two skill lines. Stats are computed here from
 * master data as base plus level times growth, with 100 used when the master entry is null.
 * openWindow stores a callback, routes the Android back key to closeWindow and plays the open
 * tweens; closeWindow undoes that.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TeamEdit.EquipMenu
{
  /// <summary>
  /// アイテムウィンドウサイドビューの説明
  /// </summary>
  public class EquipItemDescriptionWindow : MonoBehaviour
  {
    [SerializeField]
    private GameObject weapon_param_;

    [SerializeField]
    private GameObject costume_param_;

    [SerializeField]
    private UILabel name_;

    [SerializeField]
    private UILabel lv_;

    [SerializeField]
    private UILabel atk_;

    [SerializeField]
    private UILabel def_;

    [SerializeField]
    private UILabel agi_;

    [SerializeField]
    private Common.ItemIcon item_icon_;

    [SerializeField]
    private List<UILabel> arts_list_;

    [SerializeField]
    private LeanTweenScale tween_;

    [SerializeField]
    private TweenAlpha background_;

    /// <summary>
    /// Set by openWindow and run by closeWindow, whether the window is closed by a button or the
    /// back key.
    /// </summary>
    private System.Action end_callback_;

    /// <summary>
    /// Finds the owned weapon in in_data.weaponList by id and stops at the first match. Its
    /// evolution goes to the icon, and its name and skills come from the master weapon table.
    /// </summary>
    public void setWeaponParameter(int in_weapon_id,
                                   WebClient.Struct.Character in_data)
    {
      weapon_param_.SetActive(true);
      costume_param_.SetActive(false);

      WebClient.Struct.WeaponInfo item_weapon = null;
      foreach(var weapon in in_data.weaponList) {
        if(weapon.id == in_weapon_id) {
          item_weapon = weapon;
          break;
        }
      }

      // 装備武器
      item_icon_.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, in_weapon_id, 0, item_weapon.evolution, 0, 0);

      // スキル情報取得
      MasterCharacterWeaponsData weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[item_weapon.id];
      // Attack = baseAttackPoint + level × upAttackPoint; for example base 50, up 5 and level 10
      // give 100.
      atk_.text = _setWeaponAtk(item_weapon.id, item_weapon.level).ToString();
      lv_.text = "Lv."+item_weapon.level.ToString();
      name_.text = weapon_data.weaponName;

      // The helper always returns two lines, so arts_list_ needs at least two labels.
      List<string> text_list = _setWeaponArtsText(item_weapon);
      for (int i = 0; i < text_list.Count; i ++) {
        arts_list_[i].text = text_list[i];
      }
    }

    /// <summary>
    /// 衣装説明
    /// </summary>
    /// <param name="in_costume_id"></param>
    public void setCostumeParameter(int in_costume_id,
                                    WebClient.Struct.Character in_data,
                                    List<WebClient.Struct.CostumeListData> in_costume_all_list)
    {
      // The icon's evolution comes from the full costume list, not from in_data. When that list is
      // null or has no matching costumeId, the icon uses evolution 0.
      weapon_param_.SetActive(false);
      costume_param_.SetActive(true);

      int ev_num = 0;
      if(in_costume_all_list != null) {
        WebClient.Struct.CostumeListData costume = in_costume_all_list.Find((WebClient.Struct.CostumeListData tmp) => { return tmp.costumeData.costumeId == in_costume_id; });
        if(costume != null) {
          ev_num = costume.costumeData.evolution;
        }
      }

      //  衣装
      item_icon_.chanageIcon(Common.ItemIcon.ItemCategory.Costume, in_costume_id, 0, ev_num, 0, 0);

      //  装備衣装
      WebClient.Struct.CostumeInfo costume_data = null;
      // No break here, so with duplicate ids the last match wins.
      foreach(var costume in in_data.costumeList) {
        if(costume.id == in_costume_id) {
          costume_data = costume;
        }
      }

      // スキル情報取得
      MasterCharacterCostumeData item_data = GameSystem.instance.master_data_service.masterCharacterCostumes[costume_data.id];
      // Defence and agility follow the same base-plus-growth rule as attack, for example
      // baseEndurancePoint 40 + level 4 × upEndurancePoint 5 = 60.
      def_.text = _setCostumeDef(costume_data.id, costume_data.level).ToString();
      agi_.text = _setCostumeAgi(costume_data.id, costume_data.level).ToString();
      lv_.text = "Lv."+costume_data.level.ToString();
      name_.text = item_data.costumeName;

      List<string> text_list = _setCostumeArtsText(costume_data);
      for (int i = 0; i < text_list.Count; i ++) {
        arts_list_[i].text = text_list[i];
      }
    }

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void openWindow(System.Action in_end_callback)
    {
      end_callback_ = in_end_callback;
      // While the window is open, the back key closes it.
      GameSystem.instance.android_backkey.SetEvent(closeWindow);
      tween_.play(null);
      background_.PlayForward();
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    public void closeWindow()
    {
      // The back-key handler is cleared before the callback runs, so the callback may register its
      // own.
      GameSystem.instance.android_backkey.Reset();
      // The callback fires as the closing tweens start, not when they finish, because reversePlay
      // gets no completion action.
      if (end_callback_ != null) {
        end_callback_();
      }
      tween_.reversePlay(null);
      background_.PlayReverse();
    }

    /// <summary>
    /// Builds two lines, one from skillId1 with skillLv1 and one from skillId2 with skillLv2, using
    /// the master weapon entry.
    /// </summary>
    private List<string> _setWeaponArtsText(WebClient.Struct.WeaponInfo in_weapon_info)
    {
      List<string> skill_text_list = new List<string>();
      MasterCharacterWeaponsData weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_info.id];

      skill_text_list.Add(_getSkill(weapon_data.skillId1, in_weapon_info.skillLv1));
      skill_text_list.Add(_getSkill(weapon_data.skillId2, in_weapon_info.skillLv2));

      return skill_text_list;
    }

    private List<string> _setCostumeArtsText(WebClient.Struct.CostumeInfo in_costume_info)
    {
      List<string> skill_text_list = new List<string>();
      MasterCharacterCostumeData costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_info.id];

      skill_text_list.Add(_getSkill(costume_data.skillId1, in_costume_info.skillLv1));
      skill_text_list.Add(_getSkill(costume_data.skillId2, in_costume_info.skillLv2));

      return skill_text_list;
    }

    private int _setWeaponAtk(int in_weapon_id,
                              int in_weapon_lv)
    {
      var value = 0;

      MasterCharacterWeaponsData weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_id];
      // A missing master entry is logged and gives 100 instead of a computed value.
      if (weapon_data == null) {
        Debug.Log("NO Master Data Id: " + in_weapon_id);
        value = 100;
      } else {
        value = weapon_data.baseAttackPoint + (in_weapon_lv * weapon_data.upAttackPoint);
      }

      return value;
    }

    private int _setCostumeDef(int in_costume_id,
                               int in_costume_lv)
    {
      var value = 0;

      MasterCharacterCostumeData costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
      if (costume_data == null) {
        Debug.Log("NO Master Data Id: " + in_costume_id);
        value = 100;
      } else {
        value = costume_data.baseEndurancePoint + (in_costume_lv * costume_data.upEndurancePoint);
      }
      return value;
    }

    private int _setCostumeAgi(int in_costume_id,
                               int in_costume_lv)
    {
      var value = 0;

      MasterCharacterCostumeData costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
      if (costume_data == null) {
        Debug.Log("NO Master Data Id: " + in_costume_id);
        value = 100;
      } else {
        value = costume_data.baseAgilityPoint + (in_costume_lv * costume_data.upAgilityPoint);
      }
      return value;
    }

    /// <summary>
    /// Returns "name Lv.n", a newline and the description for a positive id with a master entry. It
    /// returns the fallback label when the id is 0 or less, or when no master entry exists.
    /// </summary>
    private string _getSkill(int in_skill_id,
                             int in_skill_lv)
    {
      string text = string.Empty;

      if (in_skill_id > 0) {
        MasterSkillData skill = GameSystem.instance.master_data_service.masterSkills[in_skill_id];
        if (skill != null) {
          text = skill.skillName + " Lv." + in_skill_lv + "\n" + skill.description;
        } else {
          text = "なし";
        }
      } else {
        // スキル設定してない
        text = "なし";
      }

      return text;
    }
  }
}
