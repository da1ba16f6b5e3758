/*
 * Fills a costume detail panel: endurance and agility, computed from the costume id and level, go
 * into two labels. The skill object is shown only if the skill manager reports active after
 * receiving the same data.
 */
using UnityEngine;
using Common;

public class DiscriptionCostumeParam : MonoBehaviour
{
    [SerializeField]
    UILabel _GardNum;
    [SerializeField]
    UILabel _SpeedNum;
    [SerializeField]
    LevelSkillUp_StepOne.SkillMgr _Skill;

    public bool isActive { get { return _Skill.isActive; } }

    public void Initialize(WebClient.Struct.CostumeData _data)
    {
        _GardNum.text = CharaParamUtility.EnduranceParam(_data.costumeId, _data.costumeLevel).ToString();
        _SpeedNum.text = CharaParamUtility.AgilityParam(_data.costumeId, _data.costumeLevel).ToString();
        // SetParam must run before the isActive check so that visibility reflects this costume.
        _Skill.SetParam(_data);
        _Skill.gameObject.SetActive(_Skill.isActive);
    }
}
