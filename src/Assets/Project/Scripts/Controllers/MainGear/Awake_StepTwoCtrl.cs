/*
 * Drives the second awakening step screen. Level and star values go to the parameter controller,
 * held and required item counts go to the center controller, and the OK and cancel callbacks go to
 * the grid controller. SetCenter must run before SetGrid, because the grid receives the shortage
 * flag that SetCenter copies from the center controller.
 */
using UnityEngine;
using System;

public class Awake_StepTwoCtrl : MonoBehaviour {

	[SerializeField] private Awake_StepTwo_ParamCtrl			_ParamCtrl;
	[SerializeField] private Awake_CenterCtrl					_CenterCtrl;
	[SerializeField] private Awake_GridCtrl						_GridCtrl;
	[SerializeField] private Common.ItemIcon					_ItemIcon;

	/// <summary>
	/// Stays false until SetCenter has run.
	/// </summary>
	private bool												_IsShortage;

	public void SetParam( int nowLevel , int afterLevel , int evolNum , int evolMax )
	{
		_ParamCtrl.SetLevelParam( nowLevel , afterLevel);
		_ParamCtrl.SetStarParam( evolNum , evolMax );
	}

	public void SetCenter( int haveNum , int num , int Id )
	{
		_CenterCtrl.SetParam( haveNum , num , Id );
		_IsShortage = _CenterCtrl.IsShortage;
	}

	public void SetGrid( Action onOK , Action onCancel )
	{
		_GridCtrl.SetParam( onOK , onCancel , _IsShortage );
	}

	public void SetItemIcon( int Id, int level, int evolNum  , int charaId , int rare )
	{
		_ItemIcon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon ,Id , level , evolNum , charaId , rare );
		_ItemIcon.setShadow(false);
	}
}
