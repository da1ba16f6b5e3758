/*
 * Writes the current and maximum level into two separate labels as plain integers, without
 * comparing or clamping them.
 */
using UnityEngine;

public class Awake_StepOne_Param_LevelCtrl : MonoBehaviour {

	[SerializeField]
	private UILabel	_NowLevelLabel;
	[SerializeField]
	private UILabel	_MaxLevelLabel;

	public void SetParam( int nowLevel , int maxLevel )
	{
		_NowLevelLabel.text = nowLevel.ToString();
		_MaxLevelLabel.text = maxLevel.ToString();
	}

}
