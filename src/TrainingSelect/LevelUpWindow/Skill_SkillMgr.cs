/*
 * Passes skill ids and levels to two skill display components, one call for each, in the same
 * order as the parameters.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 2SKILL分のカスタムオブジェクト.
    /// </summary>
    public class Skill_SkillMgr : MonoBehaviour
    {
        [SerializeField]
        private Skill_SkillCtrl _Skill1;
        [SerializeField]
        private Skill_SkillCtrl _Skill2;

        //=========================
        //public function.
        //=========================
        public void SetParam(
            int skillId1, int beforeLevel1,
            int skillId2, int beforeLevel2,
            int afterLevel1 = 0, int afterLevel2 = 0)
        {
            // After levels default to 0 when the caller leaves them out, as the step-two panel
            // does for its before row.
            _Skill1.SetParam(skillId1, beforeLevel1, afterLevel1);
            _Skill2.SetParam(skillId2, beforeLevel2, afterLevel2);
        }
    }
}
