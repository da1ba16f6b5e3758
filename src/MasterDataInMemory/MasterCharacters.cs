/*
 * Turns raw character records into typed MasterCharacterData rows keyed by characterId. Each
 * integer field is parsed from a string with Int32.TryParse, which leaves it at 0 when the text is
 * null or not an integer. Names, alias, title, sex, school, birthday, constellation, blood type
 * and profile are copied as text without checks. The array constructor runs ConvertData at once.
 * The parameterless constructor leaves the table for a later ConvertData call to fill.
 */
using System;
using WebClient.Struct;

[Serializable]
public class MasterCharacters : MasterDataBase<MasterCharacterData, MasterCharaData ,int>
{
    public MasterCharacters(){}
    /// <summary>
    /// Fills the table during construction, so a null array returns without touching the base
    /// class's collection.
    /// </summary>
    public MasterCharacters(MasterCharaData[] in_data){ ConvertData(in_data); }
    public override string file_name { get { return "vzyqFdT6hXDh"; } }
    public override string master_name { get { return "masterCharacter"; } }

    protected override void ConvertData(MasterCharaData[] in_data)
    {
        // Null input returns before Clear, so a previously loaded table stays as it was.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data)
        {
            MasterCharacterData result = new MasterCharacterData();
            Int32.TryParse(data.characterId, out result.characterId);
            result.characterFullName = data.characterFullName;
            result.characterFirstName = data.characterFirstName;
            result.characterLastName = data.characterLastName;
            result.alphabetName = data.alphabetName;
            result.characterAlias = data.characterAlias;
            result.characterTitle = data.characterTitle;
            result.characterSex = data.characterSex;
            result.characterSchool = data.characterSchool;
            // The school appears twice: characterSchool keeps the text, and characterSchoolId is
            // parsed to a number.
            Int32.TryParse(data.characterSchoolId, out result.characterSchoolId);
            // The birthday is kept as the raw string and is never parsed to a date.
            result.characterBirthday = data.characterBirthday;
            result.characterConstellation = data.characterConstellation;
            result.characterBloodtype = data.characterBloodtype;
            result.characterProfile = data.characterProfile;
            // From the height type on, every field through the three pArts skill ids follows the
            // same rule: text that does not parse to an integer becomes 0.
            Int32.TryParse(data.characterHeightType, out result.characterHeightType);
            Int32.TryParse(data.characterAbility, out result.characterAbility);
            Int32.TryParse(data.characterRegeneration, out result.characterRegeneration);
            Int32.TryParse(data.characterMiasma, out result.characterMiasma);
            Int32.TryParse(data.characterFortitude, out result.characterFortitude);
            Int32.TryParse(data.characterPerception, out result.characterPerception);
            Int32.TryParse(data.baseAttackPoint, out result.baseAttackPoint);
            Int32.TryParse(data.baseEndurancePoint, out result.baseEndurancePoint);
            Int32.TryParse(data.baseAgilityPoint, out result.baseAgilityPoint);
            Int32.TryParse(data.upAttackPoint, out result.upAttackPoint);
            Int32.TryParse(data.upEndurancePoint, out result.upEndurancePoint);
            Int32.TryParse(data.upAgilityPoint, out result.upAgilityPoint);
            Int32.TryParse(data.characterJoin, out result.characterJoin);
            Int32.TryParse(data.initWeaponId, out result.initWeaponId);
            Int32.TryParse(data.initCostumeId, out result.initCostumeId);
            Int32.TryParse(data.pArtsParsonalSkillId, out result.pArtsParsonalSkillId);
            Int32.TryParse(data.pArtsWreinforceSkillId, out result.pArtsWreinforceSkillId);
            Int32.TryParse(data.pArtsCreinforceSkillId, out result.pArtsCreinforceSkillId);
            // characterId is the key, so a record with unparsable characterId text lands under key
            // 0.
            data_.Add(result.characterId, result);
        }
    }
}

/// <summary>
/// Typed character row. The int fields come from Int32.TryParse, and the string fields are the
/// record's text unchanged.
/// </summary>
[Serializable]
public class MasterCharacterData
{
    public int characterId;
    public string characterFullName;
    public string characterFirstName;
    public string characterLastName;
    public string alphabetName;
    public string characterAlias;
    public string characterTitle;
    public string characterSex;
    public string characterSchool;
    public int characterSchoolId;
    public string characterBirthday;
    public string characterConstellation;
    public string characterBloodtype;
    public string characterProfile;
    public int characterHeightType;
    public int characterAbility;
    public int characterRegeneration;
    public int characterMiasma;
    public int characterFortitude;
    public int characterPerception;
    public int baseAttackPoint;
    public int baseEndurancePoint;
    public int baseAgilityPoint;
    public int upAttackPoint;
    public int upEndurancePoint;
    public int upAgilityPoint;
    public int characterJoin;
    public int initWeaponId;
    public int initCostumeId;
    public int pArtsParsonalSkillId;
    public int pArtsWreinforceSkillId;
    public int pArtsCreinforceSkillId;
}
