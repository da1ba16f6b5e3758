// Part of the NGUI stand-in: TweenPosition, a tween of the position of its object.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>
	/// Whether from and to are world positions rather than local ones.
	/// </summary>
	public bool worldSpace = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		var position = Vector3.Lerp(from, to, factor);
		if (worldSpace)
		{
			transform.position = position;
		}
		else
		{
			transform.localPosition = position;
		}
	}
}
