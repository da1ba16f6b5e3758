/*
 * Fills the third step's parameter panel with a weapon icon, a pair of before and after star rows,
 * and a pair of before and after level labels.
 */
using UnityEngine;

public class Awake_StepThree_ParamCtrl : MonoBehaviour {

	[SerializeField] private Awake_StepThree_Param_StarCtrl				_BeforeStar;
	[SerializeField] private Awake_StepThree_Param_BeforeLevelCtrl		_BeforeLevel;
	[SerializeField] private Awake_StepThree_Param_StarCtrl				_AfterStar;
	[SerializeField] private Awake_StepThree_Param_AfterLevelCtrl		_AfterLevel;
	[SerializeField] private Common.ItemIcon							_ItemIcon;


	public void SetStarParam( int evolNum , int evolMax )
	{
		// Here evolNum is the count after awakening, so the before row lights one star fewer:
		// evolNum 3 with evolMax 5 lights 2 stars, then 3.
		_BeforeStar.SetParam( evolNum-1 , evolMax );
		_AfterStar.SetParam( evolNum , evolMax );
	}

	public void SetLevelParam( int nowLevel , int afterLevel )
	{
		_BeforeLevel.SetParam( nowLevel );
		// The increase is after minus now, so levels 10 and 15 show "(+5)".
		_AfterLevel.SetParam( afterLevel , afterLevel-nowLevel );
	}

	public void SetItemIcon( int Id, int level, int evolNum  , int charaId , int rare )
	{
		_ItemIcon.chanageIcon( Common.ItemIcon.ItemCategory.Weapon ,Id , level , evolNum , charaId , rare );
		_ItemIcon.setShadow(false);
	}
}
