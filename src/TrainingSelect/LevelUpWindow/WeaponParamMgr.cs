/*
 * Drives the weapon before/after comparison panel for level, attack and reinforcement points. The
 * Before setters store the base level and base attack, which the after-side controls use to work
 * out the gains, so each Before call must come before its After call. Unlike the costume panel,
 * the attack gain is worked out inside the attack display, not here.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class WeaponParamMgr : MonoBehaviour
    {
        [SerializeField]
        private BeforeLevelCtrl _BeforeLevel;
        [SerializeField]
        private BeforeAttackCtrl _BeforeAttack;
        [SerializeField]
        private AfterLevelCtrl _AfterLevel;
        [SerializeField]
        private AfterAttackCtrl _AfterAttack;
        [SerializeField]
        private ReinforcePointCtrl _ReinforcePoint;

        /// <summary>
        /// These start at 0, so an After call with no earlier Before call shows the whole value as
        /// the gain.
        /// </summary>
        private int _baseLevel;
        private int _baseAttack;

        //== = = = = = = = = = = = = = = = = = = = = =
        public void SetBeforeLevel(int level, int maxLevel)
        {
            _baseLevel = level;
            _BeforeLevel.SetParam(level, maxLevel);
        }

        public void SetBeforeAttack(int attack)
        {
            _baseAttack = attack;
            _BeforeAttack.SetParam(attack);
        }

        public void SetAfterLevel(int level, int maxLevel)
        {
            _AfterLevel.SetParam(level, maxLevel, _baseLevel);
        }

        public void SetAfterAttack(int attack)
        {
            // Passes the base, not a difference; attack 150 over a base of 120 shows (+30).
            _AfterAttack.SetParam(attack, _baseAttack);
        }

        public void SetReinforcePoint(int beforePoint, int afterPoint)
        {
            _ReinforcePoint.SetParam(beforePoint, afterPoint);
        }
    }
}
