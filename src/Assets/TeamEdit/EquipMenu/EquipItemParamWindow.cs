/*
 * Fills the equipment detail panel for one character's weapon or costume. The set methods show a
 * single item. The preview methods show the item after a swap and tint each stat and skill line
 * against the item before it. Every method finds the item by id in the character's own list to get
 * its level and skill levels, then reads the name, stat growth and skill ids from the game's
 * master data. Stats come from the atk/def/agi helpers as base plus level times growth, and skill
 * lines come from _getSkill, whose placeholder text for an empty slot drives the preview
 * colouring. The weapon set method switches to the weapon sub-window, the costume set method to
 * the costume one, and the preview methods leave that choice as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;


namespace TeamEdit.EquipMenu
{
/// <summary>
/// The lv_, name_ and arts_list_ labels are shared by the weapon and costume modes, so whichever
/// method ran last decides what they show.
/// </summary>
public class EquipItemParamWindow : MonoBehaviour
{
	[SerializeField]
	private GameObject		weapon_window_;
	[SerializeField]
	private GameObject		costume_window_;

	[SerializeField]
	private UILabel			name_;
	[SerializeField]
	private UILabel			lv_;

	[SerializeField]
	private UILabel			atk_;
	[SerializeField]
	private UILabel			def_;
	[SerializeField]
	private UILabel			agi_;

	/// <summary>
	/// One label per skill line. The arts helpers always return two entries, so at least two labels
	/// must be assigned here for the fill loops to stay in range.
	/// </summary>
	[SerializeField]
	private List<UILabel>	arts_list_;

    /// <summary>
    /// Used for a value that rises in a preview, with a ▲ suffix on stats. minus_color_ goes with
    /// ▼, and default_color_ marks no change or a plain display.
    /// </summary>
    [SerializeField]
    private Color plus_color_ = Color.magenta;
    [SerializeField]
    private Color minus_color_ = Color.cyan;
    [SerializeField]
    private Color default_color_ = Color.black;

    /// <summary>
    /// Shows one weapon without comparison. It resets every label it touches to default_color_,
    /// which clears any tint a previous preview left.
    /// </summary>
    public void setWeaponParameter(int in_weapon_id, Character in_data)
    {
		weapon_window_.SetActive(true);
		costume_window_.SetActive(false);

		WeaponInfo target_weapon_info = null;
		// There is no break, so if the id appears twice the last match wins. in_weapon_id must be
		// in weaponList, because target_weapon_info is dereferenced right after the loop.
		foreach(WeaponInfo info in in_data.weaponList)
		{
			if(info.id == in_weapon_id)
			{
				target_weapon_info = info;
			}
		}
		MasterCharacterWeaponsData master_data = GameSystem.instance.master_data_service.masterCharacterWeapons[target_weapon_info.id];
		
		atk_.color = default_color_;
		atk_.text = _setWeaponAtk(target_weapon_info.id, target_weapon_info.level).ToString();
		lv_.text = "Lv." + target_weapon_info.level.ToString();
		name_.text = master_data.weaponName;
		
		List<string> arts_list = _setWeaponArtsText(target_weapon_info);
		for(int i = 0; i < arts_list.Count; ++i)
		{
			arts_list_[i].color = default_color_;
			arts_list_[i].text = arts_list[i];
		}
	}
	/// <summary>
	/// Compares the current weapon (before) with a candidate (after) and shows the candidate's
	/// values. Both ids must be in weaponList. The sub-windows are not toggled, so they stay as the
	/// last set call left them.
	/// </summary>
	public void previewWeaponParameter(int in_before_weapon_id, int in_after_weapon_id, Character in_data)
	{
		WeaponInfo before_weapon_info = null;
		WeaponInfo after_weapon_info = null;
		foreach(WeaponInfo info in in_data.weaponList)
		{
			if(info.id == in_before_weapon_id) before_weapon_info = info;
			if(info.id == in_after_weapon_id) after_weapon_info = info;
		}

		MasterCharacterWeaponsData master_data = GameSystem.instance.master_data_service.masterCharacterWeapons[after_weapon_info.id];

		int before_atk = _setWeaponAtk(before_weapon_info.id, before_weapon_info.level);
		int after_atk = _setWeaponAtk(after_weapon_info.id, after_weapon_info.level);
		// Example: with base 50 and growth 5, before at Lv.2 gives 60 and after at Lv.4 gives 70,
		// so the label reads 70▲ in plus_color_.
		if(before_atk < after_atk)
		{
			atk_.color = plus_color_;
			atk_.text = after_atk.ToString() + "▲";
		}
		else if(before_atk > after_atk)
		{
			atk_.color = minus_color_;
			atk_.text = after_atk.ToString() + "▼";
		}
		else
		{
			atk_.color = default_color_;
			atk_.text = after_atk.ToString();
		}
		lv_.text = "Lv." + after_weapon_info.level.ToString();
		name_.text = master_data.weaponName;
		
		List<string> before_arts_list = _setWeaponArtsText(before_weapon_info);
		List<string> after_arts_list = _setWeaponArtsText(after_weapon_info);
		// before_arts_list is indexed by the after count. This is in range because both lists come
		// from _setWeaponArtsText and have the same length.
		for(int i = 0; i < after_arts_list.Count; ++i)
		{
			// Both slots empty stays default. Empty before and filled after is plus, and filled
			// before and empty after is minus. Two filled lines are default if identical; any
			// other difference, including a lower skill level, shows as plus.
			if(before_arts_list[i].Equals("なし"))
			{
				if(before_arts_list[i].Equals(after_arts_list[i]))
				{
					arts_list_[i].color = default_color_;
				}
				else
				{
					arts_list_[i].color = plus_color_;
				}
			}
			else if(after_arts_list[i].Equals("なし"))
			{
				arts_list_[i].color = minus_color_;
			}
			else if(before_arts_list[i].Equals(after_arts_list[i]))
			{
				arts_list_[i].color = default_color_;
			}
			else
			{
				arts_list_[i].color = plus_color_;
			}
			arts_list_[i].text = after_arts_list[i];
		}
	}

	/// <summary>
	/// Costume counterpart of setWeaponParameter, showing defense and agility instead of attack.
	/// in_costume_id must be in costumeList.
	/// </summary>
	public void setCostumeParameter(int in_costume_id, Character in_data)
    {
		weapon_window_.SetActive(false);
		costume_window_.SetActive(true);

		CostumeInfo target_costume_info = null;
		foreach(CostumeInfo info in in_data.costumeList)
		{
			if(info.id == in_costume_id)
			{
				target_costume_info = info;
			}
		}
		MasterCharacterCostumeData master_data = GameSystem.instance.master_data_service.masterCharacterCostumes[target_costume_info.id];
		
		def_.color = default_color_;
		agi_.color = default_color_;
		def_.text = _setCostumeDef(target_costume_info.id, target_costume_info.level).ToString();
		agi_.text = _setCostumeAgi(target_costume_info.id, target_costume_info.level).ToString();
		lv_.text = "Lv." + target_costume_info.level.ToString();
		name_.text = master_data.costumeName;
		
		List<string> arts_list = _setCostumeArtsText(target_costume_info);
		for(int i = 0; i < arts_list.Count; ++i)
		{
			arts_list_[i].color = default_color_;
			arts_list_[i].text = arts_list[i];
		}
	}
	/// <summary>
	/// Uses the same comparison as previewWeaponParameter, applied to defense and agility
	/// separately, so one label can show ▲ while the other shows ▼.
	/// </summary>
	public void previewCostumeParameter(int in_before_costume_id, int in_after_costume_id, Character in_data)
	{
		CostumeInfo before_costume_info = null;
		CostumeInfo after_costume_info = null;
		foreach(CostumeInfo info in in_data.costumeList)
		{
			if(info.id == in_before_costume_id) before_costume_info = info;
			if(info.id == in_after_costume_id) after_costume_info = info;
		}

		MasterCharacterCostumeData master_data = GameSystem.instance.master_data_service.masterCharacterCostumes[after_costume_info.id];

		int before_def = _setCostumeDef(before_costume_info.id, before_costume_info.level);
		int after_def = _setCostumeDef(after_costume_info.id, after_costume_info.level);
		if(before_def < after_def)
		{
			def_.color = plus_color_;
			def_.text = after_def.ToString() + "▲";
		}
		else if(before_def > after_def)
		{
			def_.color = minus_color_;
			def_.text = after_def.ToString() + "▼";
		}
		else
		{
			def_.color = default_color_;
			def_.text = after_def.ToString();
		}

		int before_agi = _setCostumeAgi(before_costume_info.id, before_costume_info.level);
		int after_agi = _setCostumeAgi(after_costume_info.id, after_costume_info.level);
		if(before_agi < after_agi)
		{
			agi_.color = plus_color_;
			agi_.text = after_agi.ToString() + "▲";
		}
		else if(before_agi > after_agi)
		{
			agi_.color = minus_color_;
			agi_.text = after_agi.ToString() + "▼";
		}
		else
		{
			agi_.color = default_color_;
			agi_.text = after_agi.ToString();
		}
		lv_.text = "Lv." + after_costume_info.level.ToString();
		name_.text = master_data.costumeName;
		
		List<string> before_arts_list = _setCostumeArtsText(before_costume_info);
		List<string> after_arts_list = _setCostumeArtsText(after_costume_info);
		// Follows the same skill-line colouring rules as previewWeaponParameter.
		for(int i = 0; i < after_arts_list.Count; ++i)
		{
			if(before_arts_list[i].Equals("なし"))
			{
				if(before_arts_list[i].Equals(after_arts_list[i]))
				{
					arts_list_[i].color = default_color_;
				}
				else
				{
					arts_list_[i].color = plus_color_;
				}
			}
			else if(after_arts_list[i].Equals("なし"))
			{
				arts_list_[i].color = minus_color_;
			}
			else if(before_arts_list[i].Equals(after_arts_list[i]))
			{
				arts_list_[i].color = default_color_;
			}
			else
			{
				arts_list_[i].color = plus_color_;
			}
			arts_list_[i].text = after_arts_list[i];
		}
	}



	/// <summary>
	/// Returns exactly two lines, one per skill slot, pairing each master skill id with the skill
	/// level stored on the owned weapon.
	/// </summary>
	private List<string> _setWeaponArtsText(WeaponInfo in_weapon_info)
    {
		List<string> res_text = new List<string>();

		MasterCharacterWeaponsData master_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_info.id];
		
		res_text.Add(_getSkill(master_data.skillId1, in_weapon_info.skillLv1));
		res_text.Add(_getSkill(master_data.skillId2, in_weapon_info.skillLv2));

		return res_text;
	}
	private List<string> _setCostumeArtsText(CostumeInfo in_costume_info)
    {
		List<string> res_text = new List<string>();

		MasterCharacterCostumeData master_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_info.id];

		res_text.Add(_getSkill(master_data.skillId1, in_costume_info.skillLv1));
		res_text.Add(_getSkill(master_data.skillId2, in_costume_info.skillLv2));

		return res_text;
	}

	/// <summary>
	/// Attack is base plus level times growth; for example, base 40, growth 3 and level 10 give 70.
	/// When the master entry is null, it logs the id and returns 100.
	/// </summary>
	private int _setWeaponAtk(int in_weapon_id, int in_weapon_lv)
    {
		int res_num = 0;
		
		MasterCharacterWeaponsData master_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_id];
		if(master_data == null)
        {
			Debug.Log("NO Master Data Id: " + in_weapon_id);
			res_num = 100;
        }
        else
        {
			res_num = (master_data.baseAttackPoint + in_weapon_lv * master_data.upAttackPoint);
        }

		return res_num;
	}
	/// <summary>
	/// Defense follows the same base-plus-level-times-growth rule and null fallback as
	/// _setWeaponAtk.
	/// </summary>
	private int _setCostumeDef(int in_costume_id, int in_costume_lv)
    {
		int res_num = 0;
		
		MasterCharacterCostumeData master_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
		if(master_data == null)
        {
			Debug.Log("NO Master Data Id: " + in_costume_id);
			res_num = 100;
        }
        else
        {
			res_num = (master_data.baseEndurancePoint + in_costume_lv * master_data.upEndurancePoint);
        }

		return res_num;
	}
	/// <summary>
	/// Agility follows the same rule and null fallback, using the agility fields of the costume
	/// master entry.
	/// </summary>
	private int _setCostumeAgi(int in_costume_id, int in_costume_lv)
    {
		int res_num = 0;
		
		MasterCharacterCostumeData master_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_id];
		if(master_data == null)
        {
			Debug.Log("NO Master Data Id: " + in_costume_id);
			res_num = 100;
        }
        else
        {
			res_num = (master_data.baseAgilityPoint + in_costume_lv * master_data.upAgilityPoint);
        }

		return res_num;
	}
	// スキル取得
	private string _getSkill(int in_skill_id, int in_skill_lv)
    {
		string res_text = string.Empty;

		// A skill id of zero or less marks an empty slot. That case and a missing master entry
		// give the same placeholder, and the preview methods compare against that placeholder.
		if(in_skill_id > 0)
		{
			MasterSkillData master_data = GameSystem.instance.master_data_service.masterSkills[in_skill_id];
			if(master_data != null)
			{
				// The first line holds the skill name and level, and the second line holds the
				// description; level 3 gives the name followed by " Lv.3".
				res_text = master_data.skillName + " Lv." + in_skill_lv + "\n" + master_data.description;
			}
			else
			{
				res_text = "なし";			
			}
		}
		else
		{
			res_text = "なし";			
		}

		return res_text;
	}
}


}	// TeamEdit.EquipMenu
