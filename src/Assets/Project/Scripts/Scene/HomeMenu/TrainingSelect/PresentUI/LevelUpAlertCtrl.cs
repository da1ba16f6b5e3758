/*
 * Sets up the level-up alert in two ways. The single form looks up the item's rarity in master
 * data, draws the item in the _PartnerItem slot and shows the rare warning for rarity 1 or above.
 * The any form only toggles the warning from a flag. rare is shared between the private lookup and
 * SetParamSingle, so the lookup runs first.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class LevelUpAlertCtrl : MonoBehaviour
    {
        [SerializeField] GameObject _PartnerItem;
        [SerializeField] GameObject _RareWarningLabel;

        /// <summary>
        /// Holds the rarity from the last lookup; categories other than weapon or costume leave it
        /// unchanged.
        /// </summary>
        int rare = 0;

        /// <summary>
        /// 相棒用LevelUpアラートのパラメータを設定する
        /// </summary>
        /// <param name="in_category">アイテムカテゴリ</param>
        /// <param name="in_id">アイテムID</param>
        public void SetParamSingle(Common.ItemIcon.ItemCategory in_category, int in_id)
        {
            SetParam(in_category, in_id);
            PresentItem partnerItem = _PartnerItem.GetComponent<PresentItem>();

            // The item icon is made static here: no shadow, tag shown, and button and drag
            // scrolling turned off.
            partnerItem.SetData(in_category, in_id, 0, 0, true, null, null, 0);
            partnerItem.SetShadow(false);
            partnerItem.SetItemTag(true);
            partnerItem.SetButtonEnable(false);
            partnerItem.SetDragScrollView(false);

            if (rare >= 1)
            {
                _RareWarningLabel.gameObject.SetActive(true);
            }
            else
            {
                _RareWarningLabel.gameObject.SetActive(false);
            }
        }

        public void SetParamAny(bool in_wariningFlag)
        {
            _RareWarningLabel.SetActive(in_wariningFlag);
        }

        private void SetParam(Common.ItemIcon.ItemCategory in_category, int in_id)
        {
            if (in_category == Common.ItemIcon.ItemCategory.Weapon)
            {
                MasterCharacterWeaponsData masterData = GameSystem.instance.master_data_service.masterCharacterWeapons[in_id];
                rare = masterData.rarity;
            }
            else if (in_category == Common.ItemIcon.ItemCategory.Costume)
            {
                MasterCharacterCostumeData masterData = GameSystem.instance.master_data_service.masterCharacterCostumes[in_id];
                rare = masterData.rarity;
            }
        }
    }
}
