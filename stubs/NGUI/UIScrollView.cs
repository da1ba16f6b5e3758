// Part of the NGUI stand-in: UIScrollView, which scrolls the widgets under a clipping panel.
using UnityEngine;

/// <summary>
/// Scrolling moves the object (the content) and moves the panel's clip offset back by as much, so that the visible region stays in place.
/// A drag amount of (0,0) shows the top left of the content, (1,1) its bottom right.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	/// <summary>
	/// The axes it scrolls along (both, unless a prefab says otherwise: the prefabs are not there).
	/// </summary>
	public Movement movement = Movement.Unrestricted;
	public float momentumAmount = 35f;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;

	Bounds bounds_;
	bool bounds_valid_;
	bool ignore_scroll_bar_;

	public UIPanel panel
	{
		get
		{
			return GetComponent<UIPanel>();
		}
	}

	/// <summary>
	/// The host sends presses and clicks, never drags: the view is never being dragged.
	/// </summary>
	public bool isDragging
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// What the content's widgets cover, in the scroll view's space (kept until InvalidateBounds).
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!bounds_valid_)
			{
				bounds_ = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
				bounds_valid_ = true;
			}
			return bounds_;
		}
	}

	bool canMoveHorizontally
	{
		get
		{
			return movement != Movement.Vertical;
		}
	}

	bool canMoveVertically
	{
		get
		{
			return movement != Movement.Horizontal;
		}
	}

	/// <summary>
	/// Whether the content is taller than the visible region.
	/// </summary>
	public bool shouldMoveVertically
	{
		get
		{
			return canMoveVertically && Mathf.RoundToInt(bounds.size.y - panel.finalClipRegion.w) > 0;
		}
	}

	public void InvalidateBounds()
	{
		bounds_valid_ = false;
	}

	/// <summary>
	/// Scrolls back to the top left of the content.
	/// </summary>
	public void ResetPosition()
	{
		InvalidateBounds();
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>
	/// Scrolls so that the visible region stands at x (left 0 .. right 1) and y (top 0 .. bottom 1) of the content.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		var b = bounds;
		if (b.size.x == 0f && b.size.y == 0f)
		{
			return;
		}
		var min = b.center - b.extents;
		var max = b.center + b.extents;
		var clip = panel.finalClipRegion;
		float cx = Mathf.Lerp(min.x + clip.z * 0.5f, max.x - clip.z * 0.5f, x);
		float cy = Mathf.Lerp(max.y - clip.w * 0.5f, min.y + clip.w * 0.5f, y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - cx : 0f, canMoveVertically ? clip.y - cy : 0f, 0f));
		if (!updateScrollbars)
		{
			return;
		}
		UpdateScrollbars();
	}

	/// <summary>
	/// Moves the content by relative, the visible region staying in place.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		var p = panel;
		p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>
	/// Sets the vertical scroll bar to where the visible region stands in the content.
	/// </summary>
	public void UpdateScrollbars()
	{
		if (verticalScrollBar == null)
		{
			return;
		}
		var b = bounds;
		var clip = panel.finalClipRegion;
		float range = b.size.y - clip.w;
		float top = b.center.y + b.extents.y;
		ignore_scroll_bar_ = true;
		verticalScrollBar.value = range > 0f ? Mathf.Clamp01((top - clip.w * 0.5f - clip.y) / range) : 0f;
		var bar = verticalScrollBar as UIScrollBar;
		if (bar != null)
		{
			bar.barSize = b.size.y > 0f ? Mathf.Clamp01(clip.w / b.size.y) : 1f;
		}
		ignore_scroll_bar_ = false;
	}

	/// <summary>
	/// Scrolls to where the vertical scroll bar stands.
	/// </summary>
	public void UpdatePosition()
	{
		if (verticalScrollBar == null || ignore_scroll_bar_)
		{
			return;
		}
		var b = bounds;
		var clip = panel.finalClipRegion;
		float width = b.size.x - clip.z;
		float x = width > 0f ? Mathf.Clamp01((clip.x - clip.z * 0.5f - (b.center.x - b.extents.x)) / width) : 0f;
		SetDragAmount(x, verticalScrollBar.value, false);
	}

	/// <summary>
	/// Called when the scroll bar moved.
	/// </summary>
	public void OnScrollBar()
	{
		UpdatePosition();
	}

	/// <summary>
	/// A press on the view or an item; without drags it moves nothing.
	/// </summary>
	public void Press(bool pressed)
	{
	}
}
