/*
 * Shows the result of creating a skill: a title chosen by the success rate, plus the skill's name
 * and description from master skill data.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class SkillCreateCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _Title;
        [SerializeField] UILabel _SkillName;
        [SerializeField] UILabel _Sentence;

        public void SetParam(int in_successRate, int in_skillId)
        {
            // Only 1, 2 and 3 set the title; any other value leaves the text from the previous
            // call.
            if (in_successRate == 1)//成功
            {
                _Title.text = "生成成功";
            }
            else if (in_successRate == 2)//大成功
            {
                _Title.text = "大成功";
            }
            else if (in_successRate == 3)//超成功
            {
                _Title.text = "超成功";
            }

            MasterSkillData skillData = GameSystem.instance.master_data_service.masterSkills[in_skillId];
            _SkillName.text = skillData.skillName;
            _Sentence.text = skillData.description;
        }
    }
}
