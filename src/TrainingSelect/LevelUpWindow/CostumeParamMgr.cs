/*
 * Drives the costume before/after comparison panel by passing values on to one display control per
 * stat. Each Before setter also records its value as a base, and the matching After setter uses
 * that base to work out the gain, so for each stat the Before call must come first. Reinforcement
 * points are passed on unchanged, and no state is kept for them.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class CostumeParamMgr : MonoBehaviour
    {
        [SerializeField]
        private BeforeLevelCtrl _BeforeLevel;
        [SerializeField]
        private BeforeGardCtrl _BeforeGard;
        [SerializeField]
        private BeforeAgilityCtrl _BeforeAgility;
        [SerializeField]
        private AfterLevelCtrl _AfterLevel;
        [SerializeField]
        private AfterGardCtrl _AfterGard;
        [SerializeField]
        private AfterAgilityCtrl _AfterAgility;
        [SerializeField]
        private ReinforcePointCtrl _ReinforcePoint;

        /// <summary>
        /// Bases recorded by the Before setters; they start at zero, so an After call with no
        /// earlier Before call shows the whole value as the gain.
        /// </summary>
        private int _baseLevel;
        private int _baseGard;
        private int _baseAgility;

        //== = = = = = = = = = = = = = = = = = = = = =
        public void SetBeforeLevel(int level, int maxLevel)
        {
            _baseLevel = level;
            _BeforeLevel.SetParam(level, maxLevel);
        }

        public void SetBeforeGard(int gard)
        {
            _baseGard = gard;
            _BeforeGard.SetParam(gard);
        }

        public void SetBeforeAgility(int agility)
        {
            _baseAgility = agility;
            _BeforeAgility.SetParam(agility);
        }

        public void SetAfterLevel(int level, int maxLevel)
        {
            // The level gain is worked out by the after-side level control from the stored base.
            _AfterLevel.SetParam(level, maxLevel, _baseLevel);
        }

        public void SetAfterGard(int gard)
        {
            // The gain is worked out here, e.g. base 40 and gard 46 passes a gain of 6.
            _AfterGard.SetParam(gard, gard - _baseGard);
        }

        public void SetAfterAgility(int agility)
        {
            _AfterAgility.SetParam(agility, agility - _baseAgility);
        }

        public void SetReinforcePoint(int beforePoint, int afterPoint)
        {
            _ReinforcePoint.SetParam(beforePoint, afterPoint);
        }
    }
}
