// Part of the NGUI stand-in: UIGrid, which places its children in cells of a fixed size.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reposition puts the children, in their order, in cells of cellWidth x cellHeight: along a row (Horizontal) or a column (Vertical),
/// maxPerLine to a line (0: one line), the first at the grid's origin.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>
	/// Whether inactive children are left out (no cell, not in GetChildList).
	/// </summary>
	public bool hideInactive = false;
	/// <summary>
	/// Set to have the grid repositioned in its next Update.
	/// </summary>
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	/// <summary>
	/// The children in their order (without the inactive ones if hideInactive).
	/// </summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			var child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		var list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>
	/// Makes trans a child of the grid and repositions.
	/// </summary>
	public void AddChild(Transform trans)
	{
		if (trans != null)
		{
			trans.parent = transform;
			Reposition();
		}
	}

	/// <summary>
	/// Leaves trans out of the cells (it stays a child: the callers take it out themselves) and places the others.
	/// </summary>
	public bool RemoveChild(Transform trans)
	{
		var list = GetChildList();
		if (!list.Remove(trans))
		{
			return false;
		}
		Place(list);
		return true;
	}

	public void Reposition()
	{
		repositionNow = false;
		Place(GetChildList());
	}

	void Place(List<Transform> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			var t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
		}
	}
}
