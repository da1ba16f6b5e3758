// Part of the NGUI stand-in: UIEventTrigger, which runs lists of callbacks on the messages of a touch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OnPress(true) runs onPress, OnPress(false) runs onRelease, OnClick runs onClick.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}
