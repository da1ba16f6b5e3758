// Part of the NGUI stand-in: UIDragDropItem, the base of an item that can be dragged and dropped: the drag that UICamera starts
// lifts a copy of the item (cloneOnDrag), and its end hands the surface under the touch to OnDragDropRelease.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>
	/// Whether a drag lifts a copy of the item, which is destroyed when let go (the original stays where it is).
	/// </summary>
	public bool cloneOnDrag = false;

	/// <summary>
	/// The touch has started dragging the item: with cloneOnDrag the copy takes the rest of the drag.
	/// </summary>
	protected virtual void OnDragStart()
	{
		if (!enabled || !cloneOnDrag)
		{
			return;
		}
		GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
		clone.transform.localPosition = transform.localPosition;
		clone.transform.localScale = transform.localScale;
		UICamera.currentTouch.dragged = clone;
		clone.GetComponent<UIDragDropItem>().OnClone(gameObject);
	}

	/// <summary>
	/// The touch that dragged the item is let go.
	/// </summary>
	protected virtual void OnDragEnd()
	{
		if (enabled)
		{
			OnDragDropRelease(UICamera.hoveredObject);
		}
	}

	/// <summary>
	/// Called on the copy that a drag makes of the item.
	/// </summary>
	protected virtual void OnClone(GameObject original)
	{
	}

	/// <summary>
	/// Called when the dragged item is let go over surface: a copy is destroyed.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag)
		{
			transform.SetParent(null);
			Destroy(gameObject);
		}
	}
}
