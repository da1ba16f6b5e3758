// Part of the NGUI stand-in: UIDragScrollView, which in NGUI hands the drags of an item to its scroll view (the host sends no drags).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
