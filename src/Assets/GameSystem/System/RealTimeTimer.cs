/*
 * Counts whole seconds of real time since a start point using Time.realtimeSinceStartup, so
 * timeScale does not affect it. Update raises on_change each time the floored count changes.
 */
using UnityEngine;

/// <summary>
/// 実時間の経過秒数を数え、秒が変わるたびに通知する
/// </summary>
public class RealTimeTimer : MonoBehaviour
{
	public delegate void ChangeEventHandler( int elapsed_time );

	/// <summary>
	/// 経過秒数が変わった時
	/// </summary>
	public event ChangeEventHandler on_change;

	private float start_time_;
	private int elapsed_time_;

	/// <summary>
	/// 経過秒数
	/// </summary>
	public int elapsed_time
	{
		get { return elapsed_time_; }
	}

	/// <summary>
	/// start_time(Time.realtimeSinceStartup)からの経過秒数
	/// </summary>
	public static int CalculateElapsedTime( float start_time )
	{
		// Floored, so 2.9 seconds elapsed gives 2.
		return Mathf.FloorToInt( Time.realtimeSinceStartup - start_time );
	}

	/// <summary>
	/// 今から数え直す
	/// </summary>
	public void ResetTimer()
	{
		ResetTimer( Time.realtimeSinceStartup );
	}

	/// <summary>
	/// start_time から数え直す
	/// </summary>
	public void ResetTimer( float start_time )
	{
		start_time_ = start_time;
		// Resets the count without raising on_change; Update notifies only on the next change.
		elapsed_time_ = CalculateElapsedTime( start_time_ );
	}

	private void Awake()
	{
		ResetTimer();
	}

	private void Update()
	{
		int elapsed_time = CalculateElapsedTime( start_time_ );
		if( elapsed_time != elapsed_time_ )
		{
			elapsed_time_ = elapsed_time;
			if( on_change != null )
			{
				on_change( elapsed_time_ );
			}
		}
	}
}
