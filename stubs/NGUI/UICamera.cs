// Part of the NGUI stand-in: UICamera, which in NGUI turns screen touches into the UI's messages.
using UnityEngine;

/// <summary>
/// Here the host sends the press, drag and click messages of a touch itself (GameObject.SendMessage): no screen touch passes through the UI to the world behind it.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// A touch: here only the object it drags (a dragged item may hand the drag to its copy).
	/// </summary>
	public class MouseOrTouch
	{
		public GameObject dragged;
	}

	/// <summary>
	/// The touch being handled.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// The object under the touch (the host sets it where the finger is let go).
	/// </summary>
	public static GameObject hoveredObject;

	/// <summary>
	/// Whether the touch being handled is over a widget; touches of the screen never reach the world behind the UI here.
	/// </summary>
	public static bool isOverUI
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Tooltips are not drawn: there is none to cancel.
	/// </summary>
	public static void CancelNextTooltip()
	{
	}
}
