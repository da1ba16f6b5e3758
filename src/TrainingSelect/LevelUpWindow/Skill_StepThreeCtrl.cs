using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class Skill_StepThreeCtrl : MonoBehaviour
    {
        [SerializeField]
        private Skill_SkillMgr _BeforeSkill;
        [SerializeField]
        private Skill_SkillMgr _AfterSkill;
        [SerializeField]
        private ReinforcePointCtrl _Base;
        [SerializeField]
        private Common.ItemIcon _PartnerItem;

        /// <summary>
        /// skill情報（変更前）をセット
        /// </summary>
        /// <param name="skillId1"></param>
        /// <param name="skillLevel1"></param>
        /// <param name="skillId2"></param>
        /// <param name="skillLevel2"></param>
        public void SetBeforeSkillParam(int skillId1, int skillLevel1, int skillId2, int skillLevel2)
        {
            _BeforeSkill.SetParam(skillId1, skillLevel1, skillId2, skillLevel2);
        }

        /// <summary>
        /// skill情報（変更後）をセット
        /// </summary>
        /// <param name="skillId1"></param>
        /// <param name="skillLevel1"></param>
        /// <param name="skillId2"></param>
        /// <param name="skillLevel2"></param>
        public void SetAfterSkillParam(int skillId1, int skillLevel1, int skillId2, int skillLevel2)
        {
            _AfterSkill.SetParam(skillId1, skillLevel1, skillId2, skillLevel2);
        }

        /// <summary>
        /// 限界突破ポイント
        /// </summary>
        /// <param name="beforePoint"></param>
        /// <param name="afterPoint"></param>
        public void SetReinforcePoint(int beforePoint, int afterPoint)
        {
            _Base.SetParam(beforePoint, afterPoint);
        }

        /// <summary>
        /// アイコン(パートナー)をセット
        /// </summary>
        /// <param name="_Category"></param>
        /// <param name="itemId"></param>
        /// <param name="evol"></param>
        /// <param name="charaId"></param>
        /// <param name="rarity"></param>
        public void SetItemIcon(Common.ItemIcon.ItemCategory _Category, int itemId, int evol, int charaId, int rarity)
        {
            _PartnerItem.setShadow(false);
            _PartnerItem.chanageIcon(_Category, itemId, 0, evol, charaId, rarity);
        }
    }
}
