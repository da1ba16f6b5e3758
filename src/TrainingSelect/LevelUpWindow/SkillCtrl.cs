/*
 * Switches the step-two and step-three skill child objects on or off and exposes the step
 * controllers attached to them.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// スキル制御
    /// </summary>
    public class SkillCtrl : MonoBehaviour
    {
        [SerializeField]
        private GameObject _SkillStepTwo;
        [SerializeField]
        private GameObject _SkillStepThree;

        //============================
        public Skill_StepTwoCtrl SkillStepTwo { get { return _SkillStepTwo.GetComponent<Skill_StepTwoCtrl>(); } }
        /// <summary>
        /// Both properties call GetComponent on every access, so the lookup is repeated each time
        /// instead of cached.
        /// </summary>
        public Skill_StepThreeCtrl SkillStepThree { get { return _SkillStepThree.GetComponent<Skill_StepThreeCtrl>(); } }

        //=======================
        //public function.
        //=======================
        public void SetStepTwoEnable(bool flag) { _SkillStepTwo.SetActive(flag); }
        public void SetStepThreeEnable(bool flag) { _SkillStepThree.SetActive(flag); }
    }
}
