/*
 * Shows one skill row: for a positive id it activates the row and fills the level and name from
 * master skill data; otherwise it hides the row.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 1SKILL分のカスタムオブジェクト.
    /// </summary>
    public class Skill_SkillCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Level;
        [SerializeField]
        private UILabel _Sentence;
        [SerializeField]
        private UILabel _Diff;

        //=========================
        //public function.
        //=========================
        public void SetParam(int skillId, int beforeLevel, int afterLevel = 0)
        {
            if (skillId > 0)
            {
                this.gameObject.SetActive(true);
                var MasterSkill = GameSystem.instance.master_data_service.masterSkills;
                // The level label shows the level before the change, not afterLevel.
                _Level.text = beforeLevel.ToString();
                _Sentence.text = MasterSkill[skillId].skillName;
                // The difference label is optional; with beforeLevel 2 and afterLevel 5 it reads
                // "(+3)".
                if (_Diff != null) { _Diff.text = "(+" + (afterLevel - beforeLevel) + ")"; }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
