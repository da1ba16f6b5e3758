// Part of the NGUI stand-in: UITable, which places its children one after another, each in the room its widgets take.
using UnityEngine;

/// <summary>
/// Reposition puts the active children in rows of columns (0: one row), left to right and top to bottom, padding around each.
/// </summary>
public class UITable : UIWidgetContainer
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	public void Reposition()
	{
		float x = 0f;
		float y = 0f;
		float row_height = 0f;
		int column = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			var child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			var b = NGUIMath.CalculateRelativeWidgetBounds(child, child);
			var min = b.center - b.extents;
			var max = b.center + b.extents;
			child.localPosition = new Vector3(x + padding.x - min.x, y - padding.y - max.y, child.localPosition.z);
			x += b.size.x + padding.x * 2f;
			row_height = Mathf.Max(row_height, b.size.y + padding.y * 2f);
			if (columns > 0 && ++column >= columns)
			{
				column = 0;
				x = 0f;
				y -= row_height;
				row_height = 0f;
			}
		}
	}
}
