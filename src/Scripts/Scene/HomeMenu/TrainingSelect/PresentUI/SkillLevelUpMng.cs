/*
 * Lays out the skill level-up panel with before and after sides, each holding up to two
 * SkillLevelUpCtrl rows. Each setter fills row 1 and hides row 2, then shows and fills row 2 again
 * only for a second skill ID above 0. The one level is shared by both rows.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // スキルレベルアップ用
    public class SkillLevelUpMng : MonoBehaviour
    {
        [SerializeField] SkillLevelUpCtrl _BeforeSkill1;
        [SerializeField] SkillLevelUpCtrl _BeforeSkill2;
        [SerializeField] SkillLevelUpCtrl _AfterSkill1;
        [SerializeField] SkillLevelUpCtrl _AfterSkill2;

        public void SetBeforeParam(int in_level, int in_skillId1, int in_skillId2)
        {
            _BeforeSkill1.SetParam(in_skillId1, in_level);
            _BeforeSkill2.gameObject.SetActive(false);
            if (in_skillId2 > 0)
            {
                _BeforeSkill2.gameObject.SetActive(true);
                _BeforeSkill2.SetParam(in_skillId2, in_level);
				// Row 1's local y is -14 when two rows show and -65 when it is alone.
				_BeforeSkill1.gameObject.transform.localPosition = new Vector3(0,-14);
            }
			else
			{
				_BeforeSkill1.gameObject.transform.localPosition = new Vector3(0,-65);
			}
        }

        public void SetAfterParam(int in_level, int in_skillId1, int in_diff1, int in_skillId2, int in_diff2)
        {
            // Each after row gets its own gain, and SkillLevelUpCtrl writes it only when it is
            // above 0.
            _AfterSkill1.SetParam(in_skillId1, in_level, in_diff1);
            _AfterSkill2.gameObject.SetActive(false);
            if (in_skillId2 > 0)
            {
                _AfterSkill2.gameObject.SetActive(true);
                _AfterSkill2.SetParam(in_skillId2, in_level, in_diff2);
				_AfterSkill1.gameObject.transform.localPosition = new Vector3(0,-14);
            }
			else
			{
				_AfterSkill1.gameObject.transform.localPosition = new Vector3(0,-65);
			}
        }

    }
}
