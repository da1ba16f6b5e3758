/*
 * Writes the given item name into the new-equipment label.
 */
using UnityEngine;

namespace Present
{
	public class NewEquipCtrl : MonoBehaviour
	{
		[SerializeField] private UILabel	_ItemName			= null;

		public void SetParam(string ItemName)
		{
			_ItemName.text = ItemName;
		}
	}
}
