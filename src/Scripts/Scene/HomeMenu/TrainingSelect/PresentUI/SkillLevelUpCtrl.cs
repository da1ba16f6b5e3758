/*
 * Fills one skill level row from master skill data with the level, name and description.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class SkillLevelUpCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _Level; 
        [SerializeField] UILabel _Name;
        [SerializeField] UILabel _Sentence;
        [SerializeField] UILabel _Diff;

        public void SetParam(int in_skillId, int in_level, int in_diff = -1)
        {
            MasterSkills masterData = GameSystem.instance.master_data_service.masterSkills;
            _Level.text = in_level.ToString(); 
            _Name.text = masterData[in_skillId].skillName;
            _Sentence.text = masterData[in_skillId].description;
            // A difference is written only when it is above 0 and the label exists, so the default
            // of -1 skips it; e.g. 2 shows "(2".
            if (in_diff > 0 && _Diff != null)
            {
                _Diff.text = "(" + in_diff.ToString();
            }
        }
    }
}
