// Part of the NGUI stand-in: RealTime, the frame time that ignores the time scale.
using UnityEngine;

/// <summary>
/// Frame time for the UI.
/// </summary>
public static class RealTime
{
	/// <summary>
	/// The time the last frame took, whatever Time.timeScale.
	/// </summary>
	public static float deltaTime
	{
		get
		{
			return Time.unscaledDeltaTime;
		}
	}
}
