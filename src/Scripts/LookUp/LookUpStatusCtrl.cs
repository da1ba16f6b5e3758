/*
 * Label controllers for the before/after stat comparison shown during reinforcement. Before*
 * controllers show a single value, and After* controllers show the new value followed by "(+n)".
 * CostumeParamMgr and WeaponParamMgr store each before value so the matching after setter can
 * compute the difference, so the before setters must be called first. ReinforcePointCtrl shows
 * points before and after, with the signed change.
 */
using UnityEngine;

public class AfterAgilityCtrl : MonoBehaviour {
	[SerializeField]
	UILabel _Agility;

	[SerializeField]
	UILabel _AgilityNum;
	
	/// <summary>
	/// The caller supplies diffPoint, unlike AfterAttackCtrl, which computes its own difference.
	/// </summary>
	public void SetParam(int point , int diffPoint){
		_Agility.text = point.ToString ();
		_AgilityNum.text = "(+" + diffPoint +")";
	}
}
public class AfterAttackCtrl : MonoBehaviour {
	[SerializeField]
	UILabel _attack;
	
	[SerializeField]
	UILabel _attackNum;
	/// <summary>
	/// The difference is computed here: attack 120 with baseAttack 100 shows "(+20)".
	/// </summary>
	public void SetParam(int attack , int baseAttack){
		_attack.text = attack.ToString ();
		_attackNum.text = "(+"+ (attack -baseAttack) +")";
	}
}
public class AfterGardCtrl :MonoBehaviour {
	[SerializeField]
	UILabel _Gard;
	
	[SerializeField]
	UILabel _GardNum;
	
	public void SetParam(int point , int diffPoint){
		_Gard.text = point.ToString ();
		_GardNum.text = "(+" + diffPoint +")";
	}
}
public class AfterLevelCtrl :MonoBehaviour {
	[SerializeField]
	UILabel _AfterLevel;
	[SerializeField]
	UILabel _AfterLevelMax;
	[SerializeField]
	UILabel _AfterLevelUpNum;


	/// <summary>
	/// level 15 with baseLevel 10 shows "(+5)"; maxLevel is shown as given.
	/// </summary>
	public void SetParam(int level ,int maxLevel , int baseLevel){
		_AfterLevel.text =level.ToString ();
		_AfterLevelMax.text = maxLevel.ToString ();
		_AfterLevelUpNum.text ="(+" + (level - baseLevel) +")";
	}
}

public class BeforeAgilityCtrl : MonoBehaviour {
	[SerializeField]
	UILabel _Num;

	public void SetParam(int agility){
		_Num.text = agility.ToString ();
	}
}
public class BeforeAttackCtrl : MonoBehaviour {

	[SerializeField]
	UILabel _Num;
	
	public void SetParam(int attack){
		_Num.text = attack.ToString ();
	}
}
public class BeforeGardCtrl : MonoBehaviour{
	[SerializeField]
	UILabel _Num;
	
	public void SetParam(int gard){
		_Num.text = gard.ToString ();
	}
}
public class BeforeLevelCtrl :MonoBehaviour {
	[SerializeField]
	UILabel _BeforeLevel;
	[SerializeField]
	UILabel _BeforeMaxLevel;

	public void SetParam(int level , int maxLevel){
		_BeforeLevel.text = level.ToString ();
		_BeforeMaxLevel.text = maxLevel.ToString ();
	}
}

public class CostumeParamMgr : MonoBehaviour{
	
	[SerializeField]
	BeforeLevelCtrl		 _BeforeLevel;
	
	[SerializeField]
	BeforeGardCtrl 		_BeforeGard;

	[SerializeField]
	BeforeAgilityCtrl 	_BeforeAgility;
	
	[SerializeField]
	AfterLevelCtrl 		_AfterLevel;
	
	[SerializeField]
	AfterGardCtrl 		_AfterGard;

	[SerializeField]
	AfterAgilityCtrl    _AfterAgility;
	
	[SerializeField]
	ReinforcePointCtrl	_ReinforcePoint;

	/// <summary>
	/// These base fields start at 0, so an after setter called before its before setter shows the
	/// whole value as the gain.
	/// </summary>
	int _baseLevel;

	int _baseGard;

	int _baseAgility;

	
	public void SetBeforeLevel(int level , int maxLevel){
		_baseLevel = level;
		_BeforeLevel.SetParam (level , maxLevel);
	}
	
	public void SetBeforeGard(int gard){
		_baseGard =gard;
		_BeforeGard.SetParam (gard);
	}

	public void SetBeforeAgility(int agility){
		_baseAgility =agility;
		_BeforeAgility.SetParam (agility);
	}

	public void SetAfterLevel(int level , int maxLevel){
		_AfterLevel.SetParam (level , maxLevel , _baseLevel);
	}


	public void SetAfterGard(int gard){
		// gard 50 against a stored 42 is passed on as a diff of 8.
		_AfterGard.SetParam (gard,gard - _baseGard);
	}

	public void SetAfterAgility(int agility){
		_AfterAgility.SetParam (agility , agility - _baseAgility);
	} 
	
	public void SetReinforcePoint(int beforePoint ,int afterPoint){
		_ReinforcePoint.SetParam (beforePoint , afterPoint);
	}


}
public class ReinforcePointCtrl : MonoBehaviour {
	[SerializeField]
	UILabel			_BeforePoint;
	
	[SerializeField]
	UILabel			_AfterPoint;
	
	[SerializeField]
	UILabel			_DownPoint;

	
	public void SetParam	(int beforePoint , int afterPoint){
		_BeforePoint.text  = beforePoint.ToString ();
		_AfterPoint.text   = afterPoint.ToString ();
		// The change is afterPoint minus beforePoint with no sign added: 300 to 250 shows "(-50)",
		// while a rise shows as "(50)".
		_DownPoint.text    = "(" + (afterPoint - beforePoint).ToString () + ")";
	}
}

public class WeaponParamMgr : MonoBehaviour {
	
	[SerializeField]
	BeforeLevelCtrl		_BeforeLevel;
	
	[SerializeField]
	BeforeAttackCtrl 	_BeforeAttack;
	
	[SerializeField]
	AfterLevelCtrl 		_AfterLevel;
	
	[SerializeField]
	AfterAttackCtrl 	_AfterAttack;
	
	[SerializeField]
	ReinforcePointCtrl	_ReinforcePoint;

	/// <summary>
	/// Same ordering rule as CostumeParamMgr: the before setters must run first so these bases hold
	/// the old values.
	/// </summary>
	int _baseLevel;

	int _baseAttack;
	
	public void SetBeforeLevel(int level , int maxLevel){
		_baseLevel = level;
		_BeforeLevel.SetParam (level , maxLevel);
	}
	
	public void SetBeforeAttack(int attack){
		_baseAttack =attack;
		_BeforeAttack.SetParam (attack);
	}
	
	public void SetAfterLevel(int level , int maxLevel){
		_AfterLevel.SetParam (level , maxLevel , _baseLevel);
	}
	public void SetAfterAttack(int attack){
		_AfterAttack.SetParam (attack , _baseAttack);
	}
	
	public void SetReinforcePoint(int beforePoint ,int afterPoint){
		_ReinforcePoint.SetParam (beforePoint , afterPoint);
	}
}
