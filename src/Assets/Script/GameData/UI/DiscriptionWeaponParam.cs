/*
 * Shows a weapon's attack, computed from its id and level, and shows the skill object only if the
 * skill manager reports active once given the data.
 */
using UnityEngine;

public class DiscriptionWeaponParam : MonoBehaviour
{

    [SerializeField]
    UILabel _StrengthNum;
    [SerializeField]
    LevelSkillUp_StepOne.SkillMgr _Skill;

    public bool isActive { get { return _Skill.isActive; } }

    public void Initialize(WebClient.Struct.WeaponData _data)
    {
        _StrengthNum.text = Common.CharaParamUtility.AttackParam(_data.weaponId, _data.weaponLevel).ToString();
        _Skill.SetParam(_data);
        _Skill.gameObject.SetActive(_Skill.isActive);
    }
}
