/*
 * Upper half of the equip menu, which exposes the character and item parameter windows so other
 * code can fill them.
 */
using UnityEngine;

namespace TeamEdit.EquipMenu
{
    public class EquipUpperUIMenu : Common.MenuUIBase
    {
        [SerializeField]
        private EquipCharaParamWindow   equip_chara_param_window_;
        public EquipCharaParamWindow equip_chara_param_window { get { return equip_chara_param_window_; } }

        [SerializeField]
        private EquipItemParamWindow    equip_item_param_window_;
        public EquipItemParamWindow equip_item_param_window { get { return equip_item_param_window_; } }
    }
}
