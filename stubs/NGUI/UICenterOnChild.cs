// Part of the NGUI stand-in: UICenterOnChild, which scrolls its scroll view so that one of its children stands at the centre.
using UnityEngine;

/// <summary>
/// CenterOn springs the scroll view (SpringPanel) until the child stands at the centre of the visible region, calls onCenter
/// at once and onFinished on arrival. Recenter (also when enabled) centres the child nearest to the centre.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	/// <summary>
	/// How far a drag must go to turn the page (the host sends no drags).
	/// </summary>
	public float nextPageThreshold = 0f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	GameObject centered_object_;

	public GameObject centeredObject
	{
		get
		{
			return centered_object_;
		}
	}

	void OnEnable()
	{
		Recenter();
	}

	UIScrollView FindScrollView()
	{
		return NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	/// <summary>
	/// Where t stands from the centre of the panel's visible region, in the panel's space.
	/// </summary>
	static Vector3 OffsetFromCenter(UIPanel panel, Transform t)
	{
		var clip = panel.finalClipRegion;
		var offset = panel.transform.InverseTransformPoint(t.position) - new Vector3(clip.x, clip.y, 0f);
		offset.z = 0f;
		return offset;
	}

	public void Recenter()
	{
		var scroll_view = FindScrollView();
		if (scroll_view == null)
		{
			return;
		}
		var panel = scroll_view.panel;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			var child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			float distance = OffsetFromCenter(panel, child).sqrMagnitude;
			if (distance < min)
			{
				min = distance;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	public void CenterOn(Transform target)
	{
		var scroll_view = FindScrollView();
		if (target != null && scroll_view != null)
		{
			var panel = scroll_view.panel;
			var movement = scroll_view.movement;
			var offset = OffsetFromCenter(panel, target);
			if (movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0f;
			}
			else if (movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0f;
			}
			var spring = SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength);
			spring.onFinished = onFinished;
			centered_object_ = target.gameObject;
		}
		else
		{
			centered_object_ = null;
		}
		if (onCenter != null)
		{
			onCenter(centered_object_);
		}
	}
}
