/*
 * Fills one skill row with the given level and experience as plain numbers, plus the skill's name
 * and description looked up by skill ID in master skill data; no difference is shown.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class SkillExpUpCtrl: MonoBehaviour
    {
        [SerializeField] UILabel _Level;
        [SerializeField] UILabel _Name;
        [SerializeField] UILabel _Sentence;
        [SerializeField] UILabel _Exp;

        public void SetParam(int in_level, int in_skillId, int in_exp)
        {
            MasterSkills masterData = GameSystem.instance.master_data_service.masterSkills;
            _Level.text = in_level.ToString(); 
            _Name.text = masterData[in_skillId].skillName;
            _Sentence.text = masterData[in_skillId].description;
            _Exp.text = in_exp.ToString();
        }
    }
}
