/*
 * Exposes the inspector-assigned AP and BP recovery timers through read-only properties.
 */
using UnityEngine;

public class UserTimeManager : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private APRecoveryTimerController ap_time_controller_;
	public APRecoveryTimerController ap_time_controller
	{
		get{ return ap_time_controller_; }
	}

	[SerializeField]
	private BPRecoveryTimerController bp_time_controller_;
	public BPRecoveryTimerController bp_time_controller
	{
		get{ return bp_time_controller_; }
	}
	#endregion
}
