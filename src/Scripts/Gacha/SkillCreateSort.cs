/*
 * Filters present weapon or costume lists down to one character and sorts them by ID or by rarity,
 * looking up rarity and character in the master data by each entry's ID. Both overloads take the
 * same path: null or empty input comes back untouched, a positive character ID narrows the list,
 * and then the list is sorted into a new one. The label arrays hold display text for the sort
 * choices, in the order the sort enums declare them.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace TrainingSelect_PowerUp
{
using static WebClient.API.presentListRespons;
public class SkillCreateSort
{
	/// <summary>
	/// Member order matches weaponSortLabel, so each label sits at the index of its member's value.
	/// </summary>
	public enum WeaponSortType
	{
		IdUpper,
		IdDowner,
		RarityUpper,
		RarityDowner
	}

	/// <summary>
	/// Declared in the same order as costumeSortLabel.
	/// </summary>
	public enum CostumeSortType
	{
		IdUpper,
		IdDowner,
		RarityUpper,
		RarityDowner
	}
	
    public string[] weaponSortLabel = new string[] { "ID昇順", "ID降順", "レア度昇順", "レア度降順" };
    public string[] costumeSortLabel = new string[] { "ID昇順", "ID降順", "レア度昇順", "レア度降順" };

    public string[] GetCostumeSortLabel
    {
        get
        {
            return costumeSortLabel;
        }
    }

    public string[] GetWeaponSortLabel
    {
        get
        {
            return weaponSortLabel;
        }
    }

    /// <summary>
    /// Null or empty input returns the same list reference; otherwise the result is a new list. A
    /// character ID of zero or below, including the default -1, skips the filter. For example, 3
    /// keeps only weapons whose master entry has characterId 3.
    /// </summary>
    public List<PresentWeaponData> GetSortData(List<PresentWeaponData> _in_data, WeaponSortType _in_type, int _in_characterId = -1)
    {
        if (_in_data == null || _in_data.Count <= 0)
        {
            return _in_data;
        }
		
		MasterCharacterWeapons _master = GameSystem.instance.master_data_service.masterCharacterWeapons;

		if(_in_characterId > 0)
		{
			_in_data = _in_data.Where(p => _master[p.weaponId].characterId == _in_characterId)
						.ToList();	
		}
		
        if (_in_type == WeaponSortType.IdUpper || _in_type == WeaponSortType.IdDowner)
        {
            if (_in_type == WeaponSortType.IdUpper)
            {
                return _in_data.OrderBy(p => p.weaponId).ToList();
            }
            else
            {
                return _in_data.OrderByDescending(p => p.weaponId).ToList();
            }
        }
        else if (_in_type == WeaponSortType.RarityUpper || _in_type == WeaponSortType.RarityDowner)
        {
            if (_in_type == WeaponSortType.RarityUpper)
            {
                // LINQ ordering is stable, so entries of equal rarity keep their input order.
                return _in_data.OrderBy(p => _master[p.weaponId].rarity).ToList();
            }
            else
            {
                return _in_data.OrderByDescending(p => _master[p.weaponId].rarity).ToList();
            }
        }
        else
        {
            // Reached only by a value outside the four members, and returns the list filtered but
            // unsorted.
            return _in_data;
        }
    }

	/// <summary>
	/// Same rules as the weapon overload, with costume IDs and the costume master.
	/// </summary>
	public List<PresentCostumeData> GetSortData(List<PresentCostumeData> _in_data, CostumeSortType _in_type, int _in_characterId = -1)
    {
        if (_in_data == null || _in_data.Count <= 0)
        {
            return _in_data;
        }
		
		MasterCharacterCostumes _master = GameSystem.instance.master_data_service.masterCharacterCostumes;

		if(_in_characterId > 0)
		{
			_in_data = _in_data.Where(p => _master[p.costumeId].characterId == _in_characterId)
						.ToList();	
		}
		
        if (_in_type == CostumeSortType.IdUpper || _in_type == CostumeSortType.IdDowner)
        {
            if (_in_type == CostumeSortType.IdUpper)
            {
                return _in_data.OrderBy(p => p.costumeId).ToList();
            }
            else
            {
                return _in_data.OrderByDescending(p => p.costumeId).ToList();
            }
        }
        else if (_in_type == CostumeSortType.RarityUpper || _in_type == CostumeSortType.RarityDowner)
        {
            if (_in_type == CostumeSortType.RarityUpper)
            {
                return _in_data.OrderBy(p => _master[p.costumeId].rarity).ToList();
            }
            else
            {
                return _in_data.OrderByDescending(p => _master[p.costumeId].rarity).ToList();
            }
        }
        else
        {
            return _in_data;
        }
    }
}
}
