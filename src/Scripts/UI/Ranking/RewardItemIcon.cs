/*
 * Shows one reward as a shrunken item icon with its name and count. Initialize must run once
 * before Set, because Set draws through the icon that Initialize creates.
 */
using UnityEngine;

namespace Ranking.UI {
	public class RewardItemIcon : MonoBehaviour {
		[SerializeField]
		private UnityEngine.GameObject itemPrefab;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel countLabel;

		private Common.ItemIcon icon;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize() {
			// The item icon is built as a child of this object at 0.6 scale with its shadow turned
			// off.
			var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
			obj.name = itemPrefab.name;
			icon = obj.GetComponent<Common.ItemIcon>();
			icon.transform.SetParent(transform, false);
			icon.transform.localScale = UnityEngine.Vector3.one * 0.6f;
			icon.setShadow(false);
		}

		/// <summary>
		/// 表示の設定
		/// </summary>
		/// <param name="category">カテゴリ</param>
		/// <param name="id">アイテムID</param>
		/// <param name="name">アイテム名</param>
		/// <param name="count">個数</param>
		public void Set(Common.ItemIcon.ItemCategory category, int id, string name, int count) {
			icon.chanageIcon(category, id);
			nameLabel.text = name;
			countLabel.text = count.ToString();
		}
	}
}
