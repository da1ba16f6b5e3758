/*
 * Base sort window for equipment lists. It keeps the list passed on open and, on each sort button,
 * hands a newly ordered array and its label text to the stored delegate. Every order breaks ties
 * on equip_id_ in the same direction as the main key, so items with equal rarity or level still
 * come out in a fixed order. initSort uses only its arguments, so it can run before the window has
 * ever been opened.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TeamEdit.EquipMenu
{
	public class EquipSortWindowBase : MonoBehaviour
	{
		public delegate void UpdateEventDelegate(EquipData[] in_sort_item_list, string in_sort_text);

		[SerializeField]
		protected List<UIButton>		button_list_ = new List<UIButton>();

		protected UpdateEventDelegate	update_event_;

		// 通過してきたデータ保持用変数
		protected EquipData[]			equip_data_list_;


		// 装備枠を開けるたびに呼び出し
		public virtual void openSortWindow(EquipData[] in_sort_item_list, UpdateEventDelegate in_update_event)
		{
			// Re-enables the buttons in button_list_ each time the window opens.
			_setButtonEnabled(true);
			equip_data_list_ = in_sort_item_list;
			update_event_ = in_update_event;
		}

		/// <summary>
		/// Example: rarities 3, 5, 5 with ids 1, 2, 7 come out in the order id 7, id 2, id 1.
		/// </summary>
		public void initSort(EquipData[] in_sort_item_list, UpdateEventDelegate in_event)
        {
			in_event(in_sort_item_list.OrderByDescending(tmp => tmp.rarity_).ThenByDescending(tmp => tmp.equip_id_).ToArray(), "レア度降順");
		}

		// レア度昇順
		public void pushRareityAscendingSort()
		{
			update_event_(equip_data_list_.OrderBy(tmp => tmp.rarity_).ThenBy(tmp => tmp.equip_id_).ToArray(), "レア度昇順");
		}

		// レア度降順
		public void pushRareityDescendingSort()
		{
			update_event_(equip_data_list_.OrderByDescending(tmp => tmp.rarity_).ThenByDescending(tmp => tmp.equip_id_).ToArray(), "レア度降順");
		}

		// レベル昇順
		public void pushLvAscendingSort()
		{
			update_event_(equip_data_list_.OrderBy(tmp => tmp.lv_).ThenBy(tmp => tmp.equip_id_).ToArray(), "レベル昇順");
		}

		// レベル降順
		public void pushLvDescendingSort()
		{
			update_event_(equip_data_list_.OrderByDescending(tmp => tmp.lv_).ThenByDescending(tmp => tmp.equip_id_).ToArray(), "レベル降順");
		}

		private void _setButtonEnabled(bool in_enabled)
        {
            foreach(UIButton button in button_list_)
            {
				button.isEnabled = true;
            }
		}
	}
}
