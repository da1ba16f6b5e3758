/*
 * Writes the level it is given into one label as plain digits.
 */
using UnityEngine;

public class Awake_StepTwo_Param_BeforeLevelCtrl : MonoBehaviour {

	[SerializeField] private UILabel						_LevelLabel;

	public void SetParam( int level )
	{
		_LevelLabel.text = level.ToString();
	}
}
