// Part of the NGUI stand-in: UIWidgetContainer, the base of the controls (buttons, toggles, bars, grids).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
