// Part of the NGUI stand-in: UIWrapContent, which keeps a few children of a scroll view in a loop: one that scrolls out of one end comes back at the other.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The children stand itemSize apart along the scroll direction (across, unless the scroll view scrolls only vertically).
/// WrapContent moves a child that has gone farther than half the loop from the centre of the visible region to the other end;
/// with cullContent, the children outside the visible region are made inactive.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool cullContent = true;

	UIScrollView FindScrollView()
	{
		return NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	bool IsHorizontal(UIScrollView scroll_view)
	{
		return scroll_view == null || scroll_view.movement != UIScrollView.Movement.Vertical;
	}

	List<Transform> Children()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			list.Add(transform.GetChild(i));
		}
		return list;
	}

	void Update()
	{
		WrapContent();
	}

	/// <summary>
	/// Puts the children in their order along the scroll direction, itemSize apart from the origin, and wraps them.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		bool horizontal = IsHorizontal(FindScrollView());
		var list = Children();
		if (horizontal)
		{
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		}
		else
		{
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		}
		for (int i = 0; i < list.Count; ++i)
		{
			var t = list[i];
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
		WrapContent();
	}

	public void WrapContent()
	{
		var scroll_view = FindScrollView();
		if (scroll_view == null)
		{
			return;
		}
		var panel = scroll_view.panel;
		bool horizontal = IsHorizontal(scroll_view);
		var list = Children();
		float extents = itemSize * list.Count * 0.5f;
		var clip = panel.finalClipRegion;
		var center = transform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		float half_view = (horizontal ? clip.z : clip.w) * 0.5f;
		foreach (var t in list)
		{
			var pos = t.localPosition;
			float distance = horizontal ? pos.x - center.x : pos.y - center.y;
			if (distance < -extents || distance > extents)
			{
				float shift = distance < 0f ? extents * 2f : -extents * 2f;
				if (horizontal)
				{
					pos.x += shift;
				}
				else
				{
					pos.y += shift;
				}
				t.localPosition = pos;
				distance += shift;
			}
			if (cullContent)
			{
				bool visible = Mathf.Abs(distance) < half_view + itemSize * 0.5f;
				if (t.gameObject.activeSelf != visible)
				{
					t.gameObject.SetActive(visible);
				}
			}
		}
	}
}
