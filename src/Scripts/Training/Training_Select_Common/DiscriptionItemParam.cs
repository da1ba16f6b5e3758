/*
 * Shows the master item name and the owned count, e.g. cnt 5 as ×5.
 */
using UnityEngine;
using WebClient.Struct;

namespace TrainingSelect_Common
{
	public class DiscriptionItemParam : MonoBehaviour {

		[SerializeField]
		private UILabel _ItemName;
		[SerializeField]
		private UILabel _ItemCount;

		public void Initialize(WebClient.Struct.Item _data, MasterItemData masterItem)
		{
			_ItemName.text = masterItem.itemName;
			_ItemCount.text = "×" + _data.cnt;
		}
	}
}
