/*
 * Builds one reward icon. Initialize instantiates an ItemIcon prefab under this object, then a
 * count label under that icon, 80 units below its centre at depth 100. Set then picks the icon by
 * category and id and writes the count as ×N, so Initialize must run before Set.
 */
using UnityEngine;
using Common;

namespace TreasureChestOpen
{
	public class TreasureItemIcon : MonoBehaviour
	{
		[SerializeField]
		private GameObject itemPrefab;
		public ItemIcon icon { get; private set; }

		[SerializeField]
		private GameObject countPrefab;
		private UILabel label_;

		public void Initialize()
		{
			GameObject item = Instantiate(this.itemPrefab);
			icon = item.GetComponent<ItemIcon>();
			icon.transform.SetParent(transform, false);
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one * 1.0f;
			icon.setShadow(false);

			GameObject count_object = Instantiate(this.countPrefab);
			this.label_ = count_object.GetComponent<UILabel>();
			this.label_.transform.SetParent(item.transform, false);
			this.label_.transform.localScale = Vector3.one * 1.0f;
			this.label_.transform.localPosition = new Vector3(0.0f, -80.0f, 0.0f);
			this.label_.depth = 100;
		}

		public void Set(ItemIcon.ItemCategory category, int id, int count)
		{
			this.icon.chanageIcon(category, id);
			this.label_.text = "×" + count;
		}
	}
}
