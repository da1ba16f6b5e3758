/*
 * Sorts the inherited equipment list by durability (hp_) or agility (spd_), ascending or
 * descending, and passes the sorted array with a label to update_event_. Ties fall back to
 * equip_id_ in the same direction, so equal stats keep a stable order.
 */
using UnityEngine;
using System.Linq;

namespace TeamEdit.EquipMenu
{
  public class EquipCostumeSortWindow : EquipSortWindowBase
  {
    #region ソート
    public void pushHpAscendingSort()
    {
      var sorted_item = equip_data_list_
        .OrderBy(tmp => tmp.hp_).ThenBy(tmp => tmp.equip_id_);

      update_event_(sorted_item.ToArray(), "耐久力昇順");
    }

    public void pushHpDescendingSort()
    {
      var sorted_item = equip_data_list_
        .OrderByDescending(tmp => tmp.hp_).ThenByDescending(tmp => tmp.equip_id_);

      update_event_(sorted_item.ToArray(), "耐久力降順");
    }

    public void pushSpdAscendingSort()
    {
      var sorted_item = equip_data_list_
        .OrderBy(tmp => tmp.spd_).ThenBy(tmp => tmp.equip_id_);

      update_event_(sorted_item.ToArray(), "機敏さ昇順");
    }

    public void pushSpdDescendingSort()
    {
      var sorted_item = equip_data_list_
        .OrderByDescending(tmp => tmp.spd_).ThenByDescending(tmp => tmp.equip_id_);

      update_event_(sorted_item.ToArray(), "機敏さ降順");
    }
    #endregion  //  ソート
  }
}
