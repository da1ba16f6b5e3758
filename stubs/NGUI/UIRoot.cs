// Part of the NGUI stand-in: UIRoot, the top of a UI hierarchy.
using UnityEngine;

/// <summary>
/// The root of a UI: the screen size it is laid out for.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}
