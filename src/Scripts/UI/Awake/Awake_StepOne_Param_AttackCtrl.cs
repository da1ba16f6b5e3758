/*
 * Shows the attack value in one label as a plain integer.
 */
using UnityEngine;

public class Awake_StepOne_Param_AttackCtrl : MonoBehaviour {

	[SerializeField]
	private UILabel	_NumLabel;

	public void SetParam( int attack )
	{
		_NumLabel.text = attack.ToString();
	}

}
