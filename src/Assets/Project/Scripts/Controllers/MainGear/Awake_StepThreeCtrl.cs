/*
 * Routes the third awakening step's display data to two child controllers: icon, level and star
 * values go to the parameter controller, and the item name with its before and after counts goes
 * to the base controller.
 */
using UnityEngine;

public class Awake_StepThreeCtrl : MonoBehaviour {

	[SerializeField]	private Awake_StepThree_ParamCtrl	_ParamCtrl;

	[SerializeField]	private Awake_StepThree_BaseCtrl	_BaseCtrl;


	public void SetParamItemIcon( int Id ,int evolNum , int charaId , int rare )
	{
		// The icon's level argument is always passed as 0 on this screen.
		_ParamCtrl.SetItemIcon( Id , 0 , evolNum , charaId , rare );
	}

	public void SetParamLevel( int nowLevel , int afterLevel )
	{
		_ParamCtrl.SetLevelParam( nowLevel , afterLevel );
	}

	public void SetParamStar( int evolNum , int evolMax )
	{
		_ParamCtrl.SetStarParam( evolNum , evolMax );
	}

	public void SetParamBase( string itemName , int beforeNum , int afterNum )
	{
		_BaseCtrl.SetParam(	itemName , beforeNum , afterNum );
	}
}
