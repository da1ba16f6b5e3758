// Part of the NGUI stand-in: SpringPanel, which moves a scroll view's panel to a target over the frames of the player loop.
using UnityEngine;

/// <summary>
/// While enabled, moves the panel's position toward target (the panel's clip region stays where it is, so the content scrolls),
/// faster the greater strength; on arrival it stops and calls onFinished.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	/// <summary>
	/// Starts (or restarts) the spring of go toward pos.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		var before = transform.localPosition;
		var after = Vector3.Lerp(before, target, 1f - System.MathF.Exp(-strength * RealTime.deltaTime));
		bool arrived = (after - target).sqrMagnitude < 0.01f;
		if (arrived)
		{
			after = target;
			enabled = false;
		}
		var scroll_view = GetComponent<UIScrollView>();
		if (scroll_view != null)
		{
			scroll_view.MoveRelative(after - before);
		}
		else
		{
			transform.localPosition = after;
			var panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
			}
		}
		if (arrived && onFinished != null)
		{
			onFinished();
		}
	}
}
