/*
 * Single entry point for the three-step Awake screen. Each Enable method toggles one step's root
 * object, and the other methods pass their values straight to that step's controller. Steps one
 * and two expose the same setters: parameters, center counts, the OK/Cancel grid and the item
 * icon. For step one the center must be set before the grid, because the grid takes the shortage
 * result computed while setting the center. Step three is filled piece by piece with name and
 * counts, stars, levels and icon.
 */
using UnityEngine;

public class AwakeCtrl : MonoBehaviour {

	[SerializeField]
	private GameObject	_StepOneObj;	//	STEP.1 一次強化や
	[SerializeField]
	private GameObject	_StepTwoObj;	//	STEP.2 レベルアップの選択
	[SerializeField]
	private GameObject	_StepThreeObj;	//	STEP.3 演出で出すやつ

	[SerializeField]
	private Awake_StepOneCtrl	_StepOneCtrl;
	[SerializeField]
	private Awake_StepTwoCtrl	_StepTwoCtrl;
	[SerializeField]
	private Awake_StepThreeCtrl	_StepThreeCtrl;


	#region StepOne

	/// <summary>
	/// Only the root object is toggled, so the step's contents keep their last values and reappear
	/// when it is enabled again.
	/// </summary>
	public void StepOneEnable( bool flag )
	{
		_StepOneObj.SetActive( flag );
	}

	public void StepOneSetParam( Awake_StepOneCtrl.ParamData _param )
	{
		_StepOneCtrl.SetParam( _param );
	}

	/// <summary>
	/// Must precede StepOneSetGrid, because this call is what records whether the held count is
	/// short.
	/// </summary>
	public void StepOneSetCenter( int haveNum, int num ,int Id )
	{
		_StepOneCtrl.SetCenter( haveNum , num , Id );
	}

	public void StepOneSetGrid( System.Action onOk, System.Action onCancel )
	{
		_StepOneCtrl.SetGrid( onOk , onCancel );
	}

	/// <summary>
	/// Callers do not supply a level; the icon always receives level 0.
	/// </summary>
	public void StepOneSetItemIcon( int Id, int evolNum, int charaId, int rare )
	{
		_StepOneCtrl.SetItemIcon( Id , 0 , evolNum , charaId, rare );
	}

	#endregion	StepOne

	#region StepTwo

	public void StepTwoEnable( bool flag )
	{
		_StepTwoObj.SetActive( flag );
	}

	public void StepTwoSetParam( int nowLevel , int afterLevel, int evolNum, int evolMax )
	{
		_StepTwoCtrl.SetParam( nowLevel , afterLevel, evolNum , evolMax );
	}

	public void StepTwoSetCenter( int haveNum ,int num, int itemId )
	{
		_StepTwoCtrl.SetCenter( haveNum , num , itemId );
	}

	public void StepTwoSetGrid( System.Action onOk, System.Action onCancel )
	{
		_StepTwoCtrl.SetGrid( onOk , onCancel );
	}

	public void StepTwoSetItemIcon( int Id, int evolNum, int charaId, int rare)
	{
		// As in step one, the icon level is fixed at 0.
		_StepTwoCtrl.SetItemIcon( Id , 0 , evolNum , charaId, rare );
	}

	#endregion StepTwo

	#region StepThree

	public void StepThreeEnable( bool flag )
	{
		_StepThreeObj.SetActive( flag );
	}

	public void StepThreeSetParamBase( string itemName , int beforeNum , int afterNum )
	{
		_StepThreeCtrl.SetParamBase( itemName, beforeNum, afterNum );
	}

	public void StepThreeSetParamStar( int evolNum , int evolMax )
	{
		_StepThreeCtrl.SetParamStar( evolNum, evolMax );
	}

	public void StepThreeSetParamLevel( int nowLevel , int afterLevel )
	{
		_StepThreeCtrl.SetParamLevel( nowLevel, afterLevel );
	}

	public void StepThreeSetParamItemIcon( int Id , int evolNum, int charaId , int rare )
	{
		_StepThreeCtrl.SetParamItemIcon( Id , evolNum, charaId, rare);
	}

	#endregion StepThree
}
