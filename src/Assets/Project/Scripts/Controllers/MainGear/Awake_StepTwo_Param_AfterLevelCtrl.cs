/*
 * Shows the resulting level and its increase wrapped as "(+n)"; level 15 with diff 5 gives "15"
 * and "(+5)".
 */
using UnityEngine;

public class Awake_StepTwo_Param_AfterLevelCtrl : MonoBehaviour {

	[SerializeField] private UILabel	_LevelLabel;
	[SerializeField] private UILabel	_DiffLevelLabel;

	public void SetParam( int level , int diffLevel )
	{
		_LevelLabel.text			=	level.ToString();
		_DiffLevelLabel.text		=	"(+" + diffLevel.ToString() + ")";
	}
}
