// Part of the NGUI stand-in: UICamera, which in NGUI turns screen touches into the UI's messages.
using UnityEngine;

/// <summary>
/// Here the host sends the press and click messages of a touch itself (GameObject.SendMessage): no screen touch passes through the UI to the world behind it.
/// </summary>
public class UICamera : MonoBehaviour
{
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
