/*
 * Fills two skill rows from before and after skill level-up ids, giving each row its before id and
 * the level change between the two entries.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// スキルのカスタムオブジェクト.
    /// </summary>
    public class SkillMgr : MonoBehaviour
    {
        [SerializeField]
        private SkillCtrl _Skill1;
        [SerializeField]
        private SkillCtrl _Skill2;

        //====================================
        public void SetParam(
            int beforeSkillLvUp1, int afterSkillLvUp1,
            int beforeSkillLvUp2, int afterSkillLvUp2)
        {
            var masterSkillLevelUpData = GameSystem.instance.master_data_service.masterSkillLevelUps;
            // A before id of 0 or less skips this row, so this call leaves it untouched.
            if (beforeSkillLvUp1 > 0)
            {
                var before = masterSkillLevelUpData[beforeSkillLvUp1].level;
                var after  = 0;
                // Without an after id the after level stays 0, so a before level of 3 gives a
                // change of -3; with an after level of 5 the change is 2.
                if (afterSkillLvUp1 > 0) { after = masterSkillLevelUpData[afterSkillLvUp1].level; }
                _Skill1.SetParam(beforeSkillLvUp1, after - before);
            }
            if (beforeSkillLvUp2 > 0)
            {
                var before = masterSkillLevelUpData[beforeSkillLvUp2].level;
                var after  = 0;
                if (afterSkillLvUp2 > 0) { after = masterSkillLevelUpData[afterSkillLvUp2].level; }
                _Skill2.SetParam(beforeSkillLvUp2, after - before);
            }
        }
    }
}
