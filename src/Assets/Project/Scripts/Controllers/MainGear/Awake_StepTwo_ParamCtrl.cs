/*
 * Fills the second step's before and after star rows and level labels, starting from the current
 * values.
 */
using UnityEngine;

public class Awake_StepTwo_ParamCtrl : MonoBehaviour {

	[SerializeField] private Awake_StepTwo_Param_StarCtrl				_BeforeStar;
	[SerializeField] private Awake_StepTwo_Param_BeforeLevelCtrl		_BeforeLevel;
	[SerializeField] private Awake_StepTwo_Param_StarCtrl				_AfterStar;
	[SerializeField] private Awake_StepTwo_Param_AfterLevelCtrl			_AfterLevel;

	public void SetStarParam( int evolNum , int evolMax )
	{
		_BeforeStar.SetParam( evolNum , evolMax );
		// Here evolNum is the current count, so the after row lights one star more: evolNum 2 with
		// evolMax 5 lights 2 stars, then 3.
		_AfterStar.SetParam( evolNum+1 , evolMax );
	}

	public void SetLevelParam( int nowLevel , int afterLevel )
	{
		_BeforeLevel.SetParam( nowLevel );
		_AfterLevel.SetParam( afterLevel , afterLevel-nowLevel );
	}
}
