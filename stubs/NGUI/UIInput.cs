// Part of the NGUI stand-in: UIInput, a text field.
using UnityEngine;

/// <summary>
/// Keeps the text typed in.
/// </summary>
public class UIInput : MonoBehaviour
{
	[SerializeField] string value_ = "";

	public string value
	{
		get
		{
			return value_;
		}
		set
		{
			value_ = value ?? "";
		}
	}
}
