/*
 * Forwards each stat of the Awake step-one panel to its own sub-controller: attack, current and
 * maximum level, and two separate skill rows.
 */
using UnityEngine;

public class Awake_StepOne_ParamCtrl : MonoBehaviour {

	[SerializeField]
	private Awake_StepOne_Param_AttackCtrl	_AttackCtrl;
	[SerializeField]
	private Awake_StepOne_Param_LevelCtrl	_LevelCtrl;
	[SerializeField]
	private Awake_StepOne_Param_SkillCtrl	_Skill1Ctrl;
	[SerializeField]
	private Awake_StepOne_Param_SkillCtrl	_Skill2Ctrl;

	public void SetAttackParam( int attack )
	{
		_AttackCtrl.SetParam( attack );
	}

	public void SetLevelCtrl( int nowLevel , int maxLevel )
	{
		_LevelCtrl.SetParam( nowLevel , maxLevel );
	}

	public void SetSkill1Param( string sentence , int level ,string upParam , int upNum )
	{
		// The row is switched on before it is filled. Nothing here switches it off again, so
		// hiding an empty row is left to the parent Skill object.
		_Skill1Ctrl.gameObject.SetActive( true );
		_Skill1Ctrl.SetParam( sentence, level, upParam, upNum );
	}

	public void SetSkill2Param( string sentence , int level ,string upParam , int upNum )
	{
		_Skill2Ctrl.gameObject.SetActive( true );
		_Skill2Ctrl.SetParam( sentence, level, upParam, upNum );
	}
}
