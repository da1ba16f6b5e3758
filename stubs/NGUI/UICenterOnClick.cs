// Part of the NGUI stand-in: UICenterOnClick, which centres a scroll view on the item that is tapped.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		var center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled)
		{
			center.CenterOn(transform);
		}
	}
}
