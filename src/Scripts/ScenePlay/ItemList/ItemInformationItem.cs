/*
 * Shows one owned item as a list row: labels are filled from master data for a server item, a
 * single icon child is kept, and pushItem raises on_push_ with the item last given to setItemData.
 */
using UnityEngine;
using PathologicalGames;
using WebClient.API;
using WebClient.Struct;
using Common;

namespace ItemList
{
    public class ItemInformationItem : MonoBehaviour
    {
        [SerializeField]
        private UILabel name_;
        [SerializeField]
        private UILabel count_;
        [SerializeField]
        private UILabel desctiption_;
        [SerializeField]
        private ItemIcon icon_prefab_;

        private ItemIcon icon_;
        private Item item_;

		public event System.Action<Item> on_push_;

        public void setItemData(Item in_item)
        {
            item_ = in_item;
            // Master data is keyed by id and type joined with an underscore, e.g. id 12 of type 3
            // looks up "12_3".
            string name = in_item.id.ToString() + "_" + in_item.type.ToString();
            MasterItemData data = GameSystem.instance.master_data_service.masterItems[name];

            name_.text = data.itemName;
            desctiption_.text = data.description;
            count_.text = "所持数:" + in_item.cnt;

            CreateIcon();
            icon_.chanageIcon((Common.ItemIcon.ItemCategory)in_item.type, in_item.id, 0);

        }

        /// <summary>
        /// アイコンを作る
        /// </summary>
        private void CreateIcon()
        {
            // The icon is created once and then reused, so a pooled row that receives new data
            // only changes the icon's content.
            if (null != icon_) return;

            icon_ = GameObject.Instantiate<ItemIcon>(icon_prefab_);
            Transform icon_transform = icon_.transform;
            icon_transform.SetParent(transform, false);
            // The icon is parented without keeping its world position, so this fixed local offset
            // and unit scale apply inside the row.
            icon_transform.localPosition = new Vector3(-330, 6, 0);

            icon_transform.localScale = new Vector3(1f,1f,1f);
        }

		private void pushItem()
		{
			if (on_push_ != null)
				on_push_(item_);
        } 

    }
}
