/*
 * Turns raw character weapon records into typed MasterCharacterWeaponsData rows keyed by weaponId.
 * Numeric fields arrive as strings and are parsed with Int32.TryParse, which gives 0 for null or
 * non-integer text. Names, model data, animator and the special start and end values are copied
 * unchanged. The constructor that takes an array fills the table at once. The parameterless one
 * leaves filling to a later ConvertData call.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterCharacterWeapons : MasterDataBase<MasterCharacterWeaponsData, CharacterWeaponData ,int>
{
    public MasterCharacterWeapons(){}
    /// <summary>
    /// Calls ConvertData immediately, so passing null leaves the table as the base class built it.
    /// </summary>
    public MasterCharacterWeapons(CharacterWeaponData[] in_data){ ConvertData(in_data); }
    public override string file_name { get { return "WpbmKHBsjDiu"; } }
    public override string master_name { get { return "masterCharacterWeapon"; } }

    protected override void ConvertData(CharacterWeaponData[] in_data)
    {
        // Null input returns before Clear, keeping any rows already loaded.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data)
        {
            MasterCharacterWeaponsData result = new MasterCharacterWeaponsData();
            Int32.TryParse(data.weaponId, out result.weaponId);
            Int32.TryParse(data.characterId, out result.characterId);
            Int32.TryParse(data.skillId1, out result.skillId1);
            Int32.TryParse(data.skillId2, out result.skillId2);
            result.weaponName = data.weaponName;
            result.weaponText = data.weaponText;
            Int32.TryParse(data.rarity, out result.rarity);
            Int32.TryParse(data.addReforcePoint, out result.addReforcePoint);
            Int32.TryParse(data.weaponType, out result.weaponType);
            result.modelData = data.modelData;
            result.animator = data.animator;
            Int32.TryParse(data.specialMultiplePoint, out result.specialMultiplePoint);
            result.specialStart = data.specialStart;
            result.specialEnd = data.specialEnd;
            Int32.TryParse(data.baseAttackPoint, out result.baseAttackPoint);
            Int32.TryParse(data.upAttackPoint, out result.upAttackPoint);
            // weaponId is the key, so a record whose weaponId text fails to parse is added under
            // 0.
            data_.Add(result.weaponId, result);
        }
    }
}

/// <summary>
/// Typed weapon row. Its int fields hold TryParse results, and its string fields hold the raw text
/// unchanged.
/// </summary>
[Serializable]
public class MasterCharacterWeaponsData
{
    public int weaponId;
    public int characterId;
    public int skillId1;
    public int skillId2;
    public string weaponName;
    public string weaponText;
    public int rarity;
    public int addReforcePoint;
    public int weaponType;
    public string modelData;
    public string animator;
    public int specialMultiplePoint;
    public string specialStart;
    public string specialEnd;
    public int baseAttackPoint;
    public int upAttackPoint;
}
