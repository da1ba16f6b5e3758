/*
 * Shows one skill's name, level and an optional level change, all looked up from a skill level-up
 * id through master data.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// スキルのカスタムオブジェクト.
    /// </summary>
    public class SkillCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Name;
        [SerializeField]
        private UILabel _Level;
        [SerializeField]
        private UILabel _Diff;

        //=========================
        //==========================
        public void SetParam(int skillLvUpId, int diff)
        {
            // The level-up entry gives the level and the skill id, and the skill id is then used
            // to look up the skill's name.
            var masterSkillLevelUpData = GameSystem.instance.master_data_service.masterSkillLevelUps[skillLvUpId];
            var masterSkillData = GameSystem.instance.master_data_service.masterSkills[masterSkillLevelUpData.skillId];

            // The object is switched on whenever parameters are set, so a hidden slot appears once
            // it is filled.
            this.gameObject.SetActive(true);
            _Level.text = masterSkillLevelUpData.level.ToString();
            _Name.text = masterSkillData.skillName;
            // The diff is shown as a bare number, without the (+n) format used by the other
            // displays.
            if (_Diff != null) { _Diff.text = diff.ToString(); }
        }
    }
}
