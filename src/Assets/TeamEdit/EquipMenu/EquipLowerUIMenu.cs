/*
 * Lower half of the equip menu, which exposes its item list to other code.
 */
using UnityEngine;

namespace TeamEdit.EquipMenu
{
	public class EquipLowerUIMenu : Common.MenuUIBase
	{
		[SerializeField]
		private EquipItemList	equip_item_list_;
		public EquipItemList equip_item_list { get { return equip_item_list_; } }

	}
}
