/*
 * Fills the skill-upgrade confirmation panel for either a weapon or a costume. Each public setter
 * looks up the item in master data, sets the partner icon, and turns up to two skill level-up ids
 * into skill ids and levels. Only when at least one skill is present does it call the shared
 * private SetParam. That method fills the before and after skill rows, adding the same level
 * increase to both skills, and writes the confirmation message with the points spent and the kind
 * of item.
 */
using UnityEngine;
using WebClient.Struct;

namespace TrainingSelect_LevelUpWindow
{
    public class Skill_StepTwoCtrl : MonoBehaviour
    {
        [SerializeField]
        private Skill_SkillMgr _BeforeSkill;
        [SerializeField]
        private Skill_SkillMgr _AfterSkill;
        [SerializeField]
        private Common.ItemIcon _PartnerIcon;
        [SerializeField]
        private UILabel _CenterLabel;

        /// <summary>
        /// 武装のパラメータをセットする
        /// </summary>
        /// <param name="_data"></param>
        public void SetWeaponParam(WeaponData _data, int usePoint, int UpNum)
        {
            // The weapon master entry is looked up by weaponId and gives the character id and
            // rarity for the icon.
            var masterWeaponData    = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponId];
            var skillLvUp           = GameSystem.instance.master_data_service.masterSkillLevelUps;

            // The icon is updated even when the item has no skills, in which case the rest of the
            // panel is left as it was.
            _PartnerIcon.chanageIcon(
                Common.ItemIcon.ItemCategory.Weapon, _data.weaponId, _data.weaponLevel, _data.evolution, masterWeaponData.characterId, masterWeaponData.rarity);

            bool hasSkill   = false;
            int skillId1    = 0;
            int skilllv1    = 0;
            int skillId2    = 0;
            int skilllv2    = 0;

            // A level-up id of 0 or less means the slot has no skill; its id and level then stay
            // 0.
            if (_data.skillLvUpId1 > 0)
            {
                hasSkill    = true;
                skillId1    = skillLvUp[_data.skillLvUpId1].skillId;
                skilllv1    = skillLvUp[_data.skillLvUpId1].level;
            }
            if (_data.skillLvUpId2 > 0)
            {
                hasSkill    = true;
                skillId2    = skillLvUp[_data.skillLvUpId2].skillId;
                skilllv2    = skillLvUp[_data.skillLvUpId2].level;
            }

            // When neither slot has a skill, SetParam is skipped, so the skill rows and centre
            // label keep whatever an earlier call wrote.
            if (hasSkill)
            {
                SetParam(usePoint, UpNum, skillId1, skilllv1, skillId2, skilllv2, true);
            }
        }

        /// <summary>
        /// 衣装のパラメータをセットする
        /// </summary>
        /// <param name="_data"></param>
        public void SetCostumeParam(CostumeData _data, int usePoint, int UpNum)
        {
            // Same flow as the weapon setter; here the costume master table is looked up twice
            // below by costumeId.
            var masterCostumeData   = GameSystem.instance.master_data_service.masterCharacterCostumes;
            var skillLvUp           = GameSystem.instance.master_data_service.masterSkillLevelUps;

            _PartnerIcon.chanageIcon(
                Common.ItemIcon.ItemCategory.Costume, _data.costumeId, _data.costumeLevel, _data.evolution, masterCostumeData[_data.costumeId].characterId, masterCostumeData[_data.costumeId].rarity);

            bool hasSkill   = false;
            int skillId1    = 0;
            int skilllv1    = 0;
            int skillId2    = 0;
            int skilllv2    = 0;

            if (_data.skillLvUpId1 > 0)
            {
                hasSkill    = true;
                skillId1    = skillLvUp[_data.skillLvUpId1].skillId;
                skilllv1    = skillLvUp[_data.skillLvUpId1].level;
            }
            if (_data.skillLvUpId2 > 0)
            {
                hasSkill    = true;
                skillId2    = skillLvUp[_data.skillLvUpId2].skillId;
                skilllv2    = skillLvUp[_data.skillLvUpId2].level;
            }

            if (hasSkill)
            {
                // false selects the costume wording in the confirmation text.
                SetParam(usePoint, UpNum, skillId1, skilllv1, skillId2, skilllv2, false);
            }
        }

        /// <summary>
        /// パラメータをセット
        /// </summary>
        private void SetParam(int usePoint, int upNum, int skillId1, int skillLv1, int skillId2, int skillLv2, bool isWeapon)
        {
            // The shadow is turned off only on this path, that is, only when the item has at least
            // one skill.
            _PartnerIcon.setShadow(false);
            _BeforeSkill.SetParam(skillId1, skillLv1, skillId2, skillLv2);
            // Both after levels add the same upNum: levels 3 and 0 with upNum 2 become 5 and 2, so
            // an empty slot with id 0 still gets 0 + upNum as its after level.
            _AfterSkill. SetParam(skillId1, skillLv1 + upNum, skillId2, skillLv2 + upNum);

            // The text names a weapon (武装) by default and switches to costume (衣装) when isWeapon
            // is false.
            var centerStr = "武装";
            if (isWeapon == false)
            {
                centerStr = "衣装";
            }
            // usePoint is inserted as a plain integer; the message asks the player to confirm
            // spending that many reinforcement points on the item's skills.
            _CenterLabel.text = "強化ポイントを" + usePoint + "使用して\n" + centerStr + "のスキルの強化をおこないます。\nよろしいですか？";
        }
    }
}
