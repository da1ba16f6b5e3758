/*
 * Fills one skill row: the description and stat name go in as given, and the level and increase
 * amount go in as plain integer text.
 */
using UnityEngine;

public class Awake_StepOne_Param_SkillCtrl : MonoBehaviour {

	[SerializeField]
	private UILabel	_SentenceLabel;
	[SerializeField]
	private UILabel	_LevelLabel;
	[SerializeField]
	private UILabel	_UpParamLabel;
	[SerializeField]
	private UILabel	_UpNum;

	public void SetParam( string sentence , int level ,string upParam, int upNum)
	{
		_SentenceLabel.text	= sentence;
		_LevelLabel.text	= level.ToString();
		_UpParamLabel.text	= upParam;
		_UpNum.text			= upNum.ToString();
	}
}
