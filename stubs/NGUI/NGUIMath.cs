// Part of the NGUI stand-in: NGUIMath, the UI's arithmetic.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// A rectangle in pixels of a texture (y from the top) as texture coordinates (0..1, y from the bottom).
	/// </summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0)
		{
			return rect;
		}
		return new Rect(rect.xMin / width, 1f - rect.yMax / height, (rect.xMax - rect.xMin) / width, (rect.yMax - rect.yMin) / height);
	}

	/// <summary>
	/// The rectangle that the enabled widgets under content (content included) cover, in the space of relativeTo.
	/// Empty (zero size at the origin) when there is none.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool found = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (var widget in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!widget.enabled)
			{
				continue;
			}
			var offset = widget.pivotOffset;
			float x0 = -offset.x * widget.width;
			float y0 = -offset.y * widget.height;
			for (int i = 0; i < 4; ++i)
			{
				var corner = new Vector3(i < 2 ? x0 : x0 + widget.width, (i % 2) == 0 ? y0 : y0 + widget.height, 0f);
				var p = relativeTo.InverseTransformPoint(widget.transform.TransformPoint(corner));
				if (!found)
				{
					min = p;
					max = p;
					found = true;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
