/*
 * Owns the reused cell objects for UIScrollableGrid. Initialize clones the prefab under the grid
 * once per cell. Set moves one cell to a position and shows a data element through action, or
 * hides the cell. Reflesh re-applies each cell's last index and position after the data has
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 一覧データ: prefab のインスタンスを使い回し、データを action で表示する
 */
public class UIScrollableGridData_Action<ItemType, DataType> : UIScrollableGridDataInterface where ItemType : Component
{
	/// <summary>
	/// 表示に使うオブジェクトの元
	/// </summary>
	public GameObject prefab;

	/// <summary>
	/// 全データ
	/// </summary>
	public DataType[] data;

	/// <summary>
	/// データをアイテムに表示する
	/// </summary>
	public Action<ItemType, DataType> action;

	/// <summary>
	/// 使い回しているアイテム (Initialize で作る)
	/// </summary>
	public List<ItemType> items = new List<ItemType>();

	/// <summary>
	/// Each cell's last data index and position, in the same order as items, kept for Reflesh.
	/// </summary>
	private List<int> data_indices_ = new List<int>();
	private List<Vector3> positions_ = new List<Vector3>();

	public int data_length
	{
		get { return data != null ? data.Length : 0; }
	}

	public void Initialize(Transform parent, int count)
	{
		// Earlier cells are cleared first, so calling Initialize again replaces them instead of
		// adding more.
		Dispose();
		for (int i = 0; i < count; i++)
		{
			var obj = NGUITools.AddChild(parent.gameObject, prefab);
			// Cells start hidden with index -1 until their first Set.
			obj.SetActive(false);
			items.Add(obj.GetComponent<ItemType>());
			data_indices_.Add(-1);
			positions_.Add(Vector3.zero);
		}
	}

	public void Dispose()
	{
		foreach (var item in items)
		{
			if (item != null)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		items.Clear();
		data_indices_.Clear();
		positions_.Clear();
	}

	public void Set(int obj_index, int data_index, Vector3 position)
	{
		if (obj_index < 0 || obj_index >= items.Count)
		{
			return;
		}
		data_indices_[obj_index] = data_index;
		positions_[obj_index] = position;
		var item = items[obj_index];
		// An index below 0 or past the end, as in a last row that is not full, hides the cell
		// without calling action.
		bool has_data = data_index >= 0 && data_index < data_length;
		item.gameObject.SetActive(has_data);
		if (has_data)
		{
			item.transform.localPosition = position;
			if (action != null)
			{
				action(item, data[data_index]);
			}
		}
	}

	/// <summary>
	/// データが変わった時: 表示中のアイテムを表示し直す
	/// </summary>
	public void Reflesh()
	{
		for (int i = 0; i < items.Count; i++)
		{
			Set(i, data_indices_[i], positions_[i]);
		}
	}
}
