/*
 * Holds a global input-enabled flag, true by default, and notifies subscribers whenever it is set.
 */
using UnityEngine;

public class InputService {
	private bool is_input_enable = true;
	public bool isInputEnable {
		get { return is_input_enable; }
		set
		{
			is_input_enable = value;
			// Fires on every set, even when the value has not changed.
			if(onSetInpuEnable != null)
			{
				onSetInpuEnable(value);
			}
		}
	}
	
	public event System.Action<bool> onSetInpuEnable = null;
}
