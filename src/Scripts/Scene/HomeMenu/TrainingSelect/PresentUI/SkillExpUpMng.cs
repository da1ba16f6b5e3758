/*
 * Lays out the skill experience panel with up to two skill rows on each side. Each setter fills
 * row 1 and hides row 2, then shows and fills row 2 only for a second skill ID above 0. Both rows
 * get the same level and experience.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 各スキルレベルアップ用
    public class SkillExpUpMng : MonoBehaviour
    {
        [SerializeField] SkillExpUpCtrl _BeforeSkill1;
        [SerializeField] SkillExpUpCtrl _BeforeSkill2;
        [SerializeField] SkillExpUpCtrl _AfterSkill1;
        [SerializeField] SkillExpUpCtrl _AfterSkill2;

        public void SetBeforeParam(int in_level, int in_skillId1, int in_skillId2, int in_beforeExp)
        {
            _BeforeSkill1.SetParam(in_level, in_skillId1, in_beforeExp);
            // Hiding first means a second row left from an earlier call disappears when this call
            // has only one skill.
            _BeforeSkill2.gameObject.SetActive(false);
            if (in_skillId2 > 0)
            {
                _BeforeSkill2.gameObject.SetActive(true);
                _BeforeSkill2.SetParam(in_level, in_skillId2, in_beforeExp);
                _BeforeSkill1.gameObject.transform.localPosition = Vector3.zero;
            }
			else
			{
				// With a single skill, row 1 is moved to y -55 instead of sitting at the origin.
				_BeforeSkill1.gameObject.transform.localPosition = new Vector3(0,-55);
			}
        }

        public void SetAfterParam(int in_level, int in_skillId1, int in_skillId2, int in_afterExp)
        {
            _AfterSkill1.SetParam(in_level, in_skillId1, in_afterExp);
            _AfterSkill2.gameObject.SetActive(false);
            if (in_skillId2 > 0)
            {
                _AfterSkill2.gameObject.SetActive(true);
                _AfterSkill2.SetParam(in_level, in_skillId2, in_afterExp);
                _AfterSkill1.gameObject.transform.localPosition = Vector3.zero;
            }
			else
			{
				_AfterSkill1.gameObject.transform.localPosition = new Vector3(0,-55);
			}
        }
    }
}
