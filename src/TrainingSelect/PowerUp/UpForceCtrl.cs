/*
 * Shows a skill's name and the percentage it rises on enhancement, both read from master data with
 * the same skill ID as the key.
 */
using UnityEngine;

/*
スキルを強化した際に上がるパラメータを表示するコントローラー
skillId: master_skillのID
*/
namespace TrainingSelect_PowerUp
{
    public class UpForceCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _UpText;
        [SerializeField]
        UILabel _UpPoint;

        public void SetParam(int skillId)
        {
            MasterSkills skill = GameSystem.instance.master_data_service.masterSkills;
            MasterSkillLevelUps up = GameSystem.instance.master_data_service.masterSkillLevelUps;

            _UpText.text = skill[skillId].skillName;
            // For a multiplPoint of 20, the label reads 20%アップ.
            _UpPoint.text = up[skillId].multiplPoint + "%アップ";
        }
    }
}
