/*
 * Looks up an item's display name in master data by item type, optionally wrapped in corner
 * brackets.
 */
using UnityEngine;
using Master;


namespace Trade
{
    public static class TradeUtility
    {

        /// <summary>
        /// Type 1 reads weapons and type 2 reads costumes by itemId; any other type reads items
        /// under the key itemId_itemType, so 7 and 3 give 7_3. A null entry leaves the name empty,
        /// so with bracket set only the bracket pair is returned.
        /// </summary>
        public static string GetItemName(TradeAPIData.BaseItemCnt in_item, bool bracket)
        {
            string name = string.Empty;

            if (in_item.itemType == 1)
            {
                MasterCharacterWeaponsData data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_item.itemId];
                if (data != null)
                {
                    name = data.weaponName;
                }

            }
            else if (in_item.itemType == 2)
            {
                MasterCharacterCostumeData itemOwned = GameSystem.instance.master_data_service.masterCharacterCostumes[in_item.itemId];
                if (itemOwned != null)
                {
                    name = itemOwned.costumeName;
                }
            }
            else
            {
                MasterItemData itemOwned = GameSystem.instance.master_data_service.masterItems[in_item.itemId + "_" + in_item.itemType];
                if (itemOwned != null)
                {
                    name = itemOwned.itemName;
                }
            }
            if (!bracket)
            {
                return name;
            }

            return "『" + name + "』";
        }
    }
}
