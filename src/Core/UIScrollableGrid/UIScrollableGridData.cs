/*
 * Uses each item's own SetData as the action, so a cell shows its data element just by
 * implementing the item interface.
 */
using UnityEngine;

/**
 * 一覧データ: アイテムが UIScrollableGridItemInterface.SetData で自分を表示する
 */
public class UIScrollableGridData<ItemType, DataType> : UIScrollableGridData_Action<ItemType, DataType> where ItemType : Component, UIScrollableGridItemInterface<DataType>
{
	public UIScrollableGridData()
	{
		action = (item, data) => item.SetData(data);
	}
}
