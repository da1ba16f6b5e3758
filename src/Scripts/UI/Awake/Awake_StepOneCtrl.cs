/*
 * Fills the Awake step-one panel: stat and skill labels go through the parameter controller,
 * material counts through the center controller, OK/Cancel through the grid controller, and the
 * weapon icon directly. SetCenter must run before SetGrid, because SetGrid hands on the shortage
 * flag that SetCenter reads back from the center controller.
 */
using UnityEngine;

public class Awake_StepOneCtrl : MonoBehaviour {

	[SerializeField]
	private Awake_StepOne_ParamCtrl	_ParamCtrl;
	[SerializeField]
	private Awake_CenterCtrl	_CenterCtrl;
	[SerializeField]
	private Awake_GridCtrl		_GridCtrl;

	[SerializeField]
	private Common.ItemIcon		_ItemIcon;

	/// <summary>
	/// Copied from the center controller in SetCenter. It stays false until SetCenter first runs,
	/// so SetGrid called earlier passes false.
	/// </summary>
	private bool _IsShortage;


	public void SetParam( ParamData _param )
	{
		_ParamCtrl.SetAttackParam( _param.attack );
		_ParamCtrl.SetLevelCtrl( _param.nowLevel, _param.maxLevel );

		// When skillData is null the Skill group is left as it was. Otherwise indices 0 and 1 are
		// both read, so a non-null array needs at least two elements.
		if( _param.skillData != null )
		{
			bool skillFlag = false;
			// A slot counts only if its entry exists and skillId is above zero. An entry with
			// skillId 0 leaves that row untouched.
			if( _param.skillData[0] != null && _param.skillData[0].skillId > 0 )
			{
				skillFlag = true;
				_ParamCtrl.SetSkill1Param( _param.skillData[0].sentence, _param.skillData[0].level, _param.skillData[0].upParam, _param.skillData[0].upNum );
			}

			if( _param.skillData[1] != null && _param.skillData[1].skillId > 0 )
			{
				skillFlag = true;
				_ParamCtrl.SetSkill2Param( _param.skillData[1].sentence, _param.skillData[1].level, _param.skillData[1].upParam, _param.skillData[1].upNum );
			}

			// The whole Skill child is shown only if at least one slot was filled. For example,
			// two entries with skillId 0 hide it.
			_ParamCtrl.transform.FindChild( "Skill" ).gameObject.SetActive( skillFlag );
		}
	}

	public void SetCenter( int haveNum ,int num , int Id )
	{
		_CenterCtrl.SetParam( haveNum ,num , Id );
		_IsShortage = _CenterCtrl.IsShortage;
	}

	public void SetGrid( System.Action onOK ,System.Action onCancel )
	{
		_GridCtrl.SetParam( onOK, onCancel, _IsShortage );
	}

	public void SetItemIcon( int Id , int level, int evolNum, int charaId, int rare )
	{
		_ItemIcon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, Id, level, evolNum, charaId, rare);
		_ItemIcon.setShadow(false);
	}

	public class ParamData
	{
		public int attack;
		public int	nowLevel;
		public int maxLevel;

		/// <summary>
		/// Starts as two null slots, which SetParam treats as no skills.
		/// </summary>
		public SkillData[] skillData = new SkillData[2];
	}

	public class SkillData
	{
		public int skillId;
		public string sentence;
		public int level;
		public string upParam;
		public int upNum;
	}
}
