/*
 * Toggles a text indicator object; IsActive reads that object's own flag and ignores inactive
 * parents.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {
	[SerializeField]
	GameObject text_indicator_;

	public void SetActive(bool is_active)
	{
		text_indicator_.SetActive(is_active);
	}

	public bool IsActive()
	{
		return text_indicator_.activeSelf;
	}
}
