/*
 * Adds weapon-only sorts by attack and by range type to the base sort window, with the same
 * equip_id_ tie-break and delegate call.
 */
using System.Linq;
using UnityEngine;


namespace TeamEdit.EquipMenu
{	
	public class EquipWeaponSortWindow : EquipSortWindowBase
	{
        // 攻撃力昇順
        public void pushAtkAscendingSort()
        {
            update_event_(equip_data_list_.OrderBy(tmp => tmp.atk_).ThenBy(tmp => tmp.equip_id_).ToArray(), "攻撃力昇順");
        }

        // 攻撃力降順
        public void pushAtkDescendingSort()
        {
            update_event_(equip_data_list_.OrderByDescending(tmp => tmp.atk_).ThenByDescending(tmp => tmp.equip_id_).ToArray(), "攻撃力降順");
        }

        // 攻撃範囲
        public void pushAtkRangeSort()
        {
            // Range type sorts ascending only, and its label text carries no direction.
            update_event_(equip_data_list_.OrderBy(tmp => tmp.range_type_).ThenBy(tmp => tmp.equip_id_).ToArray(), "攻撃範囲");
        }
	}
}	// TeamEdit.EquipMenu
