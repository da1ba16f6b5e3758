// Part of the NGUI stand-in: UIDragDropItem, the base of an item that can be dragged and dropped (the host sends no drags, so no drag starts).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>
	/// Called on the copy that a drag makes of the item.
	/// </summary>
	protected virtual void OnClone(GameObject original)
	{
	}

	/// <summary>
	/// Called when the dragged item is let go over surface.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
	}
}
