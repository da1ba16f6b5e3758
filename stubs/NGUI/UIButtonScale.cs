// Part of the NGUI stand-in: UIButtonScale, which in NGUI scales a button while it is hovered or pressed (a visual effect: nothing is drawn here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}
